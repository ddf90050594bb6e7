/*
 * Hidden main window of the program. On its first activation it records itself in AppGlobal.Run
 * and runs AppSetUp. AppSetUp creates the tray icons, the shared memory, the focus and settings
 * forms and the shortcut timer, and last installs the global hook with this form's handle.
 * Keyboard, mouse and zone messages reaching WndProc are handed to every enabled shortcut of the
 * matching type, unless shortcuts are suspended. CWM_ messages show or hide settings, restore
 * hidden windows or restart. Closing runs AppCleanUp, which removes the hook first and then undoes
 * the rest of the setup.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace App {
	public class AppMainForm : System.Windows.Forms.Form {

		// external functions
		//
		[DllImport("SystemHook.dll", EntryPoint="InstallHook")]
		public static extern void InstallHook(System.IntPtr hWnd);
		
		[DllImport("SystemHook.dll", EntryPoint="RemoveHook")]
		public static extern void RemoveHook();
		
		[DllImport("SystemHook.dll", EntryPoint="SetInputTrap")]
		public static extern void SetInputTrap(bool mode);
		
		[DllImport("user32.dll")]
		private static extern IntPtr GetKeyboardLayout (uint idThread);
		
		[DllImport("user32.dll")]
		private static extern uint MapVirtualKeyEx(
		   uint uCode,
		   uint uMapType,
		   IntPtr dwhkl
		);
		
		[DllImport("user32.dll")]
		private static extern void keybd_event(
		   uint bVk,       //virtual-key code
		   uint bScan,     //hardware scan code
		   uint dwFlags,   //function options
		   IntPtr dwExtraInfo
		);
		
		[DllImport("kernel32.dll")]
		public static extern void Sleep(uint dwMilliseconds);
		
		/// <summary>
		/// Tag on every trace line from this form, also used as the form's Name.
		/// </summary>
		const string m_traceArea = "AppMainForm";

		/// <summary>
		/// Both forms are null until AppSetUp runs on the first activation; AppCleanUp closes them.
		/// </summary>
		Settings m_settingsForm;
		GetFocusForm m_getFocusForm;

		public const uint VK_ESCAPE = 0x1B;

		const uint VK_CONTROL  = 17;
		const uint VK_LCONTROL = 162;
		const uint VK_RCONTROL = 163;

		const uint VK_SHIFT  = 16;
		const uint VK_LSHIFT = 160;
		const uint VK_RSHIFT = 161;

		const uint VK_MENU  = 18;
		const uint VK_LMENU = 164;
		const uint VK_RMENU = 165;

		const uint VK_LWIN = 91;
		const uint VK_RWIN = 92;
		const uint VK_APPS = 93;

		/// <summary>
		/// Bit values for the keybd_event flags argument; KEYDOWN is 0, so a key press is simply
		/// the absence of KEYUP.
		/// </summary>
		const int KEYEVENTF_KEYUP       = 0x0002;
		const int KEYEVENTF_KEYDOWN     = 0x0000;
		const int KEYEVENTF_EXTENDEDKEY = 0x0001;

		const uint WM_QUERYENDSESSION = 0x0011;
		const uint WM_ENDSESSION      = 0x0016;
		
		/// <summary>
		/// Numbers each GH_KEYBOARDOTHER trace line; it is only ever incremented.
		/// </summary>
		private int counter = 0;
		
		/// <summary>
		/// Moves from "firsttime" to "normal" on the first Activated event, so AppSetUp runs once
		/// even though the form is activated again later.
		/// </summary>
		private string m_runState = "firsttime";

		private System.ComponentModel.Container components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// SetUpForm reads Handle, which forces the native window to be created inside the
		/// constructor.
		/// </summary>
		public AppMainForm() {
			ShowInTaskbar = false;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			SetUpForm();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Form initialisation and closing
		private void InitializeComponent() {
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(240, 69);
			this.Name = m_traceArea;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "LaBossKeyMainForm";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
			this.Activated += new System.EventHandler(this.Form_Activated);
		}

		private void SetUpForm() {
			// The 100 by 100 size keeps the region pixel at (30,30) inside the window's bounds.
			this.Width = 100;
			this.Height = 100;
			this.Location = new System.Drawing.Point(0, 0);
			// The window region is one pixel, (30,30)-(31,31), in window coordinates. With the
			// form at (0,0), only screen pixel (30,30) belongs to it, so the form has a real
			// handle while staying practically invisible. Once set, the region belongs to the
			// window; it is deleted here only if it could not be set.
			IntPtr rgn = Win32.Win32Drawing.CreateRectRgn(30,30,31,31);
			if (Win32.Win32Drawing.SetWindowRgn(Handle, rgn, true) == 0)
				Win32.Win32Drawing.DeleteObject(rgn);
		}

		/// <summary>
		/// Hides the form on every activation. The first time, it publishes Handle and this form in
		/// AppGlobal.Run before AppSetUp, since setup and later code read them from there.
		/// </summary>
		private void Form_Activated(object sender, EventArgs e) {
			Tracing.TraceAdd(m_traceArea, "Form_Activated");
			Hide();
			if (m_runState == "firsttime") {
				m_runState = "normal";
				Tracing.TraceAdd(m_traceArea, "FormHandleCreated");
				AppGlobal.Run.MainFormHwnd   = Handle;
				AppGlobal.Run.AppMainForm    = this;
				Tracing.TraceAdd(m_traceArea, "AppGlobal.Run.MainFormHwnd: " + AppGlobal.Run.MainFormHwnd);
				AppSetUp();
			}
		}

		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			Tracing.TraceAdd(m_traceArea, "Form_Closing");
			AppCleanUp();
			Dispose(true);
		}

		private void Form_Closed(object sender, EventArgs e) {
		}
		#endregion

		/// <summary>
		/// The hook is installed last, so no hook message reaches WndProc before the shortcut list
		/// and forms it uses exist.
		/// </summary>
		void AppSetUp() {
			Tracing.TraceAdd(m_traceArea, "AppSetUp()");

			// set up tray icons
			if (AppGlobal.Run.Platform == "2000") {
				AppTrayIcon.SetUp();
			} else if (AppGlobal.Run.Platform == "XP" || AppGlobal.Run.Platform == "2003") {
				// For "XP" and "2003", a dummy icon is shown, hidden and disposed unless the tray
				// icon is on with ShowBriefly off; AppTrayIcon.SetUp follows in every case.
				// Platform values other than these three get no AppTrayIcon setup.
				if (AppSettings.ShowTrayIcon) {
					if (AppSettings.ShowBriefly) {
						// The icon file must exist under ImagesFolder, or the Icon constructor
						// throws and the rest of AppSetUp does not run.
						System.Drawing.Icon dummyIcon = new System.Drawing.Icon(
							AppGlobal.Run.ImagesFolder + "\\" + "dummy_16_256.ico"
						);
						System.Windows.Forms.NotifyIcon dummyTrayIcon   = new System.Windows.Forms.NotifyIcon();
						dummyTrayIcon.Text                              = "";
						dummyTrayIcon.Icon                              = dummyIcon;
						dummyTrayIcon.Visible                           = true;
						dummyTrayIcon.Visible                           = false;
						dummyTrayIcon.Dispose();
						dummyIcon.Dispose();
					}
				} else {
					System.Drawing.Icon dummyIcon = new System.Drawing.Icon(
						AppGlobal.Run.ImagesFolder + "\\" + "dummy_16_256.ico"
					);
					System.Windows.Forms.NotifyIcon dummyTrayIcon = new System.Windows.Forms.NotifyIcon();
					dummyTrayIcon.Text                            = "";
					dummyTrayIcon.Icon                            = dummyIcon;
					dummyTrayIcon.Visible                         = true;
					dummyTrayIcon.Visible                         = false;
					dummyTrayIcon.Dispose();
					dummyIcon.Dispose();
				}
				AppTrayIcon.SetUp();
			}
			// These run on every platform; WndProc repeats the three SetUpSharedMemory calls when
			// the taskbar is recreated.
			TrayIcons.SetUpDummyIcons();
			TrayIcons.SetUpSharedMemory();
			Modules.ChangeDisplay.DesktopIcons.SetUpSharedMemory();
			Windows.SetUpSharedMemory();

			m_getFocusForm = new GetFocusForm();
			AppGlobal.Run.GetFocusForm = m_getFocusForm;
			m_settingsForm = new Settings();
			m_settingsForm.Show();
			// Windows activates a form within Show; Mono's Windows Forms does it when the messages
			// are next pumped, which must come before SettingsDisplay shows the form again.
			Application.DoEvents();

			// On a fresh install, SettingsDisplay(true) also sets ProgMode, the taskbar button,
			// the normal state and focus; otherwise that waits for CWM_SHOWSETTINGS.
			if (AppGlobal.Run.FreshInstall) SettingsDisplay(true);

			//
			// set up shortcuts
			//
			HideRestore.SetUpTimer();
			
			Shortcuts.Enabled(true);
			//
			// end of set up shortcuts
			//

			// install for shortcuts
			InstallGlobalHook();
			Tracing.TraceAdd(m_traceArea, "HOOK INSTALLED");
		}

		/// <summary>
		/// Removing the hook first stops shortcuts firing during teardown. Hidden windows are then
		/// restored, and the tray icon, forms and shared memory are released.
		/// </summary>
		void AppCleanUp() {
			Tracing.TraceAdd(m_traceArea, "AppCleanUp()");
			// remove hook
			RemoveGlobalHook();
			Tracing.TraceAdd(m_traceArea, "HOOK REMOVED");
			
			// restore windows if they are hidden
			if (AppGlobal.Run.HideMode == "hide") {
				// HideMode "hide" means windows are currently hidden; restoring them here keeps
				// them from staying hidden after exit.
				Tracing.TraceAdd(m_traceArea, "restore from hide mode");
				HideRestore.Restore();
			}
			
			// clean up tray icon
			Tracing.TraceAdd(m_traceArea, "clean up tray icon");
			AppTrayIcon.Visible(false);
			AppTrayIcon.Dispose();
			// clean up settings form
			Tracing.TraceAdd(m_traceArea, "clean up settings form");
			m_settingsForm.Close();
			
			// clean up focus form
			Tracing.TraceAdd(m_traceArea, "clean up focus form");
			// The focus form's Closing cancels and only hides it unless AppGlobal.Run.ExitApp is
			// set, which WM_QUERYENDSESSION does.
			m_getFocusForm.Close();
			
			TrayIcons.FreeSharedMemory();
			Modules.ChangeDisplay.DesktopIcons.FreeSharedMemory();
			Windows.FreeSharedMemory();
		}

		/// <summary>
		/// Passing this form's handle is what makes hook notifications arrive in WndProc below.
		/// </summary>
		public void InstallGlobalHook() {
			Tracing.TraceAdd(m_traceArea, "InstallGlobalHook()");
			InstallHook(Handle);
		}
		
		public void RemoveGlobalHook() {
			Tracing.TraceAdd(m_traceArea, "RemoveGlobalHook()");
			RemoveHook();
		}

		/// <summary>
		/// With show true, ProgMode becomes "show" and the settings form a normal taskbar window.
		/// After HideRestore.SetUpGetFocus, ProcessMessages pumps queued messages so a mouse press
		/// on the focus form can set Clicked. Only then is SetForegroundWindow called. The settings
		/// form and handle are then published. With show false, it only sets ProgMode "hide" and
		/// hides the form.
		/// </summary>
		void SettingsDisplay(bool show) {
			if (show) {
				AppGlobal.Run.ProgMode = "show";

				m_settingsForm.Show();
				m_settingsForm.ShowInTaskbar = true;
				m_settingsForm.WindowState   = FormWindowState.Normal;

				Tracing.TraceAdd(m_traceArea, "SetUpGetFocus");
				HideRestore.SetUpGetFocus();
				AppGlobal.Run.GetFocusForm.ProcessMessages();
				if (AppGlobal.Run.GetFocusForm.Clicked) {
					Tracing.TraceAdd(m_traceArea, "clicked detected");
					Tracing.TraceAdd(m_traceArea, "SetForegroundWindow");
					Win32.Win32Windows.SetForegroundWindow(m_settingsForm.Handle);
				}
				AppGlobal.Run.GetFocusForm.Hide();
				
				AppGlobal.Run.SettingsForm        = m_settingsForm;
				AppGlobal.Run.SettingsHwnd        = m_settingsForm.Handle;
				Tracing.TraceAdd(m_traceArea, "AppGlobal.Run.SettingsForm: " + AppGlobal.Run.SettingsForm);
				Tracing.TraceAdd(m_traceArea, "AppGlobal.Run.SettingsHwnd: " + AppGlobal.Run.SettingsHwnd);
			} else {
				AppGlobal.Run.ProgMode = "hide";
				m_settingsForm.Hide();
			}
		}

		/// <summary>
		/// Messages marked handled get Result 0 and skip the base form. All others go on to
		/// base.WndProc, including CWM_SHOWSETTINGS and WM_QUERYENDSESSION.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m) {
			bool handled = false;

			// Checked outside the switch. When the taskbar is recreated, the three shared-memory
			// areas are set up again, and the message still goes on through the switch and the
			// base form.
			if (m.Msg == (int)AppGlobal.Run.WM_TASKBARCREATED) {
				Tracing.TraceAdd(m_traceArea, "WM_TASKBARCREATED");
				Tracing.TraceAdd(m_traceArea, "reset up icon manager shared memory");
				TrayIcons.SetUpSharedMemory();
				Modules.ChangeDisplay.DesktopIcons.SetUpSharedMemory();
				Windows.SetUpSharedMemory();
			}
			switch ((uint)m.Msg) {
			case (uint)CustomMessages.CWM_SHOWSETTINGS: // show settings message
				Tracing.TraceAdd(m_traceArea, "CWM_SHOWAPP/CWM_SHOWSETTINGS");
				SettingsDisplay(true);
				break;
			case (uint)CustomMessages.CWM_HIDESETTINGS: // hide settings message
				Tracing.TraceAdd(m_traceArea, "CWM_HIDESETTINGS");
				SettingsDisplay(false);
				break;
			case (uint)CustomMessages.CWM_RESTOREWINDOWS: // restore windows from hide
				Tracing.TraceAdd(m_traceArea, "CWM_RESTOREWINDOWS");
				HideRestore.Restore();
				break;
			// Application.Exit raises this form's Closing, whose cleanup removes the hook and brings
			// hidden windows back before the new instance starts. Exit then returns, so
			// Process.Start still runs, and the new process starts while this one is still closing.
			case (uint)CustomMessages.CWM_RESTART: // settings changed, restart the program
				Tracing.TraceAdd(m_traceArea, "CWM_RESTART");
				Application.Exit();
				System.Diagnostics.Process.Start(Application.ExecutablePath);
				break;
			case (uint)CustomMessages.CWM_REFRESH:
				break;
			// ExitApp is set before Application.Exit, whose Closing runs the cleanup, so that the
			// focus form's Close disposes it instead of hiding it. Result 1 agrees to the session
			// end. Handled stays false, so the base form also sees the message.
			case WM_QUERYENDSESSION: // shutting down. Windows gives this message to app first.
				Tracing.TraceAdd(m_traceArea, "WM_QUERYENDSESSION");
				AppGlobal.Run.ExitApp = true;
				Application.Exit();
				m.Result = (IntPtr)1; 
				break;
			case WM_ENDSESSION:  // the session is ending
				Tracing.TraceAdd(m_traceArea, "WM_ENDSESSION");
				if (((int)m.LParam & int.MinValue) != 0)
					Application.Exit();
				else
					Application.Exit();
				handled = true;
				break;
			// Both keyboard messages carry a virtual-key code in WParam, which each enabled
			// "hotkey" shortcut receives before HotKeyProcess. Only the first NumShortcuts entries
			// of ShortcutList are visited, so that count must not exceed the list's length.
			case (uint)CustomMessages.GH_KEYBOARD:
			case (uint)CustomMessages.GH_KEYBOARDSTATE:
				// A WParam of 0x1B gives vk_code 27, the value of VK_ESCAPE.
				uint vk_code = (uint)m.WParam;
				if (!AppGlobal.Run.SuspendShortcuts) {
					for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++) {
						Shortcut shortcut = Shortcuts.ShortcutList[i];
						if(shortcut.Enabled && shortcut.Type == "hotkey") {
							shortcut.HotKeyProcVk = vk_code;
							shortcut.HotKeyProcess();
						}
					}
				}
				handled = true;
				break;
			case (uint)CustomMessages.GH_SHELL:
			case (uint)CustomMessages.GH_CBT:
				break;
			case (uint)CustomMessages.GH_KEYBOARDOTHER:
						Tracing.TraceAdd(m_traceArea, "GH_KEYBOARDOTHER: " + CustomMessages.GH_KEYBOARDOTHER);
						counter++;
						Tracing.TraceAdd(
							m_traceArea,
							counter +
							": GH_KEYBOARDOTHER: " +
							"WParam: " + m.WParam + ", LParam: " + m.LParam);
				handled = true;
				break;
			// Each mouse case runs the same loop over enabled "hotclick" shortcuts and differs
			// only in the string set in HotClickMouseClick. With SuspendShortcuts set, the message
			// is still marked handled but nothing runs.
			case (uint)CustomMessages.HCM_LEFTDOWN:
				if (!AppGlobal.Run.SuspendShortcuts) {
					for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++) {
						Shortcut shortcut = Shortcuts.ShortcutList[i];
						if(shortcut.Enabled && shortcut.Type == "hotclick") {
							shortcut.HotClickMouseClick = "LeftDown";
							shortcut.HotClickProcess();
						}
					}
				}
				handled = true;
				break;
			case (uint)CustomMessages.HCM_LEFTUP:
				if (!AppGlobal.Run.SuspendShortcuts) {
					for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++) {
						Shortcut shortcut = Shortcuts.ShortcutList[i];
						if(shortcut.Enabled && shortcut.Type == "hotclick") {
							shortcut.HotClickMouseClick = "LeftUp";
							shortcut.HotClickProcess();
						}
					}
				}
				handled = true;
				break;
			case (uint)CustomMessages.HCM_MIDDLEDOWN:
				if (!AppGlobal.Run.SuspendShortcuts) {
					for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++) {
						Shortcut shortcut = Shortcuts.ShortcutList[i];
						if(shortcut.Enabled && shortcut.Type == "hotclick") {
							shortcut.HotClickMouseClick = "MiddleDown";
							shortcut.HotClickProcess();
						}
					}
				}
				handled = true;
				break;
			case (uint)CustomMessages.HCM_MIDDLEUP:
				if (!AppGlobal.Run.SuspendShortcuts) {
					for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++) {
						Shortcut shortcut = Shortcuts.ShortcutList[i];
						if(shortcut.Enabled && shortcut.Type == "hotclick") {
							shortcut.HotClickMouseClick = "MiddleUp";
							shortcut.HotClickProcess();
						}
					}
				}
				handled = true;
				break;
			case (uint)CustomMessages.HCM_RIGHTDOWN:
				if (!AppGlobal.Run.SuspendShortcuts) {
					for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++) {
						Shortcut shortcut = Shortcuts.ShortcutList[i];
						if(shortcut.Enabled && shortcut.Type == "hotclick") {
							shortcut.HotClickMouseClick = "RightDown";
							shortcut.HotClickProcess();
						}
					}
				}
				handled = true;
				break;
			case (uint)CustomMessages.HCM_RIGHTUP:
				if (!AppGlobal.Run.SuspendShortcuts) {
					for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++) {
						Shortcut shortcut = Shortcuts.ShortcutList[i];
						if(shortcut.Enabled && shortcut.Type == "hotclick") {
							shortcut.HotClickMouseClick = "RightUp";
							shortcut.HotClickProcess();
						}
					}
				}
				handled = true;
				break;
			// WParam is the x and LParam the y of the zone point, stored on each enabled "hotzone"
			// shortcut before HotZoneProcess.
			case (uint)CustomMessages.HZM_ZONEACTIVATED:
				int x = (int)m.WParam;
				int y = (int)m.LParam;
				if (!AppGlobal.Run.SuspendShortcuts) {
					for (int i = 0; i < AppGlobal.Run.NumShortcuts; i++) {
						Shortcut shortcut = Shortcuts.ShortcutList[i];
						if(shortcut.Enabled && shortcut.Type == "hotzone") {
							shortcut.HotZoneX = x;
							shortcut.HotZoneY = y;
							shortcut.HotZoneProcess();
						}
					}
				}
				handled = true;
				break;

			// ignored
			case (uint)CustomMessages.WH_KEYBOARD:
			case (uint)CustomMessages.WH_MOUSE:
			case (uint)CustomMessages.HCM_LEFTREPEAT:
			case (uint)CustomMessages.HCM_MIDDLEREPEAT:
			case (uint)CustomMessages.HCM_RIGHTREPEAT:
			case (uint)CustomMessages.CWM_SENDSHUTDOWNREPLY:
			case (uint)CustomMessages.CWM_GETMAINDESKTOPTOHIDE:
				// These messages are accepted with Result 0 and nothing else, so the base form
				// never processes them.
				handled = true;
				break;
			} // end switch (m.Msg)
			
			if (handled)
				m.Result = IntPtr.Zero;
			else
				// Let the form do default message handling
				base.WndProc(ref m);
		}
	} // end class AppMainForm
} // end namespace App
