/*
 * Shows a small dialog for editing one shortcut of three kinds: a key press, a mouse-click pattern
 * with a held key and a delay, or a screen zone with a delay and a size. The caller sets the
 * properties, shows the form and reads the properties back afterwards. Form_Load calls SetUpForm,
 * which builds the name tables in AppGlobal.Run, translates the labels, fills the combo boxes and
 * copies the stored values into the controls. Checking a type button shows only that type's group
 * box. While m_runState is "firsttime" the change handlers ignore the events that setup raises; OK
 * copies every control back into the fields, clamps the numbers and sets FormState to "submit".
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using CustomControls;

namespace App
{
	public class ShortcutForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Null until OK sets it to "submit"; Cancel and the window's close box leave it as the
		/// caller set it, so the caller can tell a confirmed dialog from a dismissed one.
		/// </summary>
		private string m_formState;
		/// <summary>
		/// Stays "firsttime" until SetUpForm has returned in Form_Load; the change handlers test it
		/// so the values SetUpForm writes into the controls are not copied back while the form is
		/// still being filled.
		/// </summary>
		private string m_runState = "firsttime";

		/// <summary>
		/// "hotkey", "hotclick" or "hotzone"; any other value leaves every type button unchecked
		/// and no group shown.
		/// </summary>
		private string m_shortcutType;
		private string m_hotKeyKey;
		private string m_hotKeyKeyVk;
		/// <summary>
		/// A key of AppGlobal.Run.ClickNames such as "Left - Right"; null or an unknown name opens
		/// with the first item, "None", selected.
		/// </summary>
		private string m_hotClickType;
		/// <summary>
		/// "None", "Ctrl", "Shift" or "Alt"; any other value, null included, opens with "None".
		/// </summary>
		private string m_hotClickKeyDown;
		/// <summary>
		/// Milliseconds in 100..5000; it must already be in that range when the form loads, because
		/// NumericUpDown throws when Value is set outside Minimum..Maximum.
		/// </summary>
		private int m_hotClickDelay;
		/// <summary>
		/// A key of AppGlobal.Run.ZoneNames such as "Top Left"; it also picks the red edges drawn
		/// in the preview.
		/// </summary>
		private string m_hotZonePosition;
		/// <summary>
		/// Milliseconds in 1..1000, with the same load-time range rule as m_hotClickDelay.
		/// </summary>
		private int m_hotZoneDelay;
		/// <summary>
		/// Pixels in 1..100, with the same load-time range rule.
		/// </summary>
		private int m_hotZoneSize;
		
		// Controls
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.GroupBox grpHotZone;
        private System.Windows.Forms.PictureBox picMouseIcon;
        private System.Windows.Forms.PictureBox picMouseBackground;
        private System.Windows.Forms.PictureBox picMouseFrame;
		private System.Windows.Forms.GroupBox grpHotKey;
		private System.Windows.Forms.GroupBox grpHotClick;
		private System.Windows.Forms.Label lblHotClickDelay;
        private System.Windows.Forms.NumericUpDown numHotClickDelay;
		private System.Windows.Forms.Label lblHotClickMsec;
        private System.Windows.Forms.ComboBox cboHotClickType;
		private System.Windows.Forms.Label lblHotZoneDelay;
        private System.Windows.Forms.NumericUpDown numHotZoneDelay;
		private System.Windows.Forms.Label lblHotZonePixels;
        private System.Windows.Forms.NumericUpDown numHotZoneSize;
		private System.Windows.Forms.Label lblHotZoneMsec;
        private System.Windows.Forms.ComboBox cboHotZonePosition;
        private HotKeyTextBox txtHotKey;
		private System.Windows.Forms.Label lblHotZone;
		private System.Windows.Forms.Label lblHotZoneSensitivity;
		private System.Windows.Forms.Label lblHotKey;
		private System.Windows.Forms.Label lblHotClick;
		private System.Windows.Forms.Label lblShotcutName;
		private System.Windows.Forms.Panel pnlShortcut;
		private System.Windows.Forms.RadioButton rdoHotKey;
		private System.Windows.Forms.RadioButton rdoHotClick;
		private System.Windows.Forms.RadioButton rdoHotZone;
		private System.Windows.Forms.Label lblHotClickKey;
		private System.Windows.Forms.ComboBox cboHotClickKeyDown;
		
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Reads no settings itself; the caller must set the properties before showing the form,
		/// since the controls are filled from the fields only in Form_Load.
		/// </summary>
		public ShortcutForm()
		{
			// Needed to make the control double-buffer and reduce flickering
			this.SetStyle(ControlStyles.DoubleBuffer, true); 
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.UpdateStyles();

			InitializeComponent();
		}

		#region Window Designer generated code
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Places all three groups at once, with grpHotKey and grpHotClick outside the final client
		/// area until ShowShortcutOptions moves the chosen group to (8, 40).
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.grpHotZone = new System.Windows.Forms.GroupBox();
			this.lblHotZone = new System.Windows.Forms.Label();
			this.lblHotZoneDelay = new System.Windows.Forms.Label();
            this.picMouseIcon = new System.Windows.Forms.PictureBox();
            this.picMouseBackground = new System.Windows.Forms.PictureBox();
            this.picMouseFrame = new System.Windows.Forms.PictureBox();
            this.numHotZoneDelay = new System.Windows.Forms.NumericUpDown();
			this.lblHotZonePixels = new System.Windows.Forms.Label();
            this.numHotZoneSize = new System.Windows.Forms.NumericUpDown();
			this.lblHotZoneMsec = new System.Windows.Forms.Label();
            this.cboHotZonePosition = new System.Windows.Forms.ComboBox();
			this.lblHotZoneSensitivity = new System.Windows.Forms.Label();
			this.grpHotKey = new System.Windows.Forms.GroupBox();
            this.txtHotKey = new HotKeyTextBox();
			this.lblHotKey = new System.Windows.Forms.Label();
			this.grpHotClick = new System.Windows.Forms.GroupBox();
			this.cboHotClickKeyDown = new System.Windows.Forms.ComboBox();
			this.lblHotClickKey = new System.Windows.Forms.Label();
			this.lblHotClickDelay = new System.Windows.Forms.Label();
            this.numHotClickDelay = new System.Windows.Forms.NumericUpDown();
			this.lblHotClickMsec = new System.Windows.Forms.Label();
            this.cboHotClickType = new System.Windows.Forms.ComboBox();
			this.lblHotClick = new System.Windows.Forms.Label();
			this.lblShotcutName = new System.Windows.Forms.Label();
			this.pnlShortcut = new System.Windows.Forms.Panel();
			this.rdoHotKey = new System.Windows.Forms.RadioButton();
			this.rdoHotClick = new System.Windows.Forms.RadioButton();
			this.rdoHotZone = new System.Windows.Forms.RadioButton();
			this.grpHotZone.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHotZoneDelay)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numHotZoneSize)).BeginInit();
			this.grpHotKey.SuspendLayout();
			this.grpHotClick.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numHotClickDelay)).BeginInit();
			this.pnlShortcut.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(216, 148);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(136, 148);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// grpHotZone
			// 
			this.grpHotZone.Controls.Add(this.lblHotZone);
			this.grpHotZone.Controls.Add(this.lblHotZoneDelay);
            this.grpHotZone.Controls.Add(this.picMouseIcon);
            this.grpHotZone.Controls.Add(this.picMouseBackground);
			this.grpHotZone.Controls.Add(this.picMouseFrame);
			this.grpHotZone.Controls.Add(this.numHotZoneDelay);
			this.grpHotZone.Controls.Add(this.lblHotZonePixels);
			this.grpHotZone.Controls.Add(this.numHotZoneSize);
			this.grpHotZone.Controls.Add(this.lblHotZoneMsec);
			this.grpHotZone.Controls.Add(this.cboHotZonePosition);
			this.grpHotZone.Controls.Add(this.lblHotZoneSensitivity);
			this.grpHotZone.Location = new System.Drawing.Point(8, 44);
			this.grpHotZone.Name = "grpHotZone";
			this.grpHotZone.Size = new System.Drawing.Size(288, 96);
			this.grpHotZone.TabIndex = 230;
			this.grpHotZone.TabStop = false;
			// 
			// lblHotZone
			// 
			this.lblHotZone.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotZone.Location = new System.Drawing.Point(16, 20);
			this.lblHotZone.Name = "lblHotZone";
			this.lblHotZone.Size = new System.Drawing.Size(72, 24);
			this.lblHotZone.TabIndex = 173;
			this.lblHotZone.Text = "Zone";
			// 
			// lblHotZoneDelay
			// 
			this.lblHotZoneDelay.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotZoneDelay.Location = new System.Drawing.Point(16, 44);
			this.lblHotZoneDelay.Name = "lblHotZoneDelay";
			this.lblHotZoneDelay.Size = new System.Drawing.Size(72, 24);
			this.lblHotZoneDelay.TabIndex = 172;
			this.lblHotZoneDelay.Text = "Delay";
			// 
			// picMouseIcon
			// 
            this.picMouseIcon.BackColor = System.Drawing.Color.FromArgb(((Byte)(192)), ((Byte)(255)), ((Byte)(192)));
			this.picMouseIcon.Location = new System.Drawing.Point(232, 40);
			this.picMouseIcon.Name = "picMouseIcon";
			this.picMouseIcon.Size = new System.Drawing.Size(16, 16);
			this.picMouseIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picMouseIcon.TabIndex = 171;
			this.picMouseIcon.TabStop = false;
			// 
			// picMouseBackground
			// 
			this.picMouseBackground.BackColor = System.Drawing.SystemColors.Control;
			this.picMouseBackground.Location = new System.Drawing.Point(212, 20);
			this.picMouseBackground.Name = "picMouseBackground";
			this.picMouseBackground.Size = new System.Drawing.Size(56, 56);
			this.picMouseBackground.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picMouseBackground.TabIndex = 170;
			this.picMouseBackground.TabStop = false;
			// 
			// picMouseFrame
			// 
			this.picMouseFrame.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.picMouseFrame.Location = new System.Drawing.Point(208, 16);
			this.picMouseFrame.Name = "picMouseFrame";
			this.picMouseFrame.Size = new System.Drawing.Size(64, 64);
			this.picMouseFrame.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picMouseFrame.TabIndex = 169;
			this.picMouseFrame.TabStop = false;
			// 
			// numHotZoneDelay
			// 
			this.numHotZoneDelay.Location = new System.Drawing.Point(96, 40);
			this.numHotZoneDelay.Name = "numHotZoneDelay";
			this.numHotZoneDelay.Size = new System.Drawing.Size(56, 20);
			this.numHotZoneDelay.TabIndex = 165;
			this.numHotZoneDelay.ValueChanged += new System.EventHandler(this.numHotZoneDelay_ValueChanged);
			// 
			// lblHotZonePixels
			// 
			this.lblHotZonePixels.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotZonePixels.Location = new System.Drawing.Point(160, 68);
			this.lblHotZonePixels.Name = "lblHotZonePixels";
			this.lblHotZonePixels.Size = new System.Drawing.Size(40, 24);
			this.lblHotZonePixels.TabIndex = 168;
			this.lblHotZonePixels.Text = "pixels";
			// 
			// numHotZoneSize
			// 
			this.numHotZoneSize.Location = new System.Drawing.Point(96, 64);
			this.numHotZoneSize.Name = "numHotZoneSize";
			this.numHotZoneSize.Size = new System.Drawing.Size(56, 20);
			this.numHotZoneSize.TabIndex = 166;
			this.numHotZoneSize.ValueChanged += new System.EventHandler(this.numHotZoneSize_ValueChanged);
			// 
			// lblHotZoneMsec
			// 
			this.lblHotZoneMsec.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotZoneMsec.Location = new System.Drawing.Point(160, 44);
			this.lblHotZoneMsec.Name = "lblHotZoneMsec";
			this.lblHotZoneMsec.Size = new System.Drawing.Size(40, 24);
			this.lblHotZoneMsec.TabIndex = 167;
			this.lblHotZoneMsec.Text = "ms";
			// 
			// cboHotZonePosition
			// 
            this.cboHotZonePosition.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboHotZonePosition.Location = new System.Drawing.Point(96, 16);
			this.cboHotZonePosition.Name = "cboHotZonePosition";
			this.cboHotZonePosition.Size = new System.Drawing.Size(104, 21);
			this.cboHotZonePosition.TabIndex = 164;
			this.cboHotZonePosition.SelectedIndexChanged += new System.EventHandler(this.cboHotZonePosition_SelectedIndexChanged);
			// 
			// lblHotZoneSensitivity
			// 
			this.lblHotZoneSensitivity.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotZoneSensitivity.Location = new System.Drawing.Point(16, 68);
			this.lblHotZoneSensitivity.Name = "lblHotZoneSensitivity";
			this.lblHotZoneSensitivity.Size = new System.Drawing.Size(72, 24);
			this.lblHotZoneSensitivity.TabIndex = 233;
			this.lblHotZoneSensitivity.Text = "Sensitivity";
			// 
			// grpHotKey
			// 
			this.grpHotKey.Controls.Add(this.txtHotKey);
			this.grpHotKey.Controls.Add(this.lblHotKey);
			this.grpHotKey.Location = new System.Drawing.Point(344, 8);
			this.grpHotKey.Name = "grpHotKey";
			this.grpHotKey.Size = new System.Drawing.Size(288, 96);
			this.grpHotKey.TabIndex = 231;
			this.grpHotKey.TabStop = false;
			// 
			// txtHotKey
			// 
			this.txtHotKey.Location = new System.Drawing.Point(96, 16);
			this.txtHotKey.Name = "txtHotKey";
			this.txtHotKey.Size = new System.Drawing.Size(168, 20);
			this.txtHotKey.TabIndex = 231;
			this.txtHotKey.Text = "";
			this.txtHotKey.VkHotKeyString = null;
			// 
			// lblHotKey
			// 
			this.lblHotKey.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotKey.Location = new System.Drawing.Point(16, 20);
			this.lblHotKey.Name = "lblHotKey";
			this.lblHotKey.Size = new System.Drawing.Size(72, 24);
			this.lblHotKey.TabIndex = 171;
			this.lblHotKey.Text = "Key press";
			// 
			// grpHotClick
			// 
			this.grpHotClick.Controls.Add(this.cboHotClickKeyDown);
			this.grpHotClick.Controls.Add(this.lblHotClickKey);
			this.grpHotClick.Controls.Add(this.lblHotClickDelay);
			this.grpHotClick.Controls.Add(this.numHotClickDelay);
			this.grpHotClick.Controls.Add(this.lblHotClickMsec);
			this.grpHotClick.Controls.Add(this.cboHotClickType);
			this.grpHotClick.Controls.Add(this.lblHotClick);
			this.grpHotClick.Location = new System.Drawing.Point(344, 120);
			this.grpHotClick.Name = "grpHotClick";
			this.grpHotClick.Size = new System.Drawing.Size(288, 96);
			this.grpHotClick.TabIndex = 232;
			this.grpHotClick.TabStop = false;
			// 
			// cboHotClickKeyDown
			// 
            this.cboHotClickKeyDown.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboHotClickKeyDown.Location = new System.Drawing.Point(96, 40);
			this.cboHotClickKeyDown.Name = "cboHotClickKeyDown";
			this.cboHotClickKeyDown.Size = new System.Drawing.Size(80, 21);
			this.cboHotClickKeyDown.TabIndex = 234;
			// 
			// lblHotClickKey
			// 
			this.lblHotClickKey.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotClickKey.Location = new System.Drawing.Point(16, 44);
			this.lblHotClickKey.Name = "lblHotClickKey";
			this.lblHotClickKey.Size = new System.Drawing.Size(72, 24);
			this.lblHotClickKey.TabIndex = 233;
			this.lblHotClickKey.Text = "Key down";
			// 
			// lblHotClickDelay
			// 
			this.lblHotClickDelay.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotClickDelay.Location = new System.Drawing.Point(16, 68);
			this.lblHotClickDelay.Name = "lblHotClickDelay";
			this.lblHotClickDelay.Size = new System.Drawing.Size(72, 24);
			this.lblHotClickDelay.TabIndex = 170;
			this.lblHotClickDelay.Text = "Delay";
			// 
			// numHotClickDelay
			// 
			this.numHotClickDelay.Location = new System.Drawing.Point(96, 64);
			this.numHotClickDelay.Name = "numHotClickDelay";
			this.numHotClickDelay.Size = new System.Drawing.Size(56, 20);
			this.numHotClickDelay.TabIndex = 167;
			this.numHotClickDelay.ValueChanged += new System.EventHandler(this.numHotClickDelay_ValueChanged);
			// 
			// lblHotClickMsec
			// 
			this.lblHotClickMsec.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotClickMsec.Location = new System.Drawing.Point(160, 68);
			this.lblHotClickMsec.Name = "lblHotClickMsec";
			this.lblHotClickMsec.Size = new System.Drawing.Size(40, 24);
			this.lblHotClickMsec.TabIndex = 168;
			this.lblHotClickMsec.Text = "ms";
			// 
			// cboHotClickType
			// 
            this.cboHotClickType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboHotClickType.Location = new System.Drawing.Point(96, 16);
			this.cboHotClickType.Name = "cboHotClickType";
			this.cboHotClickType.Size = new System.Drawing.Size(144, 21);
			this.cboHotClickType.TabIndex = 166;
			this.cboHotClickType.SelectedIndexChanged += new System.EventHandler(this.cboHotClickType_SelectedIndexChanged);
			// 
			// lblHotClick
			// 
			this.lblHotClick.BackColor = System.Drawing.SystemColors.Control;
			this.lblHotClick.Location = new System.Drawing.Point(16, 20);
			this.lblHotClick.Name = "lblHotClick";
			this.lblHotClick.Size = new System.Drawing.Size(72, 24);
			this.lblHotClick.TabIndex = 232;
			this.lblHotClick.Text = "Click type";
			// 
			// lblShotcutName
			// 
            this.lblShotcutName.BackColor = System.Drawing.Color.White;
			this.lblShotcutName.Location = new System.Drawing.Point(112, 12);
			this.lblShotcutName.Name = "lblShotcutName";
			this.lblShotcutName.Size = new System.Drawing.Size(112, 24);
			this.lblShotcutName.TabIndex = 296;
			// 
			// pnlShortcut
			// 
            this.pnlShortcut.BackColor = System.Drawing.Color.FromArgb(((Byte)(224)), ((Byte)(224)), ((Byte)(224)));
			this.pnlShortcut.Controls.Add(this.rdoHotKey);
			this.pnlShortcut.Controls.Add(this.rdoHotClick);
			this.pnlShortcut.Controls.Add(this.rdoHotZone);
			this.pnlShortcut.Location = new System.Drawing.Point(8, 8);
			this.pnlShortcut.Name = "pnlShortcut";
			this.pnlShortcut.Size = new System.Drawing.Size(104, 24);
			this.pnlShortcut.TabIndex = 295;
			// 
			// rdoHotKey
			// 
			this.rdoHotKey.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoHotKey.Location = new System.Drawing.Point(0, 0);
			this.rdoHotKey.Name = "rdoHotKey";
			this.rdoHotKey.Size = new System.Drawing.Size(32, 24);
			this.rdoHotKey.TabIndex = 0;
			this.rdoHotKey.TabStop = true;
			this.rdoHotKey.CheckedChanged += new System.EventHandler(this.rdoHotKey_CheckedChanged);
			// 
			// rdoHotClick
			// 
			this.rdoHotClick.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoHotClick.Location = new System.Drawing.Point(32, 0);
			this.rdoHotClick.Name = "rdoHotClick";
			this.rdoHotClick.Size = new System.Drawing.Size(32, 24);
			this.rdoHotClick.TabIndex = 1;
			this.rdoHotClick.TabStop = true;
			this.rdoHotClick.CheckedChanged += new System.EventHandler(this.rdoHotClick_CheckedChanged);
			// 
			// rdoHotZone
			// 
			this.rdoHotZone.Appearance = System.Windows.Forms.Appearance.Button;
			this.rdoHotZone.Location = new System.Drawing.Point(64, 0);
			this.rdoHotZone.Name = "rdoHotZone";
			this.rdoHotZone.Size = new System.Drawing.Size(32, 24);
			this.rdoHotZone.TabIndex = 2;
			this.rdoHotZone.TabStop = true;
			this.rdoHotZone.CheckedChanged += new System.EventHandler(this.rdoHotZone_CheckedChanged);
			// 
			// ShortcutForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(674, 319);
			this.Controls.Add(this.lblShotcutName);
			this.Controls.Add(this.pnlShortcut);
			this.Controls.Add(this.grpHotClick);
			this.Controls.Add(this.grpHotKey);
			this.Controls.Add(this.grpHotZone);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ShortcutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Shortcut";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_KeyDown);
			this.Load += new System.EventHandler(this.Form_Load);
			this.grpHotZone.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numHotZoneDelay)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numHotZoneSize)).EndInit();
			this.grpHotKey.ResumeLayout(false);
			this.grpHotClick.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numHotClickDelay)).EndInit();
			this.pnlShortcut.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		
		
		#region Form
		
		private void SetUpForm()
		{
			// Set up the name tables for zone position and click type
			//-------------------------------------------------------
			if (AppGlobal.Run.ZoneNames == null)
			{
				// The number stored for each name equals that name's position in
				// cboHotZonePosition, which is how the switch further down turns a stored name
				// into a list index.
				Hashtable zoneNames = new Hashtable(20, 0.5f);
				zoneNames.Add("None", 0);
				zoneNames.Add("Top Left", 1);
				zoneNames.Add("Top Right", 2);
				zoneNames.Add("Bottom Right", 3);
				zoneNames.Add("Bottom Left", 4);
				zoneNames.Add("Left", 5);
				zoneNames.Add("Top", 6);
				zoneNames.Add("Right", 7);
				zoneNames.Add("Bottom", 8);
				zoneNames.Add("Frame", 9);
				AppGlobal.Run.ZoneNames = zoneNames;
				// Nested in the ZoneNames check, so the click table is built only in a call that
				// also finds ZoneNames null.
				if (AppGlobal.Run.ClickNames == null)
				{
					// Values again equal positions in cboHotClickType: "Left - Right" maps to 3,
					// the fourth item.
					Hashtable clickNames = new Hashtable(32, 0.5f);
					clickNames.Add("None", 0);
					clickNames.Add("Middle", 1);
					clickNames.Add("Left - Middle", 2);
					clickNames.Add("Left - Right", 3);
					clickNames.Add("Middle - Left", 4);
					clickNames.Add("Middle - Middle", 5);
					clickNames.Add("Middle - Right", 6);
					clickNames.Add("Right - Left", 7);
					clickNames.Add("Right - Middle", 8);
					clickNames.Add("Right - Right", 9);
					clickNames.Add("Left + Middle", 10);
					clickNames.Add("Left + Right", 11);
					clickNames.Add("Middle + Left", 12);
					clickNames.Add("Middle + Right", 13);
					clickNames.Add("Right + Left", 14);
					clickNames.Add("Right + Middle", 15);
					AppGlobal.Run.ClickNames = clickNames;
				}
			}

			
			// Set up dialog
			//-------------------------------------------------------
			this.SuspendLayout();
			// Opens 60 pixels right of and 40 below the stored settings-form position; Location is
			// honoured because InitializeComponent sets StartPosition to Manual.
			this.Location = new Point(AppSettings.SettingsFormLeft + 60, AppSettings.SettingsFormTop + 40);
			// The dialog ends just past its buttons (310 x 210 with its frame at the designer's font
			// size), so it keeps them where the form is scaled to another font, as on Mono.
			this.ClientSize = new Size(btnCancel.Right + 8, btnCancel.Bottom + 8);
			this.KeyPreview = true;
			
			this.Text = AppLanguage.Translate("shortcut", "shortcut");
			Bitmap bmpIcon = new Bitmap(AppGlobal.Run.ImagesFolder + "/lightningbolt_16_256.ico");
			this.Icon = Icon.FromHandle(bmpIcon.GetHicon());
			// The icon is made from a copy of the bitmap, which is no longer needed.
			bmpIcon.Dispose();

			
			// Set up controls
			//-------------------------------------------------------
			pnlShortcut.BackColor = SystemColors.Control;
			rdoHotKey.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/hotkey_16_256.ico");
			rdoHotClick.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/hotclick_16_256.ico");
			rdoHotZone.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/hotzone_16_256.ico");
			lblShotcutName.BackColor = SystemColors.Control;
			
			// Setting Checked raises the button's CheckedChanged, which calls ShowShortcutOptions;
			// that is what shows the right group when the dialog opens.
			switch (m_shortcutType)
			{
				case "hotkey":
					rdoHotKey.Checked = true;
					break;
					
				case "hotclick":
					rdoHotClick.Checked = true;
					break;
					
				case "hotzone":
					rdoHotZone.Checked = true;
					break;
			}
			
			// Hot Key panel items
			lblHotKey.Text = AppLanguage.Translate("shortcut", "keyPress");
			lblHotKey.BackColor = SystemColors.Control;
			txtHotKey.Text = m_hotKeyKey;
			// Restores both forms of the key saved by the last OK: the text shown and the
			// VkHotKeyString read back in btnOk_Click.
			txtHotKey.VkHotKeyString = m_hotKeyKeyVk;
			
			// Hot Click panel items
			string strLeft = AppLanguage.Translate("shortcut", "left");
			string strMiddle = AppLanguage.Translate("shortcut", "middle");
			string strRight = AppLanguage.Translate("shortcut", "right");
			
			lblHotClick.Text = AppLanguage.Translate("shortcut", "clickType");
			lblHotClick.BackColor = SystemColors.Control;
			
			// Cleared first so a repeated setup does not double the list; the item order must stay
			// in step with the values in ClickNames.
			cboHotClickType.Items.Clear();
			cboHotClickType.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "none"), "None"));
			cboHotClickType.Items.Add(new ComboItem(strMiddle, "Middle"));
			cboHotClickType.Items.Add(new ComboItem(strLeft + " - " + strMiddle, "Left - Middle"));
			cboHotClickType.Items.Add(new ComboItem(strLeft + " - " + strRight, "Left - Right"));
			cboHotClickType.Items.Add(new ComboItem(strMiddle + " - " + strLeft, "Middle - Left"));
			cboHotClickType.Items.Add(new ComboItem(strMiddle + " - " + strMiddle, "Middle - Middle"));
			cboHotClickType.Items.Add(new ComboItem(strMiddle + " - " + strRight, "Middle - Right"));
			cboHotClickType.Items.Add(new ComboItem(strRight + " - " + strLeft, "Right - Left"));
			cboHotClickType.Items.Add(new ComboItem(strRight + " - " + strMiddle, "Right - Middle"));
			cboHotClickType.Items.Add(new ComboItem(strRight + " - " + strRight, "Right - Right"));
			cboHotClickType.Items.Add(new ComboItem(strLeft + " + " + strMiddle, "Left + Middle"));
			cboHotClickType.Items.Add(new ComboItem(strLeft + " + " + strRight, "Left + Right"));
			cboHotClickType.Items.Add(new ComboItem(strMiddle + " + " + strLeft, "Middle + Left"));
			cboHotClickType.Items.Add(new ComboItem(strMiddle + " + " + strRight, "Middle + Right"));
			cboHotClickType.Items.Add(new ComboItem(strRight + " + " + strLeft, "Right + Left"));
			cboHotClickType.Items.Add(new ComboItem(strRight + " + " + strMiddle, "Right + Middle"));
			
			int intIndex = 0;
			// Both tests are needed: a Hashtable indexer throws on a null key and returns null for
			// an unknown one. Either case leaves index 0, "None".
			if (m_hotClickType != null && AppGlobal.Run.ClickNames[m_hotClickType] != null)
			{
				// Each case maps value n to list index n; a value outside 0..15 leaves index 0.
				switch ((int)AppGlobal.Run.ClickNames[m_hotClickType])
				{
					case 0:
						{
							intIndex = 0;
							break;
						}

					case 1:
						{
							intIndex = 1;
							break;
						}

					case 2:
						{
							intIndex = 2;
							break;
						}

					case 3:
						{
							intIndex = 3;
							break;
						}

					case 4:
						{
							intIndex = 4;
							break;
						}

					case 5:
						{
							intIndex = 5;
							break;
						}

					case 6:
						{
							intIndex = 6;
							break;
						}

					case 7:
						{
							intIndex = 7;
							break;
						}

					case 8:
						{
							intIndex = 8;
							break;
						}

					case 9:
						{
							intIndex = 9;
							break;
						}
					
					case 10:
						{
							intIndex = 10;
							break;
						}

					case 11:
						{
							intIndex = 11;
							break;
						}

					case 12:
						{
							intIndex = 12;
							break;
						}

					case 13:
						{
							intIndex = 13;
							break;
						}

					case 14:
						{
							intIndex = 14;
							break;
						}

					case 15:
						{
							intIndex = 15;
							break;
						}
				}
			}
			// Raises SelectedIndexChanged, which is ignored here because m_runState is still
			// "firsttime".
			cboHotClickType.SelectedIndex = intIndex;
			
			lblHotClickKey.Text = AppLanguage.Translate("shortcut", "keyDown");
			lblHotClickKey.BackColor = SystemColors.Control;
			
			cboHotClickKeyDown.Items.Clear();
			cboHotClickKeyDown.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "none"), "None"));
			cboHotClickKeyDown.Items.Add(new ComboItem("Ctrl", "Ctrl"));
			cboHotClickKeyDown.Items.Add(new ComboItem("Shift", "Shift"));
			cboHotClickKeyDown.Items.Add(new ComboItem("Alt", "Alt"));
			
			intIndex = 0;
			// A null string matches no case, so index 0 stays.
			switch (m_hotClickKeyDown)
			{
				case "None":
					{
						intIndex = 0;
						break;
					}

				case "Ctrl":
					{
						intIndex = 1;
						break;
					}

				case "Shift":
					{
						intIndex = 2;
						break;
					}

				case "Alt":
					{
						intIndex = 3;
						break;
					}
			}
			cboHotClickKeyDown.SelectedIndex = intIndex;
			
			lblHotClickDelay.Text = AppLanguage.Translate("shortcut", "delay");
			lblHotClickDelay.BackColor = SystemColors.Control;
			// The range is set before Value so the stored delay is checked against 100..5000
			// instead of the control's default 0..100.
			numHotClickDelay.Minimum = 100;
			numHotClickDelay.Maximum = 5000;
			numHotClickDelay.Value = m_hotClickDelay;
			lblHotClickMsec.BackColor = SystemColors.Control;
			
			// Hot Zone panel items
			lblHotZone.Text = AppLanguage.Translate("shortcut", "zone");
			lblHotZone.BackColor = SystemColors.Control;
			
			cboHotZonePosition.Items.Clear();
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "none"), "None"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "topLeft"), "Top Left"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "topRight"), "Top Right"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "bottomRight"), "Bottom Right"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "bottomLeft"), "Bottom Left"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "left"), "Left"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "top"), "Top"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "right"), "Right"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "bottom"), "Bottom"));
			cboHotZonePosition.Items.Add(new ComboItem(AppLanguage.Translate("shortcut", "frame"), "Frame"));
			
			intIndex = 0;
			if (m_hotZonePosition != null && AppGlobal.Run.ZoneNames[m_hotZonePosition] != null)
			{
				// Same mapping as the click types, over 0..9.
				switch ((int)AppGlobal.Run.ZoneNames[m_hotZonePosition])
				{
					case 0:
						{
							intIndex = 0;
							break;
						}

					case 1:
						{
							intIndex = 1;
							break;
						}

					case 2:
						{
							intIndex = 2;
							break;
						}

					case 3:
						{
							intIndex = 3;
							break;
						}

					case 4:
						{
							intIndex = 4;
							break;
						}

					case 5:
						{
							intIndex = 5;
							break;
						}

					case 6:
						{
							intIndex = 6;
							break;
						}

					case 7:
						{
							intIndex = 7;
							break;
						}

					case 8:
						{
							intIndex = 8;
							break;
						}

					case 9:
						{
							intIndex = 9;
							break;
						}
				}
			}
			// The selection event is ignored during setup, so the preview is drawn by the explicit
			// call below instead.
			cboHotZonePosition.SelectedIndex = intIndex;
			
			lblHotZoneDelay.Text = AppLanguage.Translate("shortcut", "delay");
			lblHotZoneDelay.BackColor = SystemColors.Control;
			numHotZoneDelay.Minimum = 1;
			numHotZoneDelay.Maximum = 1000;
			numHotZoneDelay.Value = m_hotZoneDelay;
			lblHotZoneMsec.BackColor = SystemColors.Control;
			
			lblHotZoneSensitivity.Text = AppLanguage.Translate("shortcut", "sensitivity");
			lblHotZoneSensitivity.BackColor = SystemColors.Control;
			numHotZoneSize.Minimum = 1;
			numHotZoneSize.Maximum = 100;
			numHotZoneSize.Value = m_hotZoneSize;
			lblHotZonePixels.BackColor = SystemColors.Control;
			
			// Draw mouse region
            picMouseIcon.BackColor = Color.FromArgb(149, 177, 187);
            // The 16 x 16 icon at (232, 40) and the 56 x 56 preview at (212, 20) share the centre
            // (240, 48); the 64 x 64 frame at (208, 16) shows as a 4-pixel border around the
            // preview.
            picMouseIcon.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/mousesimple_16_256.png");
			picMouseBackground.BackColor = Color.FromArgb(149, 177, 187);
			// Drawn from the stored name, not from the combo box, so an unknown name gives an
			// empty preview while "None" is selected.
			DrawMouseKeyRegion(m_hotZonePosition);
			
			btnOk.Text = AppLanguage.Translate("shortcut", "ok");
			btnCancel.Text = AppLanguage.Translate("shortcut", "cancel");
			
			this.ResumeLayout(false);
		}
		
		
		// Events
		//------------------------------------
		private void Form_Load(object sender, System.EventArgs e)
		{
			// After this returns, m_runState turns "normal" and the user's edits in the hot-zone
			// controls update the fields at once.
			SetUpForm();
			
			if (m_runState == "firsttime")
			{
				m_runState = "normal";
			}
		}
		
		
		/// <summary>
		/// KeyPreview sends each key here before the focused control; nothing sets Handled, so keys
		/// carry on to that control.
		/// </summary>
		private void Form_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}
		
		
		// Customize Settings
		//------------------------------------
		private void DrawMouseKeyRegion(string region)
		{
			// Draw mouse key region
			Bitmap bitmap = new Bitmap(56, 56);
			// The bitmap matches the 56 x 56 picMouseBackground. A new bitmap is transparent, so
			// the blue-grey BackColor shows wherever no edge is drawn, as for "None", null or an
			// unknown name.
			int bmpWidth = bitmap.Width;
			int bmpHeight = bitmap.Height;
			Graphics objGraphic = Graphics.FromImage(bitmap);

			// The previous preview was made here for this box alone, so it is freed.
			if (picMouseBackground.Image != null) picMouseBackground.Image.Dispose();
			picMouseBackground.Image = null;

			Pen pn = new Pen(Color.Red);
			// A 3-pixel pen is centred on its line, so edges sit at 1 and width - 2 (54), covering
			// pixels 0..2 and 53..55 fully inside the bitmap.
			pn.Width = 3;

			switch (region)
			{
				case "Top Left":
					{
						// Corner zones draw two half edges meeting at the corner. Top Left is x =
						// 1 from y = 28 up to 0, then y = 1 from x = 0 to 28; bmpWidth / 2 serves
						// as a y value because the bitmap is square.
						objGraphic.DrawLine(pn, 1, (bmpWidth / 2), 1, 0);
						objGraphic.DrawLine(pn, 0, 1, (bmpWidth / 2), 1);
						break;
					}

				case "Top Right":
					{
						objGraphic.DrawLine(pn, (bmpWidth / 2), 1, bmpWidth, 1);
						objGraphic.DrawLine(pn, (bmpWidth - 2), 0, (bmpWidth - 2), (bmpHeight / 2));
						break;
					}

				case "Bottom Right":
					{
						objGraphic.DrawLine(pn, (bmpWidth - 2), (bmpHeight / 2), (bmpWidth - 2), bmpHeight);
						objGraphic.DrawLine(pn, bmpWidth, (bmpHeight - 2), (bmpWidth / 2), (bmpHeight - 2));
						break;
					}

				case "Bottom Left":
					{
						objGraphic.DrawLine(pn, (bmpWidth / 2), (bmpHeight - 2), 0, (bmpHeight - 2));
						objGraphic.DrawLine(pn, 1, bmpHeight, 1, (bmpHeight / 2));
						break;
					}

				case "Left":
					{
						objGraphic.DrawLine(pn, 1, bmpHeight, 1, 0);
						break;
					}

				case "Top":
					{
						objGraphic.DrawLine(pn, 0, 1, bmpWidth, 1);
						break;
					}

				case "Right":
					{
						objGraphic.DrawLine(pn, (bmpWidth - 2), 0, (bmpWidth - 2), bmpHeight);
						break;
					}

				case "Bottom":
					{
						objGraphic.DrawLine(pn, 0, (bmpHeight - 2), bmpWidth, (bmpHeight - 2));
						break;
					}

				case "Frame":
					{
						// Frame draws the same four lines as Left, Top, Right and Bottom together.
						objGraphic.DrawLine(pn, 1, bmpHeight, 1, 0);
						objGraphic.DrawLine(pn, 0, 1, bmpWidth, 1);
						objGraphic.DrawLine(pn, (bmpWidth - 2), 0, (bmpWidth - 2), bmpHeight);
						objGraphic.DrawLine(pn, 0, (bmpHeight - 2), bmpWidth, (bmpHeight - 2));
						break;
					}
			}

			// The box keeps the bitmap until the next call frees it; only the drawing objects are
			// disposed here.
			picMouseBackground.Image = bitmap;
			objGraphic.Dispose();
			pn.Dispose();
		}


		/// <summary>
		/// Hides all three groups first so at most one is visible, then moves the chosen one under
		/// the type buttons: 40 + 96 = 136, which ends above the OK and Cancel buttons at 148. An
		/// unknown type leaves all three hidden and the name label unchanged.
		/// </summary>
		private void ShowShortcutOptions()
		{
			grpHotKey.Visible = false;
			grpHotZone.Visible = false;
			grpHotClick.Visible = false;

			switch (m_shortcutType)
			{
				case "hotkey":
					lblShotcutName.Text = AppLanguage.Translate("shortcut", "hotKey");
					grpHotKey.Left = 8;
					grpHotKey.Top = 40;
					grpHotKey.Visible = true;
					break;
				case "hotclick":
					lblShotcutName.Text = AppLanguage.Translate("shortcut", "hotClick");
					grpHotClick.Left = 8;
					grpHotClick.Top = 40;
					grpHotClick.Visible = true;
					break;
				case "hotzone":
					lblShotcutName.Text = AppLanguage.Translate("shortcut", "hotZone");
					grpHotZone.Left = 8;
					grpHotZone.Top = 40;
					grpHotZone.Visible = true;
					break;
			}
		}
		
		
		// Form details
		//----------------------------------------------
		
		// Hot zone
		private void cboHotZonePosition_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Ignored during setup. Afterwards the selection is stored at once and the preview
			// redrawn, so the red edges follow the list as the user browses it.
			if (m_runState == "firsttime")
			{
			}
			else
            {
                ComboItem selectedItem = (ComboItem)cboHotZonePosition.SelectedItem;
                m_hotZonePosition = selectedItem.ID;
                DrawMouseKeyRegion(m_hotZonePosition);
            }
		}
		
		
		private void numHotZoneSize_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_runState == "firsttime")
			{
			}
			else
			{
				// Stored live; btnOk_Click reads the spinner again in any case.
				m_hotZoneSize = (int)numHotZoneSize.Value;
			}
		}
		
		
		private void numHotZoneDelay_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_runState == "firsttime")
			{
			}
			else
			{
				m_hotZoneDelay = (int)numHotZoneDelay.Value;
			}
		}
		
		
		// Hot click
		private void cboHotClickType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Hot-click values are read from the controls only in btnOk_Click, so nothing is
			// stored here in either state.
			if (m_runState == "firsttime")
			{
			}
		}
		
		
		private void numHotClickDelay_ValueChanged(object sender, System.EventArgs e)
		{
			if (m_runState == "firsttime")
			{
			}
		}
		
		
		// Shortcut type
		private void rdoHotKey_CheckedChanged(object sender, System.EventArgs e)
		{
			// The handler does not test Checked, so it also runs when its button is being
			// unchecked; m_shortcutType ends as the type of whichever of the three handlers runs
			// last.
			m_shortcutType = "hotkey";
			ShowShortcutOptions();
		}


		private void rdoHotClick_CheckedChanged(object sender, System.EventArgs e)
		{
			m_shortcutType = "hotclick";
			ShowShortcutOptions();
		}


		private void rdoHotZone_CheckedChanged(object sender, System.EventArgs e)
		{
			m_shortcutType = "hotzone";
			ShowShortcutOptions();
		}
		
		
		// Buttons
		//----------------------------------------------
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Hot Key panel
			m_hotKeyKey = txtHotKey.Text;
		    // Every panel is read, not only the visible one, so the values of the other two types
		    // come back as well.
		    m_hotKeyKeyVk = txtHotKey.VkHotKeyString;
			
			// Hot Click panel (the untranslated IDs, which Shortcut and the name tables use)
			m_hotClickType = ((ComboItem)cboHotClickType.SelectedItem).ID;
			m_hotClickKeyDown = ((ComboItem)cboHotClickKeyDown.SelectedItem).ID;
			m_hotClickDelay = (int)numHotClickDelay.Value;
			
			// Hot Zone panel
			m_hotZonePosition = ((ComboItem)cboHotZonePosition.SelectedItem).ID;
			m_hotZoneDelay = (int)numHotZoneDelay.Value;
			m_hotZoneSize = (int)numHotZoneSize.Value;
			
			// Keeps the fields within the spinners' ranges: 6000 would become 5000 and 0 would
			// become 100. The ints are compared with the decimal bounds directly.
			if (m_hotClickDelay < numHotClickDelay.Minimum) m_hotClickDelay = (int)numHotClickDelay.Minimum;
			if (m_hotClickDelay > numHotClickDelay.Maximum) m_hotClickDelay = (int)numHotClickDelay.Maximum;
			if (m_hotZoneDelay < numHotZoneDelay.Minimum) m_hotZoneDelay = (int)numHotZoneDelay.Minimum;
			if (m_hotZoneDelay > numHotZoneDelay.Maximum) m_hotZoneDelay = (int)numHotZoneDelay.Maximum;
			if (m_hotZoneSize < numHotZoneSize.Minimum) m_hotZoneSize = (int)numHotZoneSize.Minimum;
			if (m_hotZoneSize > numHotZoneSize.Maximum) m_hotZoneSize = (int)numHotZoneSize.Maximum;

			// Set just before Close, so FormState reads "submit" only after OK.
			m_formState = "submit";
			this.Close();
		}


		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// The hot-zone handlers and type buttons may already have changed some fields live, so
			// the properties match the caller's values or the confirmed ones only when the caller
			// also checks FormState.
			this.Close();
		}
		
		#endregion
		
		
		#region Property
		
		/// <summary>
		/// "submit" after OK; otherwise whatever the caller set, null by default.
		/// </summary>
		public string FormState
		{
			get
			{
				return m_formState;
			}
			set
			{
				m_formState = value;
			}
		}


		/// <summary>
		/// Set by the caller before showing, and changed by the type buttons while the form is
		/// open.
		/// </summary>
		public string ShortcutType
		{
			get
			{
				return m_shortcutType;
			}
			set
			{
				m_shortcutType = value;
			}
		}
		
		public string HotKeyKey
		{
			get
			{
				return m_hotKeyKey;
			}
			set
			{
				m_hotKeyKey = value;
			}
		}

		public string HotKeyKeyVk
		{
			get
			{
				return m_hotKeyKeyVk;
			}
			set
			{
				m_hotKeyKeyVk = value;
			}
		}

		/// <summary>
		/// Holds a ClickNames key, not the translated text shown in the list.
		/// </summary>
		public string HotClickType
		{
			get
			{
				return m_hotClickType;
			}
			set
			{
				m_hotClickType = value;
			}
		}


		public string HotClickKeyDown
		{
			get
			{
				return m_hotClickKeyDown;
			}
			set
			{
				m_hotClickKeyDown = value;
			}
		}


		/// <summary>
		/// Must be in 100..5000 before the form loads; OK returns it clamped to that range.
		/// </summary>
		public int HotClickDelay
		{
			get
			{
				return m_hotClickDelay;
			}
			set
			{
				m_hotClickDelay = value;
			}
		}

		/// <summary>
		/// Holds a ZoneNames key such as "Top Left"; updated live when the user picks a zone.
		/// </summary>
		public string HotZonePosition
		{
			get
			{
				return m_hotZonePosition;
			}
			set
			{
				m_hotZonePosition = value;
			}
		}


		/// <summary>
		/// Must be in 1..1000 before the form loads.
		/// </summary>
		public int HotZoneDelay
		{
			get
			{
				return m_hotZoneDelay;
			}
			set
			{
				m_hotZoneDelay = value;
			}
		}
		
		/// <summary>
		/// Must be in 1..100 before the form loads.
		/// </summary>
		public int HotZoneSize
		{
			get
			{
				return m_hotZoneSize;
			}
			set
			{
				m_hotZoneSize = value;
			}
		}
		#endregion
	}
}
