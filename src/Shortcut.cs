/*
 * Holds one shortcut's settings and decides, from key, mouse-button and point input passed in by
 * callers, when to run its actions. Callers set the properties, then call HotKeyProcess,
 * HotClickProcess or HotZoneProcess as input arrives. Each compares that input with the stored
 * settings, and on a match calls DoAction on the Actions elements in array order. Hot clicks keep
 * per-button state in m_clickSequence, which is rebuilt whenever HotClickType is assigned and
 * cleared by a one-shot timer if a sequential sequence runs past HotClickDelay. Hot zones use a
 * second timer and the m_lastPosition state, so the point must stay in the zone for HotZoneDelay
 * milliseconds, and they fire at most once per entry.
 */
using System;
using System.Timers;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Win32;

namespace App
{
	public class Shortcut
	{
		private const string m_traceArea = "Shortcut";

		/// <summary>
		/// Column indexes into m_clickSequence. Column 0 holds a button name as the click handlers
		/// spell it (Left, Middle or Right), and column 1 holds that button's current state.
		/// </summary>
		private const Int32 m_cButton = 0;
		private const Int32 m_cPosition = 1;

		[DllImport("SystemHook.dll",EntryPoint="SetInputTrap")]
		public static extern void SetInputTrap(Boolean mode);

		[DllImport("user32.dll", EntryPoint="GetKeyboardLayout")]
		private static extern IntPtr GetKeyboardLayout(UInt32 idThread);

		[DllImport("user32.dll", EntryPoint="MapVirtualKeyEx")]
		private static extern UInt32 MapVirtualKeyEx(UInt32 uCode, UInt32 uMapType, IntPtr dwhkl);

		/// <summary>
		/// Virtual-key codes. The generic Ctrl, Shift and Alt codes and both Win keys are the ones
		/// read for modifier state.
		/// </summary>
		private const uint VK_CONTROL    = 0x11;
		private const uint VK_LCONTROL    = 0xA2;
		private const uint VK_RCONTROL    = 0xA3;
		private const uint VK_SHIFT    = 0x10;
		private const uint VK_LSHIFT   = 0xA0;
		private const uint VK_RSHIFT   = 0xA1;
		private const uint VK_MENU     = 0x12;
		private const uint VK_LMENU     = 0xA4;
		private const uint VK_RMENU     = 0xA5;

		private const uint VK_LWIN     = 0x5B;
		private const uint VK_RWIN     = 0x5C;
		private const uint VK_APPS     = 0x5D;

		public const uint VK_ESCAPE     = 0x1B;

		[DllImport("user32.dll", EntryPoint="keybd_event")]
		private static extern void keybd_event(UInt32 bVk, UInt32 bScan, UInt32 dwFlags, IntPtr dwExtraInfo);

		private const Int32 KEYEVENTF_KEYUP = 0x0002;
		private const Int32 KEYEVENTF_KEYDOWN = 0x0000;
		private const Int32 KEYEVENTF_EXTENDEDKEY = 0x0001;

		[DllImport("kernel32.dll", EntryPoint = "Sleep")]
		public static extern void Sleep(UInt32 dwMilliseconds);

		private System.Timers.Timer tmrHotZone;
		private System.Timers.Timer tmrHotClick;

		private bool m_enabled;
		private bool m_active;
		private string m_caption;
		private string m_type;

		/// <summary>
		/// The key code HotKeyProcess tests, since that method takes no argument; it must be set
		/// through HotKeyProcVk before each call.
		/// </summary>
		private uint m_hotKeyProcVk;
		private string m_hotKey;
		/// <summary>
		/// Must use the exact format HotKeyProcess builds: decimal key codes joined by " + ", with
		/// modifiers first in the order Ctrl 17, Shift 16, Alt 18, Win 91, e.g. "17 + 16 + 65".
		/// </summary>
		private string m_hotKeyVk;

