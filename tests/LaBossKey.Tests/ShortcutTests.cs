/*
 * Two kinds of tests. In this process, AppGlobal.Run.MainFormHwnd is pointed at a Recorder form
 * and Shortcut is fed what the program would feed it (GH_KEYBOARD messages, named mouse clicks,
 * pointer coordinates); CWM_SHOWSETTINGS messages are counted while messages are pumped. For the
 * started program, a copied folder gets a settings file, a copy of the program is run from it and
 * driven with xdotool key and pointer events, and the tests look for its windows or log lines. The
 * in-process tests reuse the first shortcut in the list, whose action posts the settings message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Form = System.Windows.Forms.Form;
using Message = System.Windows.Forms.Message;
using Application = System.Windows.Forms.Application;
using App;
using Win32;
using Xunit;

namespace LaBossKey.Tests
{
	/// <summary>
	/// The shortcuts and their actions: the rules of Shortcut in this process (the "settings"
	/// action posts to a recording window), and each trigger and action in the started program.
	/// </summary>
	public class ShortcutTests
	{
		/// <summary>
		/// Stands for the main form: counts the CWM_SHOWSETTINGS that the "settings" action posts.
		/// </summary>
		private class Recorder : Form
		{
			public int Count;

			protected override void WndProc(ref Message m)
			{
				// Counts only this message; every message, counted or not, still goes on to the
				// base handler.
				if (m.Msg == CustomMessages.CWM_SHOWSETTINGS) Count++;
				base.WndProc(ref m);
			}
		}

		private static Recorder NewRecorder()
		{
			TestProgram.SetUp();
			Recorder lRecorder = new Recorder();
			// Posts that the "settings" action sends to the main form now reach the recorder.
			AppGlobal.Run.MainFormHwnd = lRecorder.Handle;
			AppGlobal.Run.ProgMode = "hide";
			return lRecorder;
		}

		private static Shortcut NewShortcut(string type)
		{
			// The first shortcut keeps its own actions, so the message that fires is the one the
			// recorder counts; only the type and the enabled flag are changed.
			Shortcut lShortcut = Shortcuts.ShortcutList[0];
			lShortcut.Type = type;
			lShortcut.Enabled = true;
			return lShortcut;
		}

		/// <summary>
		/// Pumps the recorder's messages for the given time and returns its count.
		/// </summary>
		private static int Fired(Recorder recorder, int milliseconds)
		{
			// Posted messages reach WndProc only while this thread pumps them, so it calls
			// DoEvents instead of sleeping for the whole time. The count is never reset, so later
			// checks in a test compare against running totals.
			DateTime lEnd = DateTime.Now.AddMilliseconds(milliseconds);
			while (DateTime.Now < lEnd)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			return recorder.Count;
		}

		private static void Clicks(Shortcut shortcut, params string[] clicks)
		{
			foreach (string lClick in clicks)
			{
				shortcut.HotClickMouseClick = lClick;
				shortcut.HotClickProcess();
			}
		}

		[Fact]
		public void HotKeyReachesOnlyEnabledShortcuts()
		{
			using (Recorder lRecorder = NewRecorder())
			using (AppMainForm lMainForm = new AppMainForm())
			{
				// The first shortcut is 18 + 38 (Alt+Up): the real Alt key is held down while only
				// the Up code, 38, is posted.
				TestProgram.XDoTool("keydown alt");
				try
				{
					Shortcuts.Enabled(false);
					Win32Windows.PostMessage(lMainForm.Handle, CustomMessages.GH_KEYBOARD, 38, 0);
					Assert.Equal(0, Fired(lRecorder, 500));

					Shortcuts.Enabled(true);
					// Enabled shortcuts still fire nothing while SuspendShortcuts is set; the flag
					// is cleared in finally so it cannot carry over to later tests.
					AppGlobal.Run.SuspendShortcuts = true;
					Win32Windows.PostMessage(lMainForm.Handle, CustomMessages.GH_KEYBOARD, 38, 0);
					Assert.Equal(0, Fired(lRecorder, 500));

					AppGlobal.Run.SuspendShortcuts = false;
					Win32Windows.PostMessage(lMainForm.Handle, CustomMessages.GH_KEYBOARD, 38, 0);
					Assert.Equal(1, Fired(lRecorder, 500));
				}
				finally
				{
					TestProgram.XDoTool("keyup alt");
					AppGlobal.Run.SuspendShortcuts = false;
				}
			}
		}

		[Fact]
		public void SerialClicksNeedTheOrderWithinTheDelay()
		{
			using (Recorder lRecorder = NewRecorder())
			{
				Shortcut lShortcut = NewShortcut("hotclick");
				lShortcut.HotClickType = "Left - Right";
				lShortcut.HotClickKeyDown = "None";
				// A delay of 400: every click of the sequence must come within it, counted from
				// the first click.
				lShortcut.HotClickDelay = 400;

				// Right before Left is released breaks the sequence.
				Clicks(lShortcut, "LeftDown", "RightDown", "RightUp", "LeftUp");
				Assert.Equal(0, Fired(lRecorder, 600));

				// Right after the delay started by the first click is too late.
				Clicks(lShortcut, "LeftDown", "LeftUp");
				// 700 is past the 400 delay, so the Right that follows starts too late.
				Thread.Sleep(700);
				Clicks(lShortcut, "RightDown", "RightUp");
				Assert.Equal(0, Fired(lRecorder, 100));

				// The shortcut fires on the press of the second button; its release is not needed.
				Clicks(lShortcut, "LeftDown", "LeftUp", "RightDown");
				Assert.Equal(1, Fired(lRecorder, 300));

				// A button listed twice is a double click of it, and the release after it starts
				// no new sequence: a single click then does nothing.
				lShortcut.HotClickType = "Right - Right";
				Clicks(lShortcut, "RightDown", "RightUp", "RightDown");
				Assert.Equal(2, Fired(lRecorder, 300));
				// The release after the double click starts no new sequence, so the following
				// single click leaves the count at 2.
				Clicks(lShortcut, "RightUp", "RightDown", "RightUp");
				Assert.Equal(2, Fired(lRecorder, 300));
			}
		}

		[Fact]
		public void SimultaneousClicksNeedTheOrderAndTheKey()
		{
			using (Recorder lRecorder = NewRecorder())
			{
				Shortcut lShortcut = NewShortcut("hotclick");
				lShortcut.HotClickType = "Left + Right";
				lShortcut.HotClickKeyDown = "Ctrl";

				// Without Ctrl held, the right order still fires nothing.
				Clicks(lShortcut, "LeftDown", "RightDown", "RightUp", "LeftUp");
				Assert.Equal(0, Fired(lRecorder, 300));

				TestProgram.XDoTool("keydown ctrl");
				try
				{
					// Ctrl is held, but Right is pressed first.
					Clicks(lShortcut, "RightDown", "LeftDown", "LeftUp", "RightUp");
					Assert.Equal(0, Fired(lRecorder, 300));

					Clicks(lShortcut, "LeftDown", "RightDown");
					Assert.Equal(1, Fired(lRecorder, 300));
				}
				finally
				{
					TestProgram.XDoTool("keyup ctrl");
				}
			}
		}

		[Fact]
		public void HotZoneEdgesAndCorners()
		{
			TestProgram.SetUp();
			Shortcut lShortcut = NewShortcut("hotzone");
			lShortcut.HotZoneSize = 4;
			// Indexes 0 and 1 of GetSystemMetrics give the screen's width and height.
			int lWidth = Win32System.GetSystemMetrics(0);
			int lHeight = Win32System.GetSystemMetrics(1);

			Func<string, int, int, bool> lIn = (zone, x, y) =>
			{
				lShortcut.HotZoneX = x;
				lShortcut.HotZoneY = y;
				return lShortcut.IsInHotZone(zone);
			};

			// A size of 4 covers x from 0 to 3 on the left and from lWidth - 4 on the right; 4 and
			// lWidth - 5 are just outside.
			Assert.True(lIn("Left", 3, lHeight - 1));
			Assert.False(lIn("Left", 4, 10));
			Assert.True(lIn("Right", lWidth - 4, 10));
			Assert.False(lIn("Right", lWidth - 5, 10));
			Assert.True(lIn("Bottom", 10, lHeight - 1));
			// A corner is the half of each of its two edges.
			Assert.True(lIn("Top Left", lWidth / 2 - 1, 0));
			Assert.False(lIn("Top Left", lWidth / 2, 0));
			Assert.True(lIn("Top Left", 0, lHeight / 2 - 1));
			Assert.False(lIn("Top Left", 0, lHeight / 2));
			// Points beyond the screen still count as inside the bottom right corner.
			Assert.True(lIn("Bottom Right", lWidth + 50, lHeight + 50));
			// Frame means any of the edges: y = 0 is inside it, while (10, 10) touches no edge.
			Assert.True(lIn("Frame", 10, 0));
			Assert.False(lIn("Frame", 10, 10));
		}

		[Fact]
		public void HotZoneFiresOnceAfterTheDelay()
		{
			using (Recorder lRecorder = NewRecorder())
			{
				Shortcut lShortcut = NewShortcut("hotzone");
				lShortcut.HotZonePos = "Left";
				lShortcut.HotZoneSize = 4;
				lShortcut.HotZoneDelay = 300;
				// Each move sets a point at y = 100 and runs the same check the program runs on
				// pointer movement.
				Action<int> lMove = x => { lShortcut.HotZoneX = x; lShortcut.HotZoneY = 100; lShortcut.HotZoneProcess(); };

				// Left before the delay ends.
				lMove(0);
				lMove(100);
				Assert.Equal(0, Fired(lRecorder, 600));

				lMove(0);
				// x = 1 is still within the zone's 4 pixels, so the pointer stays and the shortcut
				// fires once after the 300 delay.
				lMove(1);
				Assert.Equal(1, Fired(lRecorder, 600));
				// Staying in the zone does not fire again: the count stays at 1.
				lMove(2);
				Assert.Equal(1, Fired(lRecorder, 600));

				// Leaving to x = 100 and coming back starts a new delay, so the count reaches 2.
				lMove(100);
				lMove(0);
				Assert.Equal(2, Fired(lRecorder, 600));
			}
		}

		// The started program --------------------------------------------------------------

		/// <summary>
		/// A fresh copy of the program; with a shortcut given, its settings are saved there by the
		/// program's own AppSettings (so the start is no first run).
		/// </summary>
		private static string NewFolder(Shortcut shortcut)
		{
			string lFolder = TestProgram.CopyFolder();
			if (shortcut != null)
			{
				TestProgram.SetUp();
				Shortcuts.ShortcutList[0] = shortcut;
				string lRoot = AppGlobal.Run.AppFileRoot;
				// AppSettings.Save writes under AppFileRoot, so the root is pointed at the copy
				// for the save and then set back; later tests in this process keep the original
				// root.
				AppGlobal.Run.AppFileRoot = lFolder;
				AppSettings.Save();
				AppGlobal.Run.AppFileRoot = lRoot;
			}
			return lFolder;
		}

		private static bool SettingsShown()
		{
			// The window titled "La Boss Key" is the settings window; its presence marks the
			// "settings" action as done.
			return TestProgram.FindProgramWindow("La Boss Key", true) != IntPtr.Zero;
		}

		private static Shortcut SettingsShortcut(string type)
		{
			// Every key, click and zone field is given, since the whole shortcut is written to the
			// file; only the field picked by type is used.
			Shortcut lShortcut = new Shortcut();
			lShortcut.Type = type;
			lShortcut.HotKey = "";
			lShortcut.HotKeyVk = "";
			lShortcut.HotClickType = "Left - Right";
			lShortcut.HotClickKeyDown = "None";
			lShortcut.HotClickDelay = 1000;
			lShortcut.HotZonePos = "Top Left";
			lShortcut.HotZoneDelay = 200;
			lShortcut.HotZoneSize = 4;
			App.Action lAction = new App.Action();
			lAction.ActionCmd = "settings";
			lShortcut.Actions = new App.Action[] { lAction };
			return lShortcut;
		}

		[Fact]
		public void AltUpHidesAndShowsTheSettings()
		{
			using (Process lProcess = TestProgram.StartAndWait(NewFolder(null)))
			{
				try
				{
					Assert.True(TestProgram.WaitFor(SettingsShown, 10));
					// Alt+Up toggles: the first press hides the settings shown at start, the
					// second shows them again.
					Assert.True(TestProgram.HotKey("alt", "Up", () => !SettingsShown(), 10));
					Assert.True(TestProgram.HotKey("alt", "Up", SettingsShown, 10));
				}
				finally { lProcess.Kill(); lProcess.WaitForExit(); }
			}
		}

		[Fact]
		public void HotClickAndHotZoneShowTheSettings()
		{
			foreach (string lType in new string[] { "hotclick", "hotzone" })
				using (Process lProcess = TestProgram.StartAndWait(NewFolder(SettingsShortcut(lType))))
				{
					try
					{
						// The pointer starts away from the Top Left zone; the finally block moves
						// it back there so that the next program does not start inside the zone.
						TestProgram.XDoTool("mousemove 500 400");
						Assert.False(SettingsShown());
						// Buttons 1 and 3 are left and right: the "Left - Right" sequence, well
						// within its 1000 delay.
						if (lType == "hotclick") TestProgram.XDoTool("click 1 click 3");
						else TestProgram.XDoTool("mousemove 0 0");
						Assert.True(TestProgram.WaitFor(SettingsShown, 10), lType);
					}
					finally { lProcess.Kill(); lProcess.WaitForExit(); TestProgram.XDoTool("mousemove 500 400"); }
				}
		}

		[Fact]
		public void CtrlShiftRRunsTheProgramOrTellsItIsMissing()
		{
			string lFolder = NewFolder(null);
			string lMarker = Path.Combine(lFolder, "ran.txt");
			string lScript = Path.Combine(lFolder, "run.sh");
			// The script writes its working directory to the marker; the check below needs that to
			// be the program's folder.
			File.WriteAllText(lScript, "#!/bin/sh\npwd > " + lMarker + "\n");
			// Made executable, so that the program can run it directly.
			Process.Start("chmod", "+x " + lScript).WaitForExit();
			File.WriteAllText(Path.Combine(lFolder, "settings.xml"),
				"<settings fileVersion=\"1.0\"><ProgramPath>" + lScript + "</ProgramPath></settings>");

			using (Process lProcess = TestProgram.StartAndWait(lFolder))
			{
				try
				{
					Assert.True(TestProgram.HotKey("ctrl+shift", "r", () => File.Exists(lMarker), 10));
					Assert.Equal(lFolder, File.ReadAllText(lMarker).Trim());
				}
				finally { lProcess.Kill(); lProcess.WaitForExit(); }
			}

			// The same settings, pointing at a file that does not exist; the program must then
			// show its "Run program" window.
			File.WriteAllText(Path.Combine(lFolder, "settings.xml"),
				"<settings fileVersion=\"1.0\"><ProgramPath>" + lScript + ".missing</ProgramPath></settings>");
			using (Process lProcess = TestProgram.StartAndWait(lFolder))
			{
				try
				{
					Assert.True(TestProgram.HotKey("ctrl+shift", "r", () => TestProgram.FindWindow("Run program", true) != IntPtr.Zero, 10));
				}
				finally { lProcess.Kill(); lProcess.WaitForExit(); }
			}
		}

		[Fact]
		public void CtrlShiftLLogsOff()
		{
			using (Process lProcess = TestProgram.StartAndWait(NewFolder(null)))
			{
				try
				{
					// The log must show that the program called ExitWindowsEx.
					Assert.True(TestProgram.HotKey("ctrl+shift", "l", () => { lock (TestProgram.StandInLog) return TestProgram.StandInLog.ToString().Contains("ExitWindowsEx"); }, 10));
				}
				finally { lProcess.Kill(); lProcess.WaitForExit(); }
			}
		}
	}
}
