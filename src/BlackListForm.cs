/*
 * A settings panel for the black list. It builds its controls, takes label text from AppLanguage
 * and checkbox states from AppSettings, and hosts a WindowListForm set to "black" mode. Each
 * checkbox writes its state straight back to AppSettings. Toggling on/off or hide-all also
 * refreshes which controls are enabled, both here and in the hosted list. The on/off setting
 * controls whether the other three checkboxes are enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App {
	public class BlackListForm: UserControl {
		private Label lblTitle;
		private Panel pnlWinList;
		private GroupBox grpBlackList;
		private CheckBox chkBlackListEnabled;
		private CheckBox chkHideAll;
		private CheckBox chkCloseActiveWindow;
		private CheckBox chkHideNewWindows;
		/// <summary>
		/// Lets Form_Load run UpdateControlState on the first Load only; later Load events do
		/// nothing.
		/// </summary>
		private String m_runState = "firsttime";
		WindowListForm windowList = new WindowListForm();
		public BlackListForm() {
			// Double-buffered user painting reduces flicker when the panel redraws.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			UpdateStyles();
			InitializeComponent();
			// Must follow InitializeComponent, which creates the controls. Setting Checked here
			// can raise the CheckedChanged handlers wired there; they write the same value back to
			// AppSettings.
			SetUpForm();
		}
		
		protected override void Dispose(bool disposing) {
			if (disposing) {
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent() {
			this.lblTitle = new System.Windows.Forms.Label();
			this.pnlWinList = new System.Windows.Forms.Panel();
			this.grpBlackList = new System.Windows.Forms.GroupBox();
			this.chkCloseActiveWindow = new System.Windows.Forms.CheckBox();
			this.chkBlackListEnabled = new System.Windows.Forms.CheckBox();
			this.chkHideAll = new System.Windows.Forms.CheckBox();
			this.chkHideNewWindows = new System.Windows.Forms.CheckBox();
			this.grpBlackList.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.Color.FromArgb(((int) (((byte) (94)))), ((int) (((byte) (94)))), ((int) (((byte) (94)))));
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle) (System.Drawing.FontStyle.Bold)), System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			this.lblTitle.ForeColor = System.Drawing.Color.White;
			this.lblTitle.Location = new System.Drawing.Point(8, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(392, 23);
			this.lblTitle.TabIndex = 40;
			this.lblTitle.Text = "Black List";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlWinList
			// 
			this.pnlWinList.BackColor = System.Drawing.SystemColors.Control;
			this.pnlWinList.Location = new System.Drawing.Point(0, 32);
			this.pnlWinList.Name = "pnlWinList";
			this.pnlWinList.Size = new System.Drawing.Size(408, 232);
			this.pnlWinList.TabIndex = 78;
			// 
			// grpBlackList
			// 
			this.grpBlackList.Controls.Add(this.chkCloseActiveWindow);
			this.grpBlackList.Controls.Add(this.chkBlackListEnabled);
			this.grpBlackList.Controls.Add(this.chkHideAll);
			this.grpBlackList.Controls.Add(this.chkHideNewWindows);
			this.grpBlackList.Location = new System.Drawing.Point(8, 264);
			this.grpBlackList.Name = "grpBlackList";
			this.grpBlackList.Size = new System.Drawing.Size(392, 88);
			this.grpBlackList.TabIndex = 82;
			this.grpBlackList.TabStop = false;
			// 
			// chkCloseActiveWindow
			// 
			this.chkCloseActiveWindow.BackColor = System.Drawing.SystemColors.Control;
			this.chkCloseActiveWindow.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkCloseActiveWindow.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCloseActiveWindow.Location = new System.Drawing.Point(208, 48);
			this.chkCloseActiveWindow.Name = "chkCloseActiveWindow";
			this.chkCloseActiveWindow.Size = new System.Drawing.Size(168, 32);
			this.chkCloseActiveWindow.TabIndex = 3;
			this.chkCloseActiveWindow.Text = "Close active window";
			this.chkCloseActiveWindow.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkCloseActiveWindow.CheckedChanged += new System.EventHandler(this.chkCloseActiveWindow_CheckedChanged);
			// 
			// chkBlackListEnabled
			// 
			this.chkBlackListEnabled.BackColor = System.Drawing.SystemColors.Control;
			this.chkBlackListEnabled.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkBlackListEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBlackListEnabled.Location = new System.Drawing.Point(16, 16);
			this.chkBlackListEnabled.Name = "chkBlackListEnabled";
			this.chkBlackListEnabled.Size = new System.Drawing.Size(176, 24);
			this.chkBlackListEnabled.TabIndex = 0;
			this.chkBlackListEnabled.Text = "On/Off";
			this.chkBlackListEnabled.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkBlackListEnabled.CheckedChanged += new System.EventHandler(this.chkBlackListEnabled_CheckedChanged);
			// 
			// chkHideAll
			// 
			this.chkHideAll.BackColor = System.Drawing.SystemColors.Control;
			this.chkHideAll.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHideAll.Location = new System.Drawing.Point(16, 48);
			this.chkHideAll.Name = "chkHideAll";
			this.chkHideAll.Size = new System.Drawing.Size(176, 32);
			this.chkHideAll.TabIndex = 1;
			this.chkHideAll.Text = "Hide all active windows";
			this.chkHideAll.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideAll.CheckedChanged += new System.EventHandler(this.chkHideAll_CheckedChanged);
			// 
			// chkHideNewWindows
			// 
			this.chkHideNewWindows.BackColor = System.Drawing.SystemColors.Control;
			this.chkHideNewWindows.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideNewWindows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHideNewWindows.Location = new System.Drawing.Point(208, 16);
			this.chkHideNewWindows.Name = "chkHideNewWindows";
			this.chkHideNewWindows.Size = new System.Drawing.Size(168, 32);
			this.chkHideNewWindows.TabIndex = 2;
			this.chkHideNewWindows.Text = "Hide new windows";
			this.chkHideNewWindows.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideNewWindows.CheckedChanged += new System.EventHandler(this.chkHideNewWindows_CheckedChanged);
			// 
			// BlackListForm
			// 
			this.Controls.Add(this.grpBlackList);
			this.Controls.Add(this.pnlWinList);
			this.Controls.Add(this.lblTitle);
			this.Name = "BlackListForm";
			this.Size = new System.Drawing.Size(672, 360);
			this.Load += new System.EventHandler(this.Form_Load);
			this.grpBlackList.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		
		private void SetUpForm() {
			SuspendLayout();
			lblTitle.Text = AppLanguage.Translate("blacklist","blacklist");
			windowList.FormMode = "black";
			pnlWinList.BackColor = SystemColors.Control;
			pnlWinList.Controls.Add(windowList);
			chkBlackListEnabled.Text = AppLanguage.Translate("blacklist","onoff");
			chkBlackListEnabled.BackColor = SystemColors.Control;
			chkBlackListEnabled.Checked = AppSettings.BlackListEnabled;
			chkHideAll.Text = AppLanguage.Translate("blacklist","hideAllActiveWindows");
			chkHideAll.BackColor = SystemColors.Control;
			chkHideAll.Checked = AppSettings.HideAllActiveWins;
			chkHideNewWindows.Text = AppLanguage.Translate("blacklist","hideNewWindows");
			chkHideNewWindows.BackColor = SystemColors.Control;
			chkHideNewWindows.Checked = AppSettings.HideNewWindows;
			chkCloseActiveWindow.Text = AppLanguage.Translate("blacklist","closeActiveWindow");
			chkCloseActiveWindow.BackColor = SystemColors.Control;
			chkCloseActiveWindow.Checked = AppSettings.CloseActiveWin;
			ResumeLayout(false);
		}
		
		private void Form_Load(System.Object sender, System.EventArgs e) {
			if (m_runState == "firsttime") {
				UpdateControlState();
				m_runState = "normal";
			}
		}
		
		/// <summary>
		/// Reads AppSettings rather than the checkbox, so the result matches whatever the on/off
		/// handler last stored.
		/// </summary>
		private void UpdateControlState() {
			if (AppSettings.BlackListEnabled == true) {
				chkHideAll.Enabled = true;
				chkHideNewWindows.Enabled = true;
				chkCloseActiveWindow.Enabled = true;
			} else {
				chkHideAll.Enabled = false;
				chkHideNewWindows.Enabled = false;
				chkCloseActiveWindow.Enabled = false;
			}
		}
		
		private void chkBlackListEnabled_CheckedChanged(System.Object sender, System.EventArgs e) {
			AppSettings.BlackListEnabled = chkBlackListEnabled.Checked;
			UpdateControlState();
			windowList.UpdateControlState();
		}
		
		private void chkHideAll_CheckedChanged(System.Object sender, System.EventArgs e) {
			AppSettings.HideAllActiveWins = chkHideAll.Checked;
			UpdateControlState();
			windowList.UpdateControlState();
		}
		
		private void chkHideNewWindows_CheckedChanged(System.Object sender, System.EventArgs e) {
			// Only stores the setting, since this option enables or disables no other control.
			AppSettings.HideNewWindows = chkHideNewWindows.Checked;
		}
		
		private void chkCloseActiveWindow_CheckedChanged(System.Object sender, System.EventArgs e) {
			AppSettings.CloseActiveWin = chkCloseActiveWindow.Checked;
		}
		
		private void btnListItems_Click(System.Object sender, System.EventArgs e) {
			windowList.ListItems();
		}
	}
}
