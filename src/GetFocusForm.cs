/*
 * Small tool window the main form uses when it brings the settings form forward. SettingsDisplay
 * pumps messages through ProcessMessages, then reads Clicked, which a mouse press here sets.
 * Activated publishes the handle as AppGlobal.Run.GetFocusHwnd, which CheckForegroundWindow
 * compares with the foreground window for tracing. Closing only hides the form unless
 * AppGlobal.Run.ExitApp is set.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace App {
	public class GetFocusForm : System.Windows.Forms.Form {
		const string m_traceArea = "GetFocusForm";

		const uint WM_QUERYENDSESSION = 0x0011;
		const uint WM_ENDSESSION      = 0x0016;

		private System.ComponentModel.Container components = null;

		#region Windows Form Designer generated code
		/// <summary>
		/// Becomes true on a mouse press on the form; the main form reads it after ProcessMessages.
		/// </summary>
		public bool Clicked = false;

		public GetFocusForm() {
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
			this.AutoScaleBaseSize = new System.Drawing.Size(5,13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(170,58);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = m_traceArea;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = m_traceArea;
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_MouseDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
			this.Activated += new System.EventHandler(this.Form_Activated);
		}

		private void SetUpForm() {
			this.Width = 100;
			this.Height = 100;
			this.Location = new System.Drawing.Point(-30, -30);
			// With the window at (-30,-30), the region pixel (30,50) lands at screen pixel (0,20).
			IntPtr rgn = Win32.Win32Drawing.CreateRectRgn(30,50,31,51);
			// Once set, the region belongs to the window; only one that was refused is deleted here.
			if (Win32.Win32Drawing.SetWindowRgn(Handle, rgn, true) == 0)
				Win32.Win32Drawing.DeleteObject(rgn);
		}

		private void Form_Activated(object sender, EventArgs e) {
				AppGlobal.Run.GetFocusHwnd = Handle;
				Tracing.TraceAdd(m_traceArea, "GetFocusForm ACTIVATED");
		}

		protected override void WndProc(ref System.Windows.Forms.Message m) {
			bool handled = false;
			switch ((uint)m.Msg) {
			// Sets ExitApp so the Closing that follows disposes the form instead of hiding it;
			// unlike the main form, it does not call Application.Exit.
			case WM_QUERYENDSESSION: // shutting down. Windows gives this message to app first.
				Tracing.TraceAdd(m_traceArea, "WM_QUERYENDSESSION");
				AppGlobal.Run.ExitApp = true;
				m.Result = (IntPtr)1;
				break;
			case WM_ENDSESSION:  // the session is ending
				Tracing.TraceAdd(m_traceArea, "WM_ENDSESSION");
				handled = true;
				break;
			}

			if (handled)
				m.Result = IntPtr.Zero;
			else
				// Let the form do default message handling
				base.WndProc(ref m);
		}
		#endregion
	
		/// <summary>
		/// Cancelling the close keeps this one instance alive for every later SettingsDisplay call.
		/// </summary>
		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			Tracing.TraceAdd(m_traceArea, "Form_Closing");
			if (AppGlobal.Run.ExitApp) {
				Tracing.TraceAdd(m_traceArea, "Form_Closing ExitApp");
				Dispose(true);
			} else {
				Tracing.TraceAdd(m_traceArea, "hide GetFocusForm form");
				Hide();
				e.Cancel = true;
			}

		}

		/// <summary>
		/// Lets a queued mouse press reach Form_MouseDown before the caller reads Clicked.
		/// </summary>
		public void ProcessMessages() {
			Tracing.TraceAdd(m_traceArea, "ProcessMessages. DoEvents");
			Application.DoEvents();
		}

		private void Form_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			Tracing.TraceAdd(m_traceArea, "MOUSE CLICKED");
			Clicked = true;
		}

		public void CheckForegroundWindow() {
			IntPtr focusHwnd = AppGlobal.Run.GetFocusHwnd;
			IntPtr foregroundHwnd = Win32.Win32Windows.GetForegroundWindow();
			if (foregroundHwnd == focusHwnd) Tracing.TraceAdd(m_traceArea, "GetFocusForm Foreground: YES");
			else Tracing.TraceAdd(m_traceArea, "GetFocusForm Foreground: NO");			
			this.Refresh();

		}
	}
}