		private string m_hotClickType;
		/// <summary>
		/// Milliseconds a sequential hot click may run from its first button before the timer
		/// clears it.
		/// </summary>
		private int    m_hotClickDelay;
		/// <summary>
		/// Compared with the string built when a click sequence completes: Ctrl, Shift, Alt and Win
		/// concatenated in that order, such as "CtrlAlt", or "None".
		/// </summary>
		private string m_hotClickKeyDown;
		/// <summary>
		/// Only LeftDown, LeftUp, MiddleDown, MiddleUp, RightDown and RightUp are recognised; any
		/// other value leaves the handlers' button name empty.
		/// </summary>
		private string m_hotClickMouseClick;
		/// <summary>
		/// One row per button named in HotClickType. Simultaneous mode uses "up" and "down";
		/// sequential mode uses "" (not yet pressed), "down" and "pressed" (pressed and released).
		/// It stays null until HotClickType gets a non-blank value, and both click handlers need it
		/// non-null.
		/// </summary>
		private string[,] m_clickSequence;
		/// <summary>
		/// True when HotClickType contains '+'. It picks the handler HotClickProcess calls and the
		/// idle state the rows reset to.
		/// </summary>
		private bool m_simultaneousClicks = false;

		private string m_hotZonePos;
		private int m_hotZoneDelay;
		/// <summary>
		/// Thickness in pixels of each edge strip IsInHotZone tests.
		/// </summary>
		private int m_hotZoneSize;
		private int m_hotZoneX;
		private int m_hotZoneY;
		/// <summary>
		/// Hot-zone state, one of "outside", "inside" (timer running) or "trigger" (actions done).
		/// "trigger" is held until the point leaves, so one stay fires only once.
		/// </summary>
		private string m_lastPosition;

		private string m_hotGestureType;
		private int m_hotGestureDelay;
		private uint m_hotGestureWParam;
		private uint m_hotGestureLParam;
		private string m_hotGestureSection;
		private Action[] m_actions;

		/// <summary>
		/// Both timers start disabled. Their intervals are copied from the delay fields each time
		/// they are started, so the delays may change after construction. Enabled starts false and
		/// Active true.
		/// </summary>
		public Shortcut()
		{
			m_enabled = false;
			m_active = true;

			//
			// Setup timer used for placing a delay on the HotClick shortcut
			//
			tmrHotClick = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(tmrHotClick)).BeginInit();
			tmrHotClick.Elapsed += new System.Timers.ElapsedEventHandler(this.tmrHotClick_Elapsed);
			((System.ComponentModel.ISupportInitialize)(tmrHotClick)).EndInit();

