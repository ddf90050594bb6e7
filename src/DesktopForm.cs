/*
 * Shows the desktop options panel. It loads stored values from AppSettings and translated captions
 * from AppLanguage into the controls, and writes each user change back into AppSettings. The
 * constructor runs InitializeComponent and then SetUpForm. Form_Load runs SetUpForm again, then
 * UpdateControlState, and only then moves m_runState from "firsttime" to "normal". Every checkbox,
 * combo box, trackbar and text box handler returns early while m_runState is "firsttime", so the
 * values SetUpForm assigns do not write back into settings. This control calls AppSettings.Save
 * only from the snapshot and reset buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using App.Modules.ChangeDisplay;

namespace App
{
	/// <summary>
	/// This form lets you set your user options
	/// </summary>
	public class DesktopForm : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// SetUpForm runs here while m_runState is still "firsttime". The change handlers are
		/// already wired by InitializeComponent, so they fire as values are assigned but return
		/// without touching AppSettings.
		/// </summary>
		public DesktopForm()
		{
		// These three styles together make the control paint through an off-screen buffer, which
		// reduces flicker. UpdateStyles applies them.
		SetStyle(ControlStyles.DoubleBuffer, true );
		SetStyle(ControlStyles.AllPaintingInWmPaint, true );
		SetStyle(ControlStyles.UserPaint, true );
		UpdateStyles();
		//
		// Required for designer support.
		//
		InitializeComponent();
		SetUpForm();

		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.GroupBox grpDisplay;
		private System.Windows.Forms.Button btnResetDesktop;
		private System.Windows.Forms.Label lblBits;
		private System.Windows.Forms.Label lblHz;
		private System.Windows.Forms.ComboBox cboVideoDepth;
		private System.Windows.Forms.Label lblDepth;
		private System.Windows.Forms.CheckBox chkIncludeDesktopLayout;
		private System.Windows.Forms.ComboBox cboVideoFreq;
		private System.Windows.Forms.Label lblFrequency;
		private System.Windows.Forms.ComboBox cboScreenSize;
		private System.Windows.Forms.Label lblSize;
		private System.Windows.Forms.Button btnSaveDesktop;
	     private System.Windows.Forms.GroupBox grpVolume;
		private System.Windows.Forms.CheckBox chkSetVolume;
		private System.Windows.Forms.GroupBox grpSpecial;
		private System.Windows.Forms.CheckBox chkHideClock;
		private System.Windows.Forms.CheckBox chkHideWallpaper;
		private System.Windows.Forms.CheckBox chkHideTaskbar;
		private System.Windows.Forms.CheckBox chkHideDesktopIcons;
		private System.Windows.Forms.Button btnMoveDown;
		private System.Windows.Forms.Button btnMoveUp;
		private System.Windows.Forms.ListBox lstRestoreOrder;
		private System.Windows.Forms.GroupBox grpRestoreOrder;
		private System.Windows.Forms.TextBox txtProgramPath;
		private System.Windows.Forms.Button btnFindFile;
		private System.Windows.Forms.Label lblStartProgram;
		// Required designer variable.
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds "firsttime" until Form_Load finishes its first pass, then "normal". The handlers
		/// compare against these exact strings.
		/// </summary>
		private string m_runState = "firsttime";
		private System.Windows.Forms.TrackBar tbarVolume;
		private System.Windows.Forms.Label lblSnapshot;
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.grpDisplay = new System.Windows.Forms.GroupBox();
			this.lblSnapshot = new System.Windows.Forms.Label();
			this.btnResetDesktop = new System.Windows.Forms.Button();
			this.lblBits = new System.Windows.Forms.Label();
			this.lblHz = new System.Windows.Forms.Label();
			this.cboVideoDepth = new System.Windows.Forms.ComboBox();
			this.lblDepth = new System.Windows.Forms.Label();
			this.chkIncludeDesktopLayout = new System.Windows.Forms.CheckBox();
			this.cboVideoFreq = new System.Windows.Forms.ComboBox();
			this.lblFrequency = new System.Windows.Forms.Label();
			this.cboScreenSize = new System.Windows.Forms.ComboBox();
			this.lblSize = new System.Windows.Forms.Label();
			this.btnSaveDesktop = new System.Windows.Forms.Button();
			this.grpVolume = new System.Windows.Forms.GroupBox();
			this.chkSetVolume = new System.Windows.Forms.CheckBox();
			this.tbarVolume = new System.Windows.Forms.TrackBar();
			this.grpSpecial = new System.Windows.Forms.GroupBox();
			this.chkHideWallpaper = new System.Windows.Forms.CheckBox();
			this.chkHideTaskbar = new System.Windows.Forms.CheckBox();
			this.chkHideDesktopIcons = new System.Windows.Forms.CheckBox();
			this.chkHideClock = new System.Windows.Forms.CheckBox();
			this.grpRestoreOrder = new System.Windows.Forms.GroupBox();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.lstRestoreOrder = new System.Windows.Forms.ListBox();
			this.txtProgramPath = new System.Windows.Forms.TextBox();
			this.btnFindFile = new System.Windows.Forms.Button();
			this.lblStartProgram = new System.Windows.Forms.Label();
			this.grpDisplay.SuspendLayout();
			this.grpVolume.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbarVolume)).BeginInit();
			this.grpSpecial.SuspendLayout();
			this.grpRestoreOrder.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(94)), ((System.Byte)(94)), ((System.Byte)(94)));
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.ForeColor = System.Drawing.Color.White;
			this.lblTitle.Location = new System.Drawing.Point(8, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(392, 23);
			this.lblTitle.TabIndex = 62;
			this.lblTitle.Text = "Desktop";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpDisplay
			// 
			this.grpDisplay.Controls.Add(this.lblSnapshot);
			this.grpDisplay.Controls.Add(this.btnResetDesktop);
			this.grpDisplay.Controls.Add(this.lblBits);
			this.grpDisplay.Controls.Add(this.lblHz);
			this.grpDisplay.Controls.Add(this.cboVideoDepth);
			this.grpDisplay.Controls.Add(this.lblDepth);
			this.grpDisplay.Controls.Add(this.chkIncludeDesktopLayout);
			this.grpDisplay.Controls.Add(this.cboVideoFreq);
			this.grpDisplay.Controls.Add(this.lblFrequency);
			this.grpDisplay.Controls.Add(this.cboScreenSize);
			this.grpDisplay.Controls.Add(this.lblSize);
			this.grpDisplay.Controls.Add(this.btnSaveDesktop);
			this.grpDisplay.Location = new System.Drawing.Point(210, 32);
			this.grpDisplay.Name = "grpDisplay";
			this.grpDisplay.Size = new System.Drawing.Size(190, 173);
			this.grpDisplay.TabIndex = 229;
			this.grpDisplay.TabStop = false;
			this.grpDisplay.Text = "Change Display";
			// 
			// lblSnapshot
			// 
			this.lblSnapshot.BackColor = System.Drawing.SystemColors.Control;
			this.lblSnapshot.Location = new System.Drawing.Point(16, 140);
			this.lblSnapshot.Name = "lblSnapshot";
			this.lblSnapshot.Size = new System.Drawing.Size(96, 20);
			this.lblSnapshot.TabIndex = 232;
			this.lblSnapshot.Text = "Snapshot";
			// 
			// btnResetDesktop
			// 
			this.btnResetDesktop.Location = new System.Drawing.Point(144, 136);
			this.btnResetDesktop.Name = "btnResetDesktop";
			this.btnResetDesktop.Size = new System.Drawing.Size(32, 24);
			this.btnResetDesktop.TabIndex = 5;
			this.btnResetDesktop.Click += new System.EventHandler(this.btnResetDesktop_Click);
			// 
			// lblBits
			// 
			this.lblBits.BackColor = System.Drawing.SystemColors.Control;
			this.lblBits.Location = new System.Drawing.Point(152, 76);
			this.lblBits.Name = "lblBits";
			this.lblBits.Size = new System.Drawing.Size(32, 24);
			this.lblBits.TabIndex = 230;
			this.lblBits.Text = "bits";
			// 
			// lblHz
			// 
			this.lblHz.BackColor = System.Drawing.SystemColors.Control;
			this.lblHz.Location = new System.Drawing.Point(152, 52);
			this.lblHz.Name = "lblHz";
			this.lblHz.Size = new System.Drawing.Size(32, 24);
			this.lblHz.TabIndex = 229;
			this.lblHz.Text = "Hz";
			// 
			// cboVideoDepth
			// 
			this.cboVideoDepth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboVideoDepth.Location = new System.Drawing.Point(88, 72);
			this.cboVideoDepth.Name = "cboVideoDepth";
			this.cboVideoDepth.Size = new System.Drawing.Size(56, 21);
			this.cboVideoDepth.TabIndex = 2;
			this.cboVideoDepth.SelectedIndexChanged += new System.EventHandler(this.cboVideoDepth_SelectedIndexChanged);
			// 
			// lblDepth
			// 
			this.lblDepth.BackColor = System.Drawing.SystemColors.Control;
			this.lblDepth.Location = new System.Drawing.Point(16, 76);
			this.lblDepth.Name = "lblDepth";
			this.lblDepth.Size = new System.Drawing.Size(72, 24);
			this.lblDepth.TabIndex = 226;
			this.lblDepth.Text = "Depth";
			// 
			// chkIncludeDesktopLayout
			// 
			this.chkIncludeDesktopLayout.BackColor = System.Drawing.SystemColors.Control;
			this.chkIncludeDesktopLayout.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkIncludeDesktopLayout.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkIncludeDesktopLayout.Location = new System.Drawing.Point(16, 104);
			this.chkIncludeDesktopLayout.Name = "chkIncludeDesktopLayout";
			this.chkIncludeDesktopLayout.Size = new System.Drawing.Size(168, 32);
			this.chkIncludeDesktopLayout.TabIndex = 3;
			this.chkIncludeDesktopLayout.Text = "Include desktop layout";
			this.chkIncludeDesktopLayout.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkIncludeDesktopLayout.CheckedChanged += new System.EventHandler(this.chkIncludeDesktopLayout_CheckedChanged);
			// 
			// cboVideoFreq
			// 
			this.cboVideoFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboVideoFreq.Location = new System.Drawing.Point(88, 48);
			this.cboVideoFreq.Name = "cboVideoFreq";
			this.cboVideoFreq.Size = new System.Drawing.Size(56, 21);
			this.cboVideoFreq.TabIndex = 1;
			this.cboVideoFreq.SelectedIndexChanged += new System.EventHandler(this.cboVideoFreq_SelectedIndexChanged);
			// 
			// lblFrequency
			// 
			this.lblFrequency.BackColor = System.Drawing.SystemColors.Control;
			this.lblFrequency.Location = new System.Drawing.Point(16, 52);
			this.lblFrequency.Name = "lblFrequency";
			this.lblFrequency.Size = new System.Drawing.Size(72, 24);
			this.lblFrequency.TabIndex = 223;
			this.lblFrequency.Text = "Frequency";
			// 
			// cboScreenSize
			// 
			this.cboScreenSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboScreenSize.Location = new System.Drawing.Point(88, 24);
			this.cboScreenSize.Name = "cboScreenSize";
			this.cboScreenSize.Size = new System.Drawing.Size(88, 21);
			this.cboScreenSize.TabIndex = 0;
			this.cboScreenSize.SelectedIndexChanged += new System.EventHandler(this.cboScreenSize_SelectedIndexChanged);
			// 
			// lblSize
			// 
			this.lblSize.BackColor = System.Drawing.SystemColors.Control;
			this.lblSize.Location = new System.Drawing.Point(16, 28);
			this.lblSize.Name = "lblSize";
			this.lblSize.Size = new System.Drawing.Size(72, 24);
			this.lblSize.TabIndex = 221;
			this.lblSize.Text = "Size";
			// 
			// btnSaveDesktop
			// 
			this.btnSaveDesktop.Location = new System.Drawing.Point(112, 136);
			this.btnSaveDesktop.Name = "btnSaveDesktop";
			this.btnSaveDesktop.Size = new System.Drawing.Size(32, 24);
			this.btnSaveDesktop.TabIndex = 4;
			this.btnSaveDesktop.Click += new System.EventHandler(this.btnSaveDesktop_Click);
			// 
			// grpVolume
			// 
			this.grpVolume.Controls.Add(this.chkSetVolume);
			this.grpVolume.Controls.Add(this.tbarVolume);
			this.grpVolume.Location = new System.Drawing.Point(210, 213);
			this.grpVolume.Name = "grpVolume";
			this.grpVolume.Size = new System.Drawing.Size(190, 99);
			this.grpVolume.TabIndex = 230;
			this.grpVolume.TabStop = false;
			// 
			// chkSetVolume
			// 
			this.chkSetVolume.BackColor = System.Drawing.SystemColors.Control;
			this.chkSetVolume.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSetVolume.Location = new System.Drawing.Point(16, 16);
			this.chkSetVolume.Name = "chkSetVolume";
			this.chkSetVolume.Size = new System.Drawing.Size(160, 24);
			this.chkSetVolume.TabIndex = 0;
			this.chkSetVolume.Text = "Change volume";
			this.chkSetVolume.CheckedChanged += new System.EventHandler(this.chkSetVolume_CheckedChanged);
			// 
			// tbarVolume
			// 
			this.tbarVolume.BackColor = System.Drawing.Color.LightSteelBlue;
			this.tbarVolume.Location = new System.Drawing.Point(16, 40);
			this.tbarVolume.Maximum = 20;
			this.tbarVolume.Name = "tbarVolume";
			this.tbarVolume.Size = new System.Drawing.Size(160, 42);
			this.tbarVolume.TabIndex = 1;
			this.tbarVolume.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.tbarVolume.Scroll += new System.EventHandler(this.tbarVolume_Scroll);
			// 
			// grpSpecial
			// 
			this.grpSpecial.Controls.Add(this.chkHideWallpaper);
			this.grpSpecial.Controls.Add(this.chkHideTaskbar);
			this.grpSpecial.Controls.Add(this.chkHideDesktopIcons);
			this.grpSpecial.Controls.Add(this.chkHideClock);
			this.grpSpecial.Location = new System.Drawing.Point(8, 152);
			this.grpSpecial.Name = "grpSpecial";
			this.grpSpecial.Size = new System.Drawing.Size(190, 160);
			this.grpSpecial.TabIndex = 231;
			this.grpSpecial.TabStop = false;
			// 
			// chkHideWallpaper
			// 
			this.chkHideWallpaper.BackColor = System.Drawing.SystemColors.Control;
			this.chkHideWallpaper.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideWallpaper.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHideWallpaper.Location = new System.Drawing.Point(16, 24);
			this.chkHideWallpaper.Name = "chkHideWallpaper";
			this.chkHideWallpaper.Size = new System.Drawing.Size(160, 32);
			this.chkHideWallpaper.TabIndex = 0;
			this.chkHideWallpaper.Text = "Hide wallpaper";
			this.chkHideWallpaper.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideWallpaper.CheckedChanged += new System.EventHandler(this.chkHideWallpaper_CheckedChanged);
			// 
			// chkHideTaskbar
			// 
			this.chkHideTaskbar.BackColor = System.Drawing.SystemColors.Control;
			this.chkHideTaskbar.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideTaskbar.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHideTaskbar.Location = new System.Drawing.Point(16, 88);
			this.chkHideTaskbar.Name = "chkHideTaskbar";
			this.chkHideTaskbar.Size = new System.Drawing.Size(160, 32);
			this.chkHideTaskbar.TabIndex = 2;
			this.chkHideTaskbar.Text = "Hide taskbar";
			this.chkHideTaskbar.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideTaskbar.CheckedChanged += new System.EventHandler(this.chkHideTaskbar_CheckedChanged);
			// 
			// chkHideDesktopIcons
			// 
			this.chkHideDesktopIcons.BackColor = System.Drawing.SystemColors.Control;
			this.chkHideDesktopIcons.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideDesktopIcons.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHideDesktopIcons.Location = new System.Drawing.Point(16, 56);
			this.chkHideDesktopIcons.Name = "chkHideDesktopIcons";
			this.chkHideDesktopIcons.Size = new System.Drawing.Size(160, 32);
			this.chkHideDesktopIcons.TabIndex = 1;
			this.chkHideDesktopIcons.Text = "Hide destop icons";
			this.chkHideDesktopIcons.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideDesktopIcons.CheckedChanged += new System.EventHandler(this.chkHideDesktopIcons_CheckedChanged);
			// 
			// chkHideClock
			// 
			this.chkHideClock.BackColor = System.Drawing.SystemColors.Control;
			this.chkHideClock.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideClock.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHideClock.Location = new System.Drawing.Point(32, 120);
			this.chkHideClock.Name = "chkHideClock";
			this.chkHideClock.Size = new System.Drawing.Size(144, 32);
			this.chkHideClock.TabIndex = 3;
			this.chkHideClock.Text = "Hide Clock";
			this.chkHideClock.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideClock.CheckedChanged += new System.EventHandler(this.chkHideClock_CheckedChanged);
			// 
			// grpRestoreOrder
			// 
			this.grpRestoreOrder.Controls.Add(this.btnMoveDown);
			this.grpRestoreOrder.Controls.Add(this.btnMoveUp);
			this.grpRestoreOrder.Controls.Add(this.lstRestoreOrder);
			this.grpRestoreOrder.Location = new System.Drawing.Point(8, 32);
			this.grpRestoreOrder.Name = "grpRestoreOrder";
			this.grpRestoreOrder.Size = new System.Drawing.Size(190, 112);
			this.grpRestoreOrder.TabIndex = 232;
			this.grpRestoreOrder.TabStop = false;
			this.grpRestoreOrder.Text = "Window Sort Order";
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Location = new System.Drawing.Point(136, 48);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(32, 23);
			this.btnMoveDown.TabIndex = 2;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Location = new System.Drawing.Point(136, 24);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(32, 23);
			this.btnMoveUp.TabIndex = 1;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// lstRestoreOrder
			// 
			this.lstRestoreOrder.Location = new System.Drawing.Point(16, 24);
			this.lstRestoreOrder.Name = "lstRestoreOrder";
			this.lstRestoreOrder.Size = new System.Drawing.Size(112, 56);
			this.lstRestoreOrder.TabIndex = 0;
			this.lstRestoreOrder.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstRestoreOrder_KeyDown);
			// 
			// txtProgramPath
			// 
			this.txtProgramPath.Location = new System.Drawing.Point(104, 328);
			this.txtProgramPath.Name = "txtProgramPath";
			this.txtProgramPath.Size = new System.Drawing.Size(256, 20);
			this.txtProgramPath.TabIndex = 0;
			this.txtProgramPath.Text = "";
			this.txtProgramPath.TextChanged += new System.EventHandler(this.txtProgramPath_TextChanged);
			// 
			// btnFindFile
			// 
			this.btnFindFile.Location = new System.Drawing.Point(368, 328);
			this.btnFindFile.Name = "btnFindFile";
			this.btnFindFile.Size = new System.Drawing.Size(32, 24);
			this.btnFindFile.TabIndex = 1;
			this.btnFindFile.Click += new System.EventHandler(this.btnFindFile_Click);
			// 
			// lblStartProgram
			// 
			this.lblStartProgram.BackColor = System.Drawing.SystemColors.Control;
			this.lblStartProgram.Location = new System.Drawing.Point(8, 332);
			this.lblStartProgram.Name = "lblStartProgram";
			this.lblStartProgram.Size = new System.Drawing.Size(96, 32);
			this.lblStartProgram.TabIndex = 257;
			this.lblStartProgram.Text = "Run program";
			// 
			// DesktopForm
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.txtProgramPath);
			this.Controls.Add(this.btnFindFile);
			this.Controls.Add(this.lblStartProgram);
			this.Controls.Add(this.grpRestoreOrder);
			this.Controls.Add(this.grpSpecial);
			this.Controls.Add(this.grpVolume);
			this.Controls.Add(this.grpDisplay);
			this.Controls.Add(this.lblTitle);
			this.Name = "DesktopForm";
			this.Size = new System.Drawing.Size(688, 368);
			this.Load += new System.EventHandler(this.Form_Load);
			this.grpDisplay.ResumeLayout(false);
			this.grpVolume.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbarVolume)).EndInit();
			this.grpSpecial.ResumeLayout(false);
			this.grpRestoreOrder.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		//+-----------------------------------------------------------------------------------+
		//| SetUpForm                                                                         |
		//|                                                                                   |
		//| Initialize form and default states                                                |
		//+-----------------------------------------------------------------------------------+
		private void SetUpForm()
		{
		this.SuspendLayout();
		#region Language and Text State
		this.lblTitle.Text = AppLanguage.Translate("desktop","desktop");
		this.grpRestoreOrder.Text = AppLanguage.Translate("desktop","windowSortOrder");
		lstRestoreOrder.Sorted = false;
		char[] splitter = {','};
		// WinRestoreOrder holds comma-separated group IDs. The translated "windowGroups" text must
		// list at least three comma-separated names, in the order Black List, White List, Other
		// Windows. For example, "White List,Black List,Other Windows" shows strListItems[1],
		// strListItems[0], strListItems[2]. IDs that are not recognised are skipped.
		string[] strOrderItems = AppSettings.WinRestoreOrder.Split(splitter);
		string[] strListItems = AppLanguage.Translate("desktop","windowGroups").Split(splitter);
		// SetUpForm runs twice, once from the constructor and once from Form_Load. Without this
		// Clear, the groups would appear twice.
		lstRestoreOrder.Items.Clear();
		for( int i = 0; i <= (strOrderItems.GetUpperBound(0)); i++)
			{
				switch (strOrderItems[i])
					{
					case "Black List":
					ListItem lstI1 = new ListItem(strListItems[0],"Black List");
					lstRestoreOrder.Items.Add(lstI1);
					break;
					case "White List":
					ListItem lstI2 = new ListItem(strListItems[1],"White List");
					lstRestoreOrder.Items.Add(lstI2);
					break;
					case "Other Windows":
					ListItem lstI3 = new ListItem(strListItems[2],"Other Windows");
					lstRestoreOrder.Items.Add(lstI3);
					break;
					}
			}
		// Icon files are read from the images folder on every setup. If a file is missing, the
		// Bitmap constructor throws.
		btnMoveUp.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/arrowup_16_256.ico");
		btnMoveDown.Image =  new Bitmap(AppGlobal.Run.ImagesFolder + @"/arrowdown_16_256.ico");
		this.chkHideWallpaper.Text = AppLanguage.Translate("desktop","hideWallpaper");
		this.chkHideWallpaper.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.chkHideWallpaper.Checked = AppSettings.HideWallpaper;
		this.chkHideDesktopIcons.Text = AppLanguage.Translate("desktop","hideDesktopIcons");
		this.chkHideDesktopIcons.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.chkHideDesktopIcons.Checked = AppSettings.HideDesktopIcons;
		this.chkHideTaskbar.Text = AppLanguage.Translate("desktop","hideTaskbar");
		this.chkHideTaskbar.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.chkHideTaskbar.Checked = AppSettings.HideTaskbar;
		this.chkHideClock.Text = AppLanguage.Translate("desktop","hideClock");
		this.chkHideClock.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.chkHideClock.Checked = AppSettings.HideClock;
		this.grpDisplay.Text = AppLanguage.Translate("desktop","changeDisplay");
		this.lblSize.Text = AppLanguage.Translate("desktop","size");
		this.lblSize.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.lblFrequency.Text = AppLanguage.Translate("desktop","frequency");
		this.lblFrequency.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.lblHz.Text = AppLanguage.Translate("desktop","hz");
		this.lblHz.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.lblDepth.Text = AppLanguage.Translate("desktop","depth");
		this.lblDepth.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.lblBits.Text = AppLanguage.Translate("desktop","bits");
		this.lblBits.BackColor = Color.FromKnownColor(KnownColor.Control);
		VideoMode.GetVideoModes();
		string[] sizes = new string[512];
		int sizesEnd = 0;
		VideoMode.GetScreenSizes(ref sizes, ref sizesEnd);
		cboScreenSize.Items.Clear();
		// VideoMode fills the arrays from index 1, so the loop runs from 1 to the returned count
		// inclusive. For example, a count of 3 reads sizes[1] to sizes[3].
		for( int i = 1; i <= sizesEnd; i++)
			{
			cboScreenSize.Items.Add(sizes[i]);
			}
		// Selects the saved size by its text. The frequency and depth lists below are queried for
		// the saved size, not for the item the combo ends up showing.
		cboScreenSize.Text = AppSettings.ScreenSize;
		int[] freqs = new int[100];
		int freqsEnd = 0;
		// The frequency and depth lists are filled only during setup. Picking another size or
		// frequency later stores the choice but does not refill the other lists.
		VideoMode.GetVideoFreqs(AppSettings.ScreenSize,ref freqs, ref freqsEnd);
		cboVideoFreq.Items.Clear();
		for( int i = 1; i <= freqsEnd; i++)
			{
			cboVideoFreq.Items.Add(freqs[i]);
			}
		// The items are ints, so the saved frequency is matched through its string form.
		cboVideoFreq.Text = AppSettings.VideoFreq.ToString();
		int[] depths = new int[100];
		int depthsEnd = 0;
		VideoMode.GetVideoDepths(AppSettings.ScreenSize, AppSettings.VideoFreq, ref depths, ref depthsEnd);
		cboVideoDepth.Items.Clear();
		for( int i = 1; i <= depthsEnd; i++)
			{
			cboVideoDepth.Items.Add(depths[i]);
			}
		cboVideoDepth.Text = AppSettings.VideoDepth.ToString();
		this.chkIncludeDesktopLayout.Text = AppLanguage.Translate("desktop","includeDesktopLayout");
		this.chkIncludeDesktopLayout.Checked = AppSettings.IncludeDesktopLayout;
		this.chkIncludeDesktopLayout.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.lblSnapshot.Text = AppLanguage.Translate("desktop","snapshot");
		this.btnSaveDesktop.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/camera_16_256.ico");
		this.btnResetDesktop.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/undo_16_256.ico");
		this.chkSetVolume.Text = AppLanguage.Translate("desktop","changeVolume");
		this.chkSetVolume.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.chkSetVolume.Checked = AppSettings.SetSoundVolume;
		// tbarVolume has a Minimum of 0 and a Maximum of 20. A stored level outside 0 to 20 makes
		// this assignment throw.
		this.tbarVolume.Value = AppSettings.VolumeLevel;
		this.lblStartProgram.Text = AppLanguage.Translate("program","runProgram");
		this.lblStartProgram.BackColor = Color.FromKnownColor(KnownColor.Control);
		this.btnFindFile.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/openfolder_16_256.ico");
		this.txtProgramPath.Text = AppSettings.ProgramPath;
		this.txtProgramPath.BackColor = Color.FromKnownColor(KnownColor.ControlLightLight);
		#endregion
		}
		/// <summary>
		/// Runs once. It repeats the setup, then applies the enabled states. Only afterwards does
		/// it switch m_runState, so handlers fired during both steps are still ignored.
		/// </summary>
		private void Form_Load(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime")
			{
			SetUpForm();
			UpdateControlState();
			m_runState = "normal";
			}
		}
		/// <summary>
		/// Derives which controls are enabled. The taskbar and layout rules read AppSettings, while
		/// the volume rule reads the checkbox. For example, with HideTaskbar true the clock box is
		/// disabled. With IncludeDesktopLayout false both snapshot buttons are disabled.
		/// </summary>
		private void UpdateControlState()
		{
		if (AppSettings.HideTaskbar)
			{
			this.chkHideClock.Enabled = false;
			}
		else
			{
			this.chkHideClock.Enabled = true;
			}
		if (AppSettings.IncludeDesktopLayout)
			{
			this.btnResetDesktop.Enabled = true;
			this.btnSaveDesktop.Enabled = true;
				}
		else
			{
			this.btnResetDesktop.Enabled = false;
			this.btnSaveDesktop.Enabled = false;
				}
		// This step also writes SetSoundVolume from the checkbox. During Form_Load it copies back
		// the value the checkbox was just loaded from.
		if (chkSetVolume.Checked == true)
			{
			this.tbarVolume.Enabled = true;
			AppSettings.SetSoundVolume = true;
			}
		else
			{
			this.tbarVolume.Enabled = false;
			AppSettings.SetSoundVolume = false;
			}
		// This block runs last: with audio the trackbar follows the checkbox, and without audio
		// both are disabled.
		if (AppGlobal.Run.AudioExists == true)
			{
			this.chkSetVolume.Enabled = true;
			this.tbarVolume.Enabled = chkSetVolume.Checked;
			}
		else
			{
			this.chkSetVolume.Enabled = false;
			this.tbarVolume.Enabled = false;
			}
		}
		private void lstRestoreOrder_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		// Marking the key as handled stops the list box from acting on it. Left moves the selected
		// group up, and right moves it down.
		switch(e.KeyValue)
			{
			case 37: //left
			e.Handled = true;
			SwapListBoxItems("up");
			break;
			case 39: //right
			e.Handled = true;
			SwapListBoxItems("down");
			break;
			}
		}
		private void btnMoveUp_Click(object sender, System.EventArgs e)
		{
		SwapListBoxItems("up");
		}
		private void btnMoveDown_Click(object sender, System.EventArgs e)
		{
		SwapListBoxItems("down");
		}
		private void chkHideWallpaper_CheckedChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		AppSettings.HideWallpaper = chkHideWallpaper.Checked;
		}
		private void chkHideDesktopIcons_CheckedChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		AppSettings.HideDesktopIcons = chkHideDesktopIcons.Checked;
		}
		private void chkHideTaskbar_CheckedChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		AppSettings.HideTaskbar = chkHideTaskbar.Checked;
		UpdateControlState();
		}
		private void chkHideClock_CheckedChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		AppSettings.HideClock = chkHideClock.Checked;
		}
		/// <summary>
		/// Moves the selected group one place up or down, then rebuilds WinRestoreOrder from the
		/// new order. A direction other than "up" or "down" leaves intNew at 0. For example, with
		/// item 2 selected, that swaps item 2 with item 0.
		/// </summary>
		void SwapListBoxItems(string direction)
		{
		// With no selection or fewer than two items, only focus is returned to the list.
		if( lstRestoreOrder.SelectedIndices.Count == 0 )
			{
			lstRestoreOrder.Focus();
			}
		else if( lstRestoreOrder.Items.Count < 2)
			{
			lstRestoreOrder.Focus();
			}
		else
			{
			// Only the first selected index is used.
			int intSel =  lstRestoreOrder.SelectedIndices[0];
			ListItem lstItemOwner = (ListItem)lstRestoreOrder.Items[intSel];
			#region calculate new index
			int intNew = 0;
			switch(direction)
				{
				case "up":
					// Already at the top or bottom: nothing moves and no setting is written.
					if(intSel==0)
						{
						lstRestoreOrder.Focus();
						return;
						}
					else
						{
						intNew = intSel-1;
						}
					break;
				case "down":
					if(intSel==(lstRestoreOrder.Items.Count-1))
						{
						lstRestoreOrder.Focus();
						return;
						}
					else
						{
						intNew = intSel + 1;
						}

					break;
				}
			#endregion
			// The target item is read before either slot is overwritten. For example, [A,B,C] with
			// B selected and "up" gives intNew 0, then [B,A,C], and the selection follows B to
			// index 0.
			ListItem lstItemSwap =  (ListItem)lstRestoreOrder.Items[intNew];
			lstRestoreOrder.Items[intSel] = lstItemSwap;
			lstRestoreOrder.Items[intNew] = lstItemOwner;
			lstRestoreOrder.SelectedIndex = intNew;
			lstRestoreOrder.Refresh();
			lstRestoreOrder.Focus();
			#region reset parts into string
			// Joins the IDs, not the translated names, with commas, for example "White List,Black
			// List,Other Windows". This is the same format SetUpForm splits.
			string strOrder = "";
			ListItem lstItem = null;
			for( int i = 0; i < lstRestoreOrder.Items.Count; i++ )
				{
				lstItem = (ListItem)lstRestoreOrder.Items[i];
				if( i == 0 ){ strOrder += lstItem.ID; }
				else
					{
					strOrder = strOrder +","+ lstItem.ID;
					}
				}
			AppSettings.WinRestoreOrder = strOrder;
			#endregion
			}
		}
		private void cboScreenSize_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		// Stores the displayed size text as is.
		AppSettings.ScreenSize = cboScreenSize.Text;
		}
		private void cboVideoDepth_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		// The items are ints, so the text always converts.
		AppSettings.VideoDepth = Convert.ToInt32(cboVideoDepth.Text);
		}
		private void cboVideoFreq_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		AppSettings.VideoFreq = Convert.ToInt32(cboVideoFreq.Text);
		}
		private void chkIncludeDesktopLayout_CheckedChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		AppSettings.IncludeDesktopLayout = chkIncludeDesktopLayout.Checked;
		UpdateControlState();
		}
		private void btnSaveDesktop_Click(object sender, System.EventArgs e)
		{
		// While DisplayMode is "off", only a message is shown and nothing is captured or saved.
		if( AppGlobal.Run.DisplayMode == "off")
			{
			MessageBox.Show(AppLanguage.Translate("changeDisplay","captureOnlyWorks"),AppLanguage.Translate("changeDisplay","display"));
			}
		else
			{
			// Icon positions are refreshed first, then read. Both arrays are used from row 1 up to
			// CurrentIconsEnd inclusive, and row 0 is left unused. For example, an end of 3 copies
			// rows 1, 2 and 3, each with three columns.
			DesktopIcons.GetIconPositions();
			bool autoArrange = DesktopIcons.IsAutoArrange();
			for (int i = 1; i < DesktopIcons.CurrentIconsEnd+1; i++)
				{
				AppSettings.UserDesktopIcons[i,0] = DesktopIcons.CurrentIcons[i,0];
				AppSettings.UserDesktopIcons[i,1] = DesktopIcons.CurrentIcons[i,1];
				AppSettings.UserDesktopIcons[i,2] = DesktopIcons.CurrentIcons[i,2];
				}
			// The end count is copied as well. Rows above it in UserDesktopIcons are not cleared.
			AppSettings.UserDesktopIconsEnd = DesktopIcons.CurrentIconsEnd;
			AppSettings.UserAutoArrange = autoArrange;
			System.Diagnostics.Debug.WriteLine("CAPTURE");
			System.Diagnostics.Debug.WriteLine("autoArrange: " + autoArrange);
			System.Diagnostics.Debug.WriteLine("AppSettings.UserDesktopIconsEnd: " + AppSettings.UserDesktopIconsEnd);
			System.Diagnostics.Debug.WriteLine("AppSettings.UserDesktopIcons [ARRAY DUMP]");
			for (int i = 1; i <AppSettings.UserDesktopIconsEnd+1; i++)
				{
				System.Diagnostics.Debug.WriteLine(i + ": " + AppSettings.UserDesktopIcons[i,1] + ", " + AppSettings.UserDesktopIcons[i,2] + " - " + AppSettings.UserDesktopIcons[i,0]);
				}
			AppSettings.Save();
			MessageBox.Show(AppLanguage.Translate("changeDisplay","desktopLayoutSaved"),AppLanguage.Translate("changeDisplay","display"));
			}
		}
		private void btnResetDesktop_Click(object sender, System.EventArgs e)
		{
		// Reset only sets the count to 0 and saves. The stored icon rows stay in the array.
		AppSettings.UserDesktopIconsEnd = 0;
		System.Diagnostics.Debug.WriteLine("AppSettings.UserDesktopIconsEnd: " + AppSettings.UserDesktopIconsEnd);
		AppSettings.Save();
		MessageBox.Show(AppLanguage.Translate("changeDisplay","desktopLayoutReset"),AppLanguage.Translate("changeDisplay","display"));
		}
		private void chkSetVolume_CheckedChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		AppSettings.SetSoundVolume = chkSetVolume.Checked;
		UpdateControlState();
		}
		private void tbarVolume_Scroll(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		AppSettings.VolumeLevel = tbarVolume.Value;
		}
		private void btnFindFile_Click(object sender, System.EventArgs e)
		{
		// On OK the chosen path is stored and then shown. Setting the text fires
		// txtProgramPath_TextChanged, which writes the same value again. Cancel leaves both the
		// setting and the text unchanged.
		OpenFileDialog theDialog = new OpenFileDialog();
		theDialog.InitialDirectory = @"C:\" ;
		theDialog.Filter = "All Files|*.*";
		theDialog.Multiselect = false;
		theDialog.CheckFileExists = true;
		theDialog.CheckPathExists = true;
		theDialog.Title = "Select File";
		if (theDialog.ShowDialog() == DialogResult.OK)
			{
			AppSettings.ProgramPath = theDialog.FileName;
			txtProgramPath.Text = AppSettings.ProgramPath;
			}
		theDialog.Dispose();
		}
		private void txtProgramPath_TextChanged(object sender, System.EventArgs e)
		{
		if (m_runState == "firsttime") {return;}
		// Every edit, including a partial path typed character by character, is written straight
		// into ProgramPath without any check.
		AppSettings.ProgramPath = txtProgramPath.Text;
		}
	}
}
