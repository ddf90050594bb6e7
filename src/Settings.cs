/*
 * Builds the settings window, where a toolbar of button-style radio buttons picks which of six
 * embedded subforms fills the lower panel. The choice is stored in AppSettings.SelectedSubform, so
 * the same subform is checked again next time. The window starts out hidden: Form_Load shrinks its
 * region to one pixel, and the first Form_Activated hides it and restores the full region, so it
 * appears normally when shown again. Closing only saves settings and hides the window, unless
 * AppGlobal.Run.ExitApp is set, as the end-of-session message in WndProc does; then settings are
 * saved and the form is disposed. Position changes are written back to AppSettings while the
 * window is in its normal state.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;



namespace App {
	public class Settings : System.Windows.Forms.Form {
    	private System.Windows.Forms.Button btnRegister;
    	private System.Windows.Forms.Button btnHelp;
    	private System.Windows.Forms.Button btnInfo;
    	private System.Windows.Forms.Panel pnlSettings;
    	private System.Windows.Forms.RadioButton rdoBlackList;
    	private System.Windows.Forms.RadioButton rdoWhiteList;
    	private System.Windows.Forms.Panel pnlSettingsToolbar;
    	private System.Windows.Forms.RadioButton rdoProgram;
    	private System.Windows.Forms.RadioButton rdoTrayIcons;
    	private System.Windows.Forms.TextBox txtCursorTrap;
		private System.Windows.Forms.RadioButton rdoDataClean;
		private System.Windows.Forms.RadioButton rdoDesktop;
		
		/// <summary>
		/// Each subform is created once with the window and reused. SelectSubform only moves one of
		/// them in and out of pnlSettings, so their state lasts between switches, and Dispose frees
		/// them all.
		/// </summary>
		private BlackListForm m_blackListForm = new BlackListForm();
		private WhiteListForm m_whiteListForm = new WhiteListForm();
		private TrayIconsForm m_trayIconsForm = new TrayIconsForm();
		private DataCleanForm m_dataCleanForm = new DataCleanForm();
		private DesktopForm m_desktopForm = new DesktopForm();
		private ProgramForm m_programForm = new ProgramForm();
		
		private const string m_traceArea = "Settings";
		/// <summary>
		/// Set to "normal" on the first activation, so Form_Activated runs its hide-and-restore
		/// step only once.
		/// </summary>
		private string m_runState = "firsttime";

    	public Settings() {
    		// Avoid flicker
      		ShowInTaskbar = false;
      		SetStyle(ControlStyles.UserPaint, true);
      		SetStyle(ControlStyles.DoubleBuffer, true);
      		SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      		UpdateStyles();  
      		
      		// Do necessary work      		
     	    InitializeComponent();
			// Runs after InitializeComponent because it sets images, text and checked state on
			// controls that method creates. Checking a radio button here fires its CheckedChanged
			// handler, which fills pnlSettings.
			SetUpForm();
    	}
    	
    	/// <summary>
    	/// Releases all six subforms, including those not currently in pnlSettings, and nulls each
    	/// field so a repeated call skips them.
    	/// </summary>
    	protected override void Dispose(bool disposing) {
      		if (disposing) {
        		// At this point it is safe to free managed resources.
        		if (m_blackListForm != null) {
          			m_blackListForm.Dispose();
          			m_blackListForm = null;
        		}

        		if (m_whiteListForm != null) {
          			m_whiteListForm.Dispose();
          			m_whiteListForm = null;
        		}

        		if (m_trayIconsForm != null) {
          			m_trayIconsForm.Dispose();
          			m_trayIconsForm = null;
        		}

        		if (m_dataCleanForm != null) {
          			m_dataCleanForm.Dispose();
          			m_dataCleanForm = null;
        		}

        		if (m_desktopForm != null) {
           			m_desktopForm.Dispose();
          			m_desktopForm = null;
        		}

        		if (m_programForm != null) {
          			m_programForm.Dispose();
          			m_programForm = null;
        		}
      		}

      		base.Dispose(disposing);
    	} 
    	
    	private void InitializeComponent() {
    		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Settings));
			this.btnRegister = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnInfo = new System.Windows.Forms.Button();
			this.pnlSettings = new System.Windows.Forms.Panel();
			this.pnlSettingsToolbar = new System.Windows.Forms.Panel();
			this.rdoDataClean = new System.Windows.Forms.RadioButton();
			this.rdoTrayIcons = new System.Windows.Forms.RadioButton();
			this.rdoProgram = new System.Windows.Forms.RadioButton();
			this.rdoDesktop = new System.Windows.Forms.RadioButton();
			this.rdoWhiteList = new System.Windows.Forms.RadioButton();
			this.rdoBlackList = new System.Windows.Forms.RadioButton();
			this.txtCursorTrap = new System.Windows.Forms.TextBox();
			this.pnlSettingsToolbar.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(264, 8);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(64, 23);
			this.btnRegister.TabIndex = 0;
			this.btnRegister.Text = "Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new System.Drawing.Point(368, 8);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(32, 23);
			this.btnHelp.TabIndex = 2;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnInfo
			// 
			this.btnInfo.Location = new System.Drawing.Point(336, 8);
			this.btnInfo.Name = "btnInfo";
			this.btnInfo.Size = new System.Drawing.Size(32, 23);
			this.btnInfo.TabIndex = 1;
			this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
			// 
			// pnlSettings
			// 
			this.pnlSettings.BackColor = System.Drawing.SystemColors.Control;
			this.pnlSettings.Location = new System.Drawing.Point(0, 48);
			this.pnlSettings.Name = "pnlSettings";
			this.pnlSettings.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlSettings.Size = new System.Drawing.Size(408, 360);
			this.pnlSettings.TabIndex = 3;
			// 
			// pnlSettingsToolbar
			// 
			this.pnlSettingsToolbar.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.pnlSettingsToolbar.Controls.Add(this.rdoDataClean);
			this.pnlSettingsToolbar.Controls.Add(this.rdoTrayIcons);
			this.pnlSettingsToolbar.Controls.Add(this.rdoProgram);
			this.pnlSettingsToolbar.Controls.Add(this.rdoDesktop);
			this.pnlSettingsToolbar.Controls.Add(this.rdoWhiteList);
			this.pnlSettingsToolbar.Controls.Add(this.rdoBlackList);
			this.pnlSettingsToolbar.Location = new System.Drawing.Point(8, 8);
			this.pnlSettingsToolbar.Name = "pnlSettingsToolbar";
			this.pnlSettingsToolbar.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.pnlSettingsToolbar.Size = new System.Drawing.Size(248, 24);
			this.pnlSettingsToolbar.TabIndex = 45;
			// 
			// rdoDataClean
			// 
			this.rdoDataClean.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoDataClean.BackColor = System.Drawing.SystemColors.Control;
			this.rdoDataClean.Location = new System.Drawing.Point(120, 0);
			this.rdoDataClean.Name = "rdoDataClean";
			this.rdoDataClean.Size = new System.Drawing.Size(40, 24);
			this.rdoDataClean.TabIndex = 5;
			this.rdoDataClean.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rdoDataClean.CheckedChanged += new System.EventHandler(this.rdoDataClean_CheckedChanged);
			// 
			// rdoTrayIcons
			// 
			this.rdoTrayIcons.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoTrayIcons.BackColor = System.Drawing.SystemColors.Control;
			this.rdoTrayIcons.Location = new System.Drawing.Point(80, 0);
			this.rdoTrayIcons.Name = "rdoTrayIcons";
			this.rdoTrayIcons.Size = new System.Drawing.Size(40, 24);
			this.rdoTrayIcons.TabIndex = 2;
			this.rdoTrayIcons.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rdoTrayIcons.CheckedChanged += new System.EventHandler(this.rdoTrayIcons_CheckedChanged);
			// 
			// rdoProgram
			// 
			this.rdoProgram.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoProgram.BackColor = System.Drawing.SystemColors.Control;
			this.rdoProgram.Location = new System.Drawing.Point(200, 0);
			this.rdoProgram.Name = "rdoProgram";
			this.rdoProgram.Size = new System.Drawing.Size(40, 24);
			this.rdoProgram.TabIndex = 4;
			this.rdoProgram.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rdoProgram.CheckedChanged += new System.EventHandler(this.rdoProgram_CheckedChanged);
			// 
			// rdoDesktop
			// 
			this.rdoDesktop.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoDesktop.BackColor = System.Drawing.SystemColors.Control;
			this.rdoDesktop.Location = new System.Drawing.Point(160, 0);
			this.rdoDesktop.Name = "rdoDesktop";
			this.rdoDesktop.Size = new System.Drawing.Size(40, 24);
			this.rdoDesktop.TabIndex = 3;
			this.rdoDesktop.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rdoDesktop.CheckedChanged += new System.EventHandler(this.rdoDesktop_CheckedChanged);
			// 
			// rdoWhiteList
			// 
			this.rdoWhiteList.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoWhiteList.BackColor = System.Drawing.SystemColors.Control;
			this.rdoWhiteList.Location = new System.Drawing.Point(40, 0);
			this.rdoWhiteList.Name = "rdoWhiteList";
			this.rdoWhiteList.Size = new System.Drawing.Size(40, 24);
			this.rdoWhiteList.TabIndex = 1;
			this.rdoWhiteList.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.rdoWhiteList.CheckedChanged += new System.EventHandler(this.rdoWhiteList_CheckedChanged);
			// 
			// rdoBlackList
			// 
			this.rdoBlackList.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoBlackList.BackColor = System.Drawing.SystemColors.Control;
			this.rdoBlackList.Location = new System.Drawing.Point(0, 0);
			this.rdoBlackList.Name = "rdoBlackList";
			this.rdoBlackList.Size = new System.Drawing.Size(40, 24);
			this.rdoBlackList.TabIndex = 0;
			this.rdoBlackList.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.rdoBlackList.CheckedChanged += new System.EventHandler(this.rdoBlackList_CheckedChanged);
			// 
			// txtCursorTrap
			// 
			this.txtCursorTrap.Location = new System.Drawing.Point(256, 8);
			this.txtCursorTrap.Name = "txtCursorTrap";
			this.txtCursorTrap.Size = new System.Drawing.Size(8, 20);
			this.txtCursorTrap.TabIndex = 46;
			this.txtCursorTrap.Text = "";
			// 
			// Settings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(410, 415);
			this.Controls.Add(this.txtCursorTrap);
			this.Controls.Add(this.pnlSettingsToolbar);
			this.Controls.Add(this.pnlSettings);
			this.Controls.Add(this.btnInfo);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnRegister);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Settings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "La Boss Key";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
			this.Load += new System.EventHandler(this.Form_Load);
			this.Move += new System.EventHandler(this.Form_Move);
			this.Activated += new System.EventHandler(this.Form_Activated);
			this.pnlSettingsToolbar.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void SetUpForm() {
			// Temporarily suspend layout events to prevent redraw flashing
			SuspendLayout();
			
			// StartPosition is Manual, so this saved position is where the window appears;
			// Form_Move keeps it up to date.
			Location = new Point(AppSettings.SettingsFormLeft, AppSettings.SettingsFormTop);
			this.Text = AppLanguage.Translate("about", "laBossKey");
			
			// Zero width keeps the trap box out of sight while it can still be given focus in
			// Form_Activated.
			txtCursorTrap.Width = 0;

			pnlSettingsToolbar.BackColor = SystemColors.Control;
			pnlSettings.BackColor = SystemColors.Control;
			
			rdoBlackList.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/blacklist_16_256.ico");
			rdoWhiteList.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/whitelist_16_256.ico");
			rdoTrayIcons.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/icons_16_256.ico");
			rdoDataClean.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/dataclean_16_256.ico");
			rdoDesktop.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/desktop_16_256.ico");
			rdoProgram.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/app_16_256.ico");
			
			// Setting Checked raises that button's CheckedChanged, which calls SelectSubform. An
			// unknown or empty saved value falls back to the program subform.
			switch (AppSettings.SelectedSubform) {
				case "blacklist":
					rdoBlackList.Checked = true;
					break;
				case "whitelist":
					rdoWhiteList.Checked = true;
					break;
				case "trayicons":
					rdoTrayIcons.Checked = true;
					break;
				case "dataclean":
					rdoDataClean.Checked = true;
					break;
				case "desktop":
					rdoDesktop.Checked = true;
					break;
				case "program":
					rdoProgram.Checked = true;
					break;
				default:
					rdoProgram.Checked = true;
					break;
			}
			
			btnInfo.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/info_16_256.ico");
			btnHelp.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/help_16_256.ico");
			btnRegister.Text = AppLanguage.Translate("main", "register");
			// Any registration type other than REG keeps the Register button visible.
			if (Registration.RegistrationType == "REG") btnRegister.Visible = false;
			else btnRegister.Visible = true;

			ResumeLayout(false);	
		}

		private void Form_Load(object sender, System.EventArgs e) {
			// set window region
			IntPtr hRegion;
			// A 1 by 1 pixel region at (30,30) leaves almost nothing of the window visible on its
			// first display, before Form_Activated hides it.
			hRegion = Win32.Win32Drawing.CreateRectRgn(30,30,31,31);
			// Once set, the region belongs to the window; only one that was refused is deleted here.
			if (Win32.Win32Drawing.SetWindowRgn(this.Handle,hRegion,true) == 0)
				Win32.Win32Drawing.DeleteObject(hRegion);
		}
		
		private void Form_Activated(object sender, System.EventArgs e) {
			Tracing.TraceAdd(m_traceArea, "Form_Activated");
			
			// First time through
			if (m_runState == "firsttime") {
				Tracing.TraceAdd(m_traceArea, "run firsttime");
				m_runState = "normal";
				
				// Focus goes to the trap box rather than to one of the toolbar radio buttons.
				txtCursorTrap.Focus();
				
				Hide();
				
				// Clear window region
				IntPtr hRegion;
				// Restores a region covering the whole window, from (0,0) to (Width,Height), so it
				// is fully visible when shown again.
				hRegion = Win32.Win32Drawing.CreateRectRgn(0, 0, Width, Height);
				if (Win32.Win32Drawing.SetWindowRgn(this.Handle,hRegion,true) == 0)
					Win32.Win32Drawing.DeleteObject(hRegion);
			}
		}
		
    	protected override void WndProc(ref Message m) {
    		bool handled = false;
      
     		switch (m.Msg) {
        		// Setting ExitApp makes Form_Closing save and dispose instead of cancelling, so a
        		// close caused by the session ending is not blocked. handled stays false here, so
        		// base.WndProc still processes this message.
        		case Win32.Win32Const.WM_QUERYENDSESSION:	// Window is asked to close - Win9x
          			Tracing.TraceAdd(m_traceArea, "WM_QUERYENDSESSION");
          			
          			AppGlobal.Run.ExitApp = true;

          			m.Result = (IntPtr)1;
          			break;

        		case Win32.Win32Const.WM_ENDSESSION:	// Window is closing - NT and Win9x
          			Tracing.TraceAdd(m_traceArea, "WM_ENDSESSION");
          			
					// Marked handled: the result becomes zero and base.WndProc is not called for
					// this message.
					handled = true;
          			break;
      		}

      		if (handled) m.Result = IntPtr.Zero; 
      		else base.WndProc(ref m);
    	}
    	
   		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
   			Tracing.TraceAdd(m_traceArea, "Form_Closing");
   			
   			// Without ExitApp the close is cancelled and the window is only hidden, so the window
   			// and its subforms stay available for reuse.
   			if (AppGlobal.Run.ExitApp) {
     			// Flag cleanup
     			Tracing.TraceAdd(m_traceArea, "Form_Closing exit app");
     			AppSettings.Save();
     			
          		this.Dispose(true);
   			} else {
				// Save user settings and preferences
				Tracing.TraceAdd(m_traceArea, "save settings");
    			AppSettings.Save();
    			
    			// Hide Settings form
				Tracing.TraceAdd(m_traceArea, "hide Settings form");
					    			
    			// Records in the shared run state that the settings window is now hidden.
    			AppGlobal.Run.ProgMode = "hide";
				Hide();
				e.Cancel = true;
			}
		}
		
		private void Form_Move(object sender, System.EventArgs e) {
			// Positions while minimized or maximized are not stored, so the saved location is that
			// of the normal window.
			switch (this.WindowState) {
      			case FormWindowState.Minimized:
      			case FormWindowState.Maximized:
          			break;
        		default:
          			AppSettings.SettingsFormLeft = this.Left;
          			AppSettings.SettingsFormTop = this.Top;
          			break;
      		} 
		}

		private void Form_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			// Alt+Space is marked handled and Escape is sent twice through SendKeys, which
			// dismisses the window menu that this key combination opens.
			if (e.KeyCode == Keys.Space && e.Alt == true) {
				e.Handled = true;
				SendKeys.Send("{ESC}");
				SendKeys.Send("{ESC}");
			}
		}

		private void SelectSubform(string subform) {
			AppSettings.SelectedSubform = subform;
		
			// Clearing first means at most one subform is in the panel, and a name not in the
			// switch leaves it empty. The name is stored before the switch, so an unmatched name
			// is still saved, and SetUpForm later maps it to the program subform.
			pnlSettings.Controls.Clear();
			pnlSettings.SuspendLayout();
			switch (subform) {
			  	case "blacklist":
			    	pnlSettings.Controls.Add(m_blackListForm);
			    	break;
		  		case "whitelist":
					pnlSettings.Controls.Add(m_whiteListForm);
			    	break;
			  	case "trayicons":
			    	pnlSettings.Controls.Add(m_trayIconsForm);
			    	break;
			  	case "dataclean":
			    	pnlSettings.Controls.Add(m_dataCleanForm);
			    	break;
			  	case "desktop":
					pnlSettings.Controls.Add(m_desktopForm);
			  		break;
			  	case "program":
			    	pnlSettings.Controls.Add(m_programForm);
			    	break;
			}
			pnlSettings.ResumeLayout(false);
			
			// Fixes button flickering when navigating forward in 9x/ME
			pnlSettings.Refresh();
			pnlSettings.Focus();
		}
		
		/// <summary>
		/// CheckedChanged fires both when a button becomes checked and when it is cleared. These
		/// handlers do not test Checked, so every state change calls SelectSubform.
		/// </summary>
		private void rdoBlackList_CheckedChanged(object sender, System.EventArgs e) {
			SelectSubform("blacklist");
		}
		
		private void rdoWhiteList_CheckedChanged(object sender, System.EventArgs e) {
			SelectSubform("whitelist");			
		}

		private void rdoTrayIcons_CheckedChanged(object sender, System.EventArgs e) {
			SelectSubform("trayicons");
		}

		private void rdoDataClean_CheckedChanged(object sender, System.EventArgs e) {
			SelectSubform("dataclean");
		}

		private void rdoDesktop_CheckedChanged(object sender, System.EventArgs e) {
			SelectSubform("desktop");
		}

		private void rdoProgram_CheckedChanged(object sender, System.EventArgs e) {
			SelectSubform("program");
		}

		private void btnRegister_Click(object sender, System.EventArgs e) {
			// Global shortcuts stay off while the modal dialog is open and are turned back on
			// after it closes and is disposed.
			Shortcuts.Enabled(false);
						
			RegisterForm frmRegister = new RegisterForm();
			frmRegister.ShowDialog();
			string msg = "";
			
			// Only "failed" and "success" show a message; any other RegisterState leaves
			// everything unchanged.
			switch (frmRegister.RegisterState) {
				case "failed":
					msg = AppLanguage.Translate("registration", "invalidCode");
					MessageBox.Show(msg , "La Boss Key");
					break;
				case "success":
					msg = AppLanguage.Translate("registration", "registrationSuccessful");
					MessageBox.Show(msg , "La Boss Key");
					
					// Registration data is reloaded and checked before RegistrationType is read,
					// so the button hides only when the new code yields REG.
					Registration.LoadRegistration();
					Registration.CheckRegistration();
					if (Registration.RegistrationType == "REG") btnRegister.Visible = false;
					break;
			}
			frmRegister.Dispose();
			
			Shortcuts.Enabled(true);
		}

		private void btnInfo_Click(object sender, System.EventArgs e) {
			Shortcuts.Enabled(false);
			
			AboutForm frmAbout = new AboutForm();
			frmAbout.ShowDialog();
			frmAbout.Dispose();
			
			Shortcuts.Enabled(true);
		}

		private void btnHelp_Click(object sender, System.EventArgs e) {
			try {
				// Any exception from starting the default handler for the help page is caught and
				// reported with a translated message instead of being thrown.
				Process.Start("http://www.helpdocs.example/bosskey/manual.htm");
			} catch {
				string msg = AppLanguage.Translate("onlineHelp", "couldNotOpen");
				MessageBox.Show(msg, "La Boss Key");
			}
		}
	}
}