			//
			// Setup timer used for placing a delay on the HotZone shortcut
			//
			m_lastPosition = "outside";
			tmrHotZone = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(tmrHotZone)).BeginInit();
			tmrHotZone.Elapsed += new System.Timers.ElapsedEventHandler(this.tmrHotZone_Elapsed);
			((System.ComponentModel.ISupportInitialize)(tmrHotZone)).EndInit();
		}
		
		/// <summary>
		/// Builds a string from the modifiers held now plus HotKeyProcVk, and runs every action
		/// only when it equals HotKeyVk exactly. Both Win keys write 91, so either one satisfies a
		/// Win shortcut. Example: Ctrl and Alt held with key 0x41 give "17 + 18 + 65"; also holding
		/// Shift gives "17 + 16 + 18 + 65", which no longer matches.
		/// </summary>
		public void HotKeyProcess()
		{
			uint vkKey = m_hotKeyProcVk;

			bool ctrl  = false;
			bool shift = false;
			bool alt   = false;
			bool win   = false;

			// Only bit 0x8000 of each key state is tested, and it is taken to mean the key is
			// held.
			if ((Win32Keyboard.GetKeyState(VK_CONTROL) & 0x8000) != 0) ctrl = true;
			if ((Win32Keyboard.GetKeyState(VK_SHIFT  ) & 0x8000) != 0) shift = true;
			if ((Win32Keyboard.GetKeyState(VK_MENU   ) & 0x8000) != 0) alt = true;
			if ((Win32Keyboard.GetKeyState(VK_LWIN   ) & 0x8000) != 0) win = true;
			if ((Win32Keyboard.GetKeyState(VK_RWIN   ) & 0x8000) != 0) win = true;

			string hotKeyProc = "";
			// A uint concatenates in decimal, so VK_CONTROL adds "17", not "0x11".
			if (ctrl ) hotKeyProc = hotKeyProc + VK_CONTROL + " + ";
			if (shift) hotKeyProc = hotKeyProc + VK_SHIFT + " + ";
			if (alt  ) hotKeyProc = hotKeyProc + VK_MENU + " + ";
			if (win  ) hotKeyProc = hotKeyProc + VK_LWIN + " + ";
			hotKeyProc = hotKeyProc + vkKey;

			if (hotKeyProc == this.m_hotKeyVk)
			{
				for (Int32 i=0; i<this.m_actions.GetUpperBound(0)+1; i++)
				{
					m_actions[i].DoAction();
				}
			}
		}

		/// <summary>
		/// Parses HotClickType into m_clickSequence. Any '+' selects simultaneous mode and splits
		/// on '+' alone, so in "Left + Right - Middle" the second name is "Right - Middle";
		/// otherwise it splits on '-'. Names are trimmed. An empty or blank type sets the mode but
		/// keeps the previous rows, or null. Example: "Left + Right" gives [Left, up], [Right, up],
		/// and "Right - Right" gives [Right, ""], [Right, ""]. m_hotClickType must not be null.
		/// </summary>
		private void SetUpButtonSequence()
		{

			string[] buttons;

			Char[] separator = {};
			Int32 i = m_hotClickType.IndexOf("+");
			if (i>-1)
			{
				//
				// simultaneous clicks
				//
				m_simultaneousClicks = true;

				separator = new Char[1];
				separator[0] = System.Convert.ToChar("+");
				buttons = m_hotClickType.Split(separator);

				if (m_hotClickType.Trim().Length > 0)
				{
					m_clickSequence = new string[buttons.GetUpperBound(0)+1, 2];
					for (Int32 j=0; j<buttons.GetUpperBound(0)+1; j++)
					{
						m_clickSequence[j,m_cButton] = buttons[j].Trim();
						m_clickSequence[j,m_cPosition] = "up";
					}
				}
			}
			else
			{
				//
				// sequential clicks
				//
				m_simultaneousClicks = false;

				separator = new Char[1];
				separator[0] = System.Convert.ToChar("-");
				buttons = m_hotClickType.Split(separator);

				if (m_hotClickType.Trim().Length > 0)
				{
					m_clickSequence = new string[buttons.GetUpperBound(0)+1, 2];
					for (Int32 j=0; j<buttons.GetUpperBound(0)+1; j++)
					{
						m_clickSequence[j,m_cButton] = buttons[j].Trim();
						m_clickSequence[j,m_cPosition] = "";
					}
				}
			}

			//
			// DEBUG
			//
			System.Diagnostics.Debug.WriteLine("buttonClicks [ARRAY DUMP]");
			if (m_clickSequence != null)
				for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
					System.Diagnostics.Debug.WriteLine(j + ": " + m_clickSequence[j,m_cButton] + ", " + m_clickSequence[j,m_cPosition]);

		}

		/// <summary>
		/// Dispatches on the mode chosen from the last HotClickType. The lock keeps both handlers
		/// and the timer from writing the rows at the same time.
		/// </summary>
		public void HotClickProcess()
		{
			lock (this)
			{
				if (this.m_simultaneousClicks)
					this.HotClickMultiPress();
				else
					this.HotClickSerialPress();
			}
		}

		/// <summary>
		/// Simultaneous mode: the listed buttons must go down in list order and then all be held.
		/// The event updates the first row that has its button, and every earlier row must already
		/// be down, or else all rows return to "up". With no row "up" and the held modifiers equal
		/// to HotClickKeyDown, the rows reset and the actions run. Example for "Left + Right":
		/// LeftDown gives [down, up], then RightDown finds row 0 down and fires. A RightDown that
		/// comes first finds row 0 "up" and resets.
		/// </summary>
		public void HotClickMultiPress()
		{
			string button = "";
			string position = "";

			switch(m_hotClickMouseClick)
			{
				case "LeftDown"  : button = "Left";   position = "down"; break;
				case "LeftUp"    : button = "Left";   position = "up"; break;
				case "MiddleDown": button = "Middle"; position = "down"; break;
				case "MiddleUp"  : button = "Middle"; position = "up"; break;
				case "RightDown" : button = "Right";  position = "down"; break;
				case "RightUp"   : button = "Right";  position = "up"; break;
			}

			System.Diagnostics.Debug.WriteLine("button: " + button);
			System.Diagnostics.Debug.WriteLine("position: " + position);

			//
			// Update the button sequence
			//
			System.Diagnostics.Debug.WriteLine("update sequence");
			Int32 i = 0;
			// i ends at the matched row, or at the row count when the button is not listed, in
			// which case the check below covers every row.
			for (i = 0; i<m_clickSequence.GetUpperBound(0)+1; i++)
			{
				string sButton = m_clickSequence[i,m_cButton];
				string sPosition = m_clickSequence[i,m_cPosition];
				if (sButton == button)
				{
					System.Diagnostics.Debug.WriteLine("found button in sequence");
					m_clickSequence[i,m_cPosition] = position;
					break;
				}
			}

			//
			// Check that the sequence is ok
			//
			bool sequenceOk = true;
			for(Int32 j = 0; j<i; j++)
				if (m_clickSequence[j,m_cPosition] == "up")
				{
					sequenceOk = false;
					break;
				}
			System.Diagnostics.Debug.WriteLine("sequenceOk: " + sequenceOk);

			if(!sequenceOk)
			{
				System.Diagnostics.Debug.WriteLine("sequence broken");
				for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
					m_clickSequence[j,m_cPosition] = "up";
			}

			//
			// DEBUG
			//
			System.Diagnostics.Debug.WriteLine("m_clickSequence [ARRAY DUMP]");
			for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
				System.Diagnostics.Debug.WriteLine(j + ": " + m_clickSequence[j,m_cButton] + ", " + m_clickSequence[j,m_cPosition]);

			//
			// Check the sequence is complete
			//
			bool sequenceComplete = true;
			for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
				if (m_clickSequence[j,m_cPosition] == "up")
				{
					sequenceComplete = false;
					break;
				}

			System.Diagnostics.Debug.WriteLine("sequenceComplete: " + sequenceComplete);
			if(sequenceComplete)
			{
				//
				// Find out if Control, Shift, Alt, or Win key is down
				//
				bool ctrl  = false;
				bool shift = false;
				bool alt   = false;
				bool win   = false;

				if ((Win32Keyboard.GetKeyState(VK_CONTROL) & 0x8000) != 0) ctrl = true;
				if ((Win32Keyboard.GetKeyState(VK_SHIFT  ) & 0x8000) != 0) shift = true;
				if ((Win32Keyboard.GetKeyState(VK_MENU   ) & 0x8000) != 0) alt = true;
				if ((Win32Keyboard.GetKeyState(VK_LWIN   ) & 0x8000) != 0) win = true;
				if ((Win32Keyboard.GetKeyState(VK_RWIN   ) & 0x8000) != 0) win = true;
				// A fixed concatenation order means Ctrl with Alt always gives "CtrlAlt" and no
				// modifier gives "None".
				string keyDown = "";
				if (ctrl ) keyDown += "Ctrl";
				if (shift) keyDown += "Shift";
				if (alt  ) keyDown += "Alt";
				if (win  ) keyDown += "Win";
				if (keyDown == "") keyDown = "None";

				System.Diagnostics.Debug.WriteLine("keyDown: " + keyDown);

				// On a mismatch every row stays down, so the next event that leaves them all down
				// repeats this test.
				if (m_hotClickKeyDown == keyDown)
				{
					//
					// reset the sequence
					//
					System.Diagnostics.Debug.WriteLine("reset sequence");
					for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
						m_clickSequence[j,m_cPosition] = "up";

					//
					// Sequence complete - do actions
					//
					System.Diagnostics.Debug.WriteLine("perform actions");
					for (Int32 j=0; j<m_actions.GetUpperBound(0)+1; j++)
					{
						m_actions[j].DoAction();
					}

				}
			}
		}

		/// <summary>
		/// Sequential mode: the buttons are clicked one after another in list order. A down marks
		/// the first matching row not yet "pressed" as "down"; an up turns a matching "down" row
		/// into "pressed". Every row before the matched one must be "pressed", or else all rows
		/// clear to "". Completion comes on the press of the last button, not its release. Example
		/// for "Right - Right": RightDown gives [down, ""], RightUp gives [pressed, ""], and
		/// RightDown gives [pressed, down], which completes.
		/// </summary>
		public void HotClickSerialPress()
		{
			System.Diagnostics.Debug.WriteLine("HotClickSerialPress");

			string button = "";
			string position = "";

			switch(m_hotClickMouseClick)
			{
				case "LeftDown"  : button = "Left";   position = "down"; break;
				case "LeftUp"    : button = "Left";   position = "up"; break;
				case "MiddleDown": button = "Middle"; position = "down"; break;
				case "MiddleUp"  : button = "Middle"; position = "up"; break;
				case "RightDown" : button = "Right";  position = "down"; break;
				case "RightUp"   : button = "Right";  position = "up"; break;
			}

			System.Diagnostics.Debug.WriteLine("button: " + button);
			System.Diagnostics.Debug.WriteLine("position: " + position);

			//
			// Update the button sequence
			//
			System.Diagnostics.Debug.WriteLine("update sequence");
			Int32 i = 0;
			// An event with no eligible row leaves i at the row count, so it breaks the sequence
			// unless every row is already "pressed".
			for (i = 0; i<m_clickSequence.GetUpperBound(0)+1; i++)
			{
				string sButton = m_clickSequence[i,m_cButton];
				string sPosition = m_clickSequence[i,m_cPosition];
				// A button listed twice, as in "Right - Right", goes down on its first entry not yet
				// pressed and up on the entry that is down.
				if (sButton == button && (position == "down" ? sPosition != "pressed" : sPosition == "down"))
				{
					System.Diagnostics.Debug.WriteLine("found button in sequence");
					switch(position)
					{
						case "down": m_clickSequence[i,m_cPosition] = "down"; break;
						case "up": m_clickSequence[i,m_cPosition] = "pressed"; break;
					}
					break;
				}
			}

			System.Diagnostics.Debug.WriteLine("sequence i: " + i);

			//
			// Check the sequence is ok
			//
			bool sequenceOk = true;
			for (Int32 j = 0; j<i; j++)
				if (m_clickSequence[j,m_cPosition] != "pressed")
				{
					sequenceOk = false;
					break;
				}
			System.Diagnostics.Debug.WriteLine("sequenceOk: " + sequenceOk);

			if(!sequenceOk)
			{
				System.Diagnostics.Debug.WriteLine("sequence broken");
				for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
					m_clickSequence[j,m_cPosition] = "";
			}
			else
			{
				// Only an event matched to the first row starts the timer, and both the press and
				// the release of the first button reach here.
				if (i == 0)
				{
					System.Diagnostics.Debug.WriteLine("first item of sequence");
					tmrHotClick.Interval = m_hotClickDelay;
					tmrHotClick.Enabled = true;
				}
			}

			//
			// DEBUG
			//
			System.Diagnostics.Debug.WriteLine("m_clickSequence [ARRAY DUMP]");
			for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
				System.Diagnostics.Debug.WriteLine(j + ": " + m_clickSequence[j,m_cButton] + ", " + m_clickSequence[j,m_cPosition]);

			//
			// Check the sequence is complete
			//
			bool sequenceComplete = false;
			// Testing the last row alone is enough, because reaching it requires the check above
			// to find every earlier row "pressed".
			if (m_clickSequence[m_clickSequence.GetUpperBound(0),m_cPosition] == "down")
					sequenceComplete = true;

			System.Diagnostics.Debug.WriteLine("sequenceComplete: " + sequenceComplete);
			if(sequenceComplete)
			{
				//
				// Find out if Control, Shift, Alt, or Win key is down
				//
				bool ctrl  = false;
				bool shift = false;
				bool alt   = false;
				bool win   = false;

				if ((Win32Keyboard.GetKeyState(VK_CONTROL) & 0x8000) != 0) ctrl = true;
				if ((Win32Keyboard.GetKeyState(VK_SHIFT  ) & 0x8000) != 0) shift = true;
				if ((Win32Keyboard.GetKeyState(VK_MENU   ) & 0x8000) != 0) alt = true;
				if ((Win32Keyboard.GetKeyState(VK_LWIN   ) & 0x8000) != 0) win = true;
				if ((Win32Keyboard.GetKeyState(VK_RWIN   ) & 0x8000) != 0) win = true;
				string keyDown = "";
				if (ctrl ) keyDown += "Ctrl";
				if (shift) keyDown += "Shift";
				if (alt  ) keyDown += "Alt";
				if (win  ) keyDown += "Win";
				if (keyDown == "") keyDown = "None";

				System.Diagnostics.Debug.WriteLine("keyDown: " + keyDown);

				if (m_hotClickKeyDown == keyDown)
				{
					//
					// reset the sequence
					//
					System.Diagnostics.Debug.WriteLine("reset sequence");
					for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
						m_clickSequence[j,m_cPosition] = "";

					//
					// Sequence complete - do actions
					//
					System.Diagnostics.Debug.WriteLine("perform actions");
					for (Int32 j=0; j<m_actions.GetUpperBound(0)+1; j++)
					{
						m_actions[j].DoAction();
					}

				}
			}
		}

		/// <summary>
		/// System.Timers raises this on a thread-pool thread, so it takes the lock that the click
		/// handlers hold while they write the same array. The timer restarts itself by default, so
		/// it is disabled here first to make it one-shot.
		/// </summary>
		private void tmrHotClick_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			tmrHotClick.Enabled = false; 
			Tracing.TraceAdd(m_traceArea, "hot click sequence not completed in time");

			//
			// re-initialise the button sequence
			//
			lock (this)
				for (Int32 j=0; j<m_clickSequence.GetUpperBound(0)+1; j++)
					m_clickSequence[j,m_cPosition] = "";

		}

		/// <summary>
		/// Call this after updating HotZoneX and HotZoneY. Entering from "outside" starts the delay
		/// timer, and staying in "inside" or "trigger" changes nothing. Leaving sets "outside", so
		/// the next entry can fire again.
		/// </summary>
		public void HotZoneProcess()
		{
			if(IsInHotZone(m_hotZonePos))
			{
				if (m_lastPosition == "outside")
				{
					m_lastPosition = "inside";
					tmrHotZone.Interval = m_hotZoneDelay;
					tmrHotZone.Enabled = true; 
				}
				else if (m_lastPosition == "trigger")
				{
				}
			}
			else
			{
				m_lastPosition = "outside";
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread, alongside calls to HotZoneProcess, so the actions below
		/// run on that thread and not on the caller's.
		/// </summary>
		private void tmrHotZone_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			Tracing.TraceAdd(m_traceArea, "tmrHotZone_Elapsed");

			tmrHotZone.Enabled = false; 
			// Only a point still inside when the delay expires counts. A leave followed by a
			// re-entry restarts the timer instead. The state moves to "trigger" only if it is still
			// "inside" (it holds the literal strings alone), so a leave that the main form records
			// at the same moment is not overwritten.
			if (System.Threading.Interlocked.CompareExchange(ref m_lastPosition, "trigger", "inside") == "inside")
			{
				Tracing.TraceAdd(m_traceArea, "shortcut activated");

				for (Int32 i=0; i<this.m_actions.GetUpperBound(0)+1; i++)
				{
					Tracing.TraceAdd(m_traceArea, "DO ACTIONS");
					m_actions[i].DoAction();
				}
			}
		}

		public Boolean Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>
		/// The user's on/off for this shortcut (the program page). Enabled is only the run-time
		/// switch of Shortcuts.Enabled, which turns on the active shortcuts alone.
		/// </summary>
		public Boolean Active
		{
			get { return m_active; }
			set { m_active = value; }
		}

		public string Caption
		{
			get { return m_caption;	}
			set { m_caption = value; }
		}

		public string Type
		{
			get { return m_type; }
			set { m_type = value; }
		}

		public string HotKey
		{
			get { return m_hotKey; }
			set { m_hotKey = value; }
		}

		public string HotKeyVk
		{
			get { return m_hotKeyVk; }
			set { m_hotKeyVk = value; }
		}

		public UInt32 HotKeyProcVk
		{
			get { return m_hotKeyProcVk; }
			set { m_hotKeyProcVk = value; }
		}

		public string HotZonePos
		{
			get { return m_hotZonePos; }
			set { m_hotZonePos = value; }
		}

		public int HotZoneDelay
		{
			get { return m_hotZoneDelay; }
			set { m_hotZoneDelay = value; }
		}

		public int HotZoneSize
		{
			get { return m_hotZoneSize; }
			set { m_hotZoneSize = value; }
		}

		public int HotZoneX
		{
			get { return m_hotZoneX; }
			set { m_hotZoneX = value; }
		}

		public int HotZoneY
		{
			get { return m_hotZoneY; }
			set { m_hotZoneY = value; }
		}

		public string HotClickType
		{
			get { return m_hotClickType; }
			set
			{
				m_hotClickType = value;
				// Each assignment rebuilds the rows, which drops any sequence in progress.
				SetUpButtonSequence();
			}
		}

		public string HotClickKeyDown
		{
			get { return m_hotClickKeyDown; }
			set { m_hotClickKeyDown = value; }
		}

		public string HotClickMouseClick
		{
			get { return m_hotClickMouseClick; }
			set { m_hotClickMouseClick = value; }
		}

		public int HotClickDelay
		{
			get { return m_hotClickDelay; }
			set { m_hotClickDelay = value; }
		}

		public string HotGestureType
		{
			get { return m_hotGestureType; }
			set { m_hotGestureType = value; }
		}

		public int HotGestureDelay
		{
			get { return m_hotGestureDelay; }
			set { m_hotGestureDelay = value; }
		}

		public uint HotGestureLParam
		{
			get { return m_hotGestureLParam; }
			set { m_hotGestureLParam = value; }
		}

		public uint HotGestureWParam
		{
			get { return m_hotGestureWParam; }
			set { m_hotGestureWParam = value; }
		}

		public string HotGestureSection
		{
			get { return m_hotGestureSection; }
			set { m_hotGestureSection = value; }
		}

		/// <summary>
		/// Tests the stored HotZoneX/HotZoneY point, not a live cursor query; the caller must
		/// update those first. An unrecognised zone name returns false.
		/// </summary>
		public bool IsInHotZone(string hotZonePos)
		{
			// The primary screen's width and height in pixels.
			Int32 intOsWidth  = Win32.Win32System.GetSystemMetrics((int)Win32.Win32Class.SystemMetric.SM_CXSCREEN);
			Int32 intOsHeight = Win32.Win32System.GetSystemMetrics((int)Win32.Win32Class.SystemMetric.SM_CYSCREEN);

			Int32 x = m_hotZoneX;
			Int32 y = m_hotZoneY;

			//
			// override settings which may be invalid because of anchoring problems
			// occured when user has increased DPI to some value above 96
			// if any of the values are out of range then set them to the min or max as appropriate
			//
			if (x < 0) x = 0;
			if (x > intOsWidth) x = intOsWidth;
			if (y < 0) y = 0;
			if (y > intOsHeight) y = intOsHeight;

			Rectangle r;
			bool inHotZone = false;

			// Rectangle takes x, y, width and height, and Contains includes the near edges but
			// excludes the far ones. Each corner zone is two strips that each cover half an edge.
			// On a 1920 by 1080 screen with size 5, "Top Left" is x < 5 with y < 540, or y < 5
			// with x < 960, so the point (3, 800) is outside it.
			switch (hotZonePos)
			{
				case "Top Left":
					//
					// 2 Rectangles
					//
					r = new Rectangle(0, 0, m_hotZoneSize, intOsHeight/2);
					if (r.Contains(x, y)) inHotZone = true;
		
					r = new Rectangle(0, 0, intOsWidth/2, m_hotZoneSize);
					if (r.Contains(x, y)) inHotZone = true;
					break;

				// Strips on the right or bottom are given the full screen width or height as their
				// size, so they reach past the screen. A point clamped to x = width or y = height
				// therefore still counts as inside them.
				case "Top Right":
					//
					// 2 Rectangles
					//
					r = new Rectangle(intOsWidth/2, 0, intOsWidth, m_hotZoneSize);
					if (r.Contains(x, y)) inHotZone = true;
		
					r = new Rectangle(intOsWidth-m_hotZoneSize, 0, intOsWidth, intOsHeight/2);
					if (r.Contains(x, y)) inHotZone = true;
					break;

				case "Bottom Right":
					//
					// 2 Rectangles
					//
					r = new Rectangle(intOsWidth-m_hotZoneSize, intOsHeight/2, intOsWidth, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;
		
					r = new Rectangle(intOsWidth/2, intOsHeight-m_hotZoneSize, intOsWidth, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;
					break;

				case "Bottom Left":
					//
					// 2 Rectangles
					//
					r = new Rectangle(0, intOsHeight/2, m_hotZoneSize, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;
		
					r = new Rectangle(0, intOsHeight-m_hotZoneSize, intOsWidth/2, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;
					break;

				case "Left":
					//
					// 1 Rectangle
					//
					r = new Rectangle(0, 0, m_hotZoneSize, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;
					break;

				case "Top":
					//
					// 1 Rectangle
					//
					r = new Rectangle(0, 0, intOsWidth, m_hotZoneSize);
					if (r.Contains(x, y)) inHotZone = true;
					break;

				case "Right":
					//
					// 1 Rectangle
					//
					r = new Rectangle(intOsWidth - m_hotZoneSize, 0, intOsWidth, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;
					break;

				case "Bottom":
					//
					// 1 Rectangle
					//
					r = new Rectangle(0, intOsHeight - m_hotZoneSize, intOsWidth, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;
					break;

				case "Frame":
					//
					// 4 Rectangles
					//
					r = new Rectangle(0, 0, m_hotZoneSize, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;

					r = new Rectangle(0, 0, intOsWidth, m_hotZoneSize);
					if (r.Contains(x, y)) inHotZone = true;

					r = new Rectangle(intOsWidth - m_hotZoneSize, 0, intOsWidth, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;

					r = new Rectangle(0, intOsHeight - m_hotZoneSize, intOsWidth, intOsHeight);
					if (r.Contains(x, y)) inHotZone = true;
					break;
			}

			return inHotZone;
		}

		/// <summary>
		/// Every trigger runs these in array order. The array must be non-null before any Process
		/// call can match, and an empty array makes a match do nothing.
		/// </summary>
		public Action[] Actions
		{
			get { return this.m_actions; }
			set { m_actions = value; }
		}

	}
}
