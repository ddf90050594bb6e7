/*
 * Builds the program settings page and keeps its controls and the stored settings in step.
 * SetUpForm fills the controls once, from Shortcuts.ShortcutList and AppSettings. Until Form_Load
 * sets m_runState to "normal", the handlers ignore the events that this filling raises. After
 * that, a checked shortcut row changes that shortcut at once. The edit button opens ShortcutForm
 * on the selected row and saves the result. Each option box saves the settings and posts
 * CWM_RESTART to the main window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The settings window's program page: the six shortcuts and the program's own options.
	/// </summary>
	public class ProgramForm : UserControl
	{
		private Label lblTitle;
		private ListView lvwShortcuts;
		private Button btnEdit;
		private GroupBox grpProgram;
		private CheckBox chkShowTrayIcon;
		private CheckBox chkShowBriefly;
		private CheckBox chkTraceToFile;
		/// <summary>
		/// Stays "firsttime" until Form_Load, so the handlers ignore the values that SetUpForm
		/// loads into the controls.
		/// </summary>
		private string m_runState = "firsttime";

		public ProgramForm()
		{
			// These three styles make the control paint through an off-screen buffer and only in
			// WM_PAINT, which reduces flicker when the page is redrawn.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			UpdateStyles();
			InitializeComponent();
			// SetUpForm must run after InitializeComponent, because it writes into the controls
			// that InitializeComponent creates.
			SetUpForm();
		}

		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lvwShortcuts = new System.Windows.Forms.ListView();
			this.btnEdit = new System.Windows.Forms.Button();
			this.grpProgram = new System.Windows.Forms.GroupBox();
			this.chkShowTrayIcon = new System.Windows.Forms.CheckBox();
			this.chkShowBriefly = new System.Windows.Forms.CheckBox();
			this.chkTraceToFile = new System.Windows.Forms.CheckBox();
			this.grpProgram.SuspendLayout();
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
			this.lblTitle.Text = "Program";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lvwShortcuts
			// 
			this.lvwShortcuts.CheckBoxes = true;
			this.lvwShortcuts.FullRowSelect = true;
			this.lvwShortcuts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwShortcuts.HideSelection = false;
			this.lvwShortcuts.Location = new System.Drawing.Point(8, 40);
			this.lvwShortcuts.MultiSelect = false;
			this.lvwShortcuts.Name = "lvwShortcuts";
			this.lvwShortcuts.Size = new System.Drawing.Size(352, 216);
			this.lvwShortcuts.TabIndex = 0;
			this.lvwShortcuts.View = System.Windows.Forms.View.Details;
			this.lvwShortcuts.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvwShortcuts_ItemChecked);
			// 
			// btnEdit
			// 
			this.btnEdit.Location = new System.Drawing.Point(368, 40);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new System.Drawing.Size(32, 23);
			this.btnEdit.TabIndex = 1;
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// grpProgram
			// 
			this.grpProgram.Controls.Add(this.chkShowTrayIcon);
			this.grpProgram.Controls.Add(this.chkShowBriefly);
			this.grpProgram.Controls.Add(this.chkTraceToFile);
			this.grpProgram.Location = new System.Drawing.Point(8, 264);
			this.grpProgram.Name = "grpProgram";
			this.grpProgram.Size = new System.Drawing.Size(392, 88);
			this.grpProgram.TabIndex = 82;
			this.grpProgram.TabStop = false;
			// 
			// chkShowTrayIcon
			// 
			this.chkShowTrayIcon.BackColor = System.Drawing.SystemColors.Control;
			this.chkShowTrayIcon.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkShowTrayIcon.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowTrayIcon.Location = new System.Drawing.Point(16, 16);
			this.chkShowTrayIcon.Name = "chkShowTrayIcon";
			this.chkShowTrayIcon.Size = new System.Drawing.Size(176, 24);
			this.chkShowTrayIcon.TabIndex = 0;
			this.chkShowTrayIcon.Text = "Show tray icon";
			this.chkShowTrayIcon.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkShowTrayIcon.CheckedChanged += new System.EventHandler(this.chkShowTrayIcon_CheckedChanged);
			// 
			// chkShowBriefly
			// 
			this.chkShowBriefly.BackColor = System.Drawing.SystemColors.Control;
			this.chkShowBriefly.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkShowBriefly.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowBriefly.Location = new System.Drawing.Point(208, 16);
			this.chkShowBriefly.Name = "chkShowBriefly";
			this.chkShowBriefly.Size = new System.Drawing.Size(168, 32);
			this.chkShowBriefly.TabIndex = 1;
			this.chkShowBriefly.Text = "Show briefly";
			this.chkShowBriefly.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkShowBriefly.CheckedChanged += new System.EventHandler(this.chkShowBriefly_CheckedChanged);
			// 
			// chkTraceToFile
			// 
			this.chkTraceToFile.BackColor = System.Drawing.SystemColors.Control;
			this.chkTraceToFile.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkTraceToFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkTraceToFile.Location = new System.Drawing.Point(16, 48);
			this.chkTraceToFile.Name = "chkTraceToFile";
			this.chkTraceToFile.Size = new System.Drawing.Size(176, 32);
			this.chkTraceToFile.TabIndex = 2;
			this.chkTraceToFile.Text = "Trace to file";
			this.chkTraceToFile.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkTraceToFile.CheckedChanged += new System.EventHandler(this.chkTraceToFile_CheckedChanged);
			// 
			// ProgramForm
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.grpProgram);
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.lvwShortcuts);
			this.Controls.Add(this.lblTitle);
			this.Name = "ProgramForm";
			this.Size = new System.Drawing.Size(408, 360);
			this.Load += new System.EventHandler(this.Form_Load);
			this.grpProgram.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void SetUpForm()
		{
			SuspendLayout();
			lblTitle.Text = AppLanguage.Translate("program", "program");

			lvwShortcuts.Columns.Add(AppLanguage.Translate("shortcut", "shortcut"), 120, HorizontalAlignment.Left);
			lvwShortcuts.Columns.Add(AppLanguage.Translate("program", "type"), 80, HorizontalAlignment.Left);
			lvwShortcuts.Columns.Add(AppLanguage.Translate("program", "trigger"), 148, HorizontalAlignment.Left);
			// One row per slot of ShortcutList, in slot order, so a row's index is its slot.
			lvwShortcuts.Items.Clear();
			for (int i = 0; i < Shortcuts.ShortcutList.Length; i++)
			{
				ListViewItem lItem = new ListViewItem(Shortcuts.ShortcutList[i].Caption);
				// The two empty sub-items reserve columns 1 and 2, which UpdateShortcutRow writes
				// by index; without them SubItems[1] would be out of range.
				lItem.SubItems.Add("");
				lItem.SubItems.Add("");
				lItem.Checked = Shortcuts.ShortcutList[i].Active;
				lvwShortcuts.Items.Add(lItem);
				// Row i has just been added, so UpdateShortcutRow can reach it as
				// lvwShortcuts.Items[i].
				UpdateShortcutRow(i);
			}
			btnEdit.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/edit_16_256.ico");

			grpProgram.Text = AppLanguage.Translate("program", "options");
			chkShowTrayIcon.Text = AppLanguage.Translate("program", "showTrayIcon");
			chkShowTrayIcon.BackColor = SystemColors.Control;
			chkShowTrayIcon.Checked = AppSettings.ShowTrayIcon;
			chkShowBriefly.Text = AppLanguage.Translate("program", "showBriefly");
			chkShowBriefly.BackColor = SystemColors.Control;
			chkShowBriefly.Checked = AppSettings.ShowBriefly;
			chkTraceToFile.Text = AppLanguage.Translate("program", "traceToFile");
			chkTraceToFile.BackColor = SystemColors.Control;
			chkTraceToFile.Checked = AppSettings.TraceToFile;
			ResumeLayout(false);
		}

		private void Form_Load(object sender, System.EventArgs e)
		{
			if (m_runState == "firsttime")
			{
				UpdateControlState();
				// The first row is selected so that btnEdit has a target before the user clicks a
				// row. The runState check keeps this from running again on a later Load.
				if (lvwShortcuts.Items.Count > 0) lvwShortcuts.Items[0].Selected = true;
				m_runState = "normal";
			}
		}

		/// <summary>
		/// Showing the tray icon only briefly is a choice only while the tray icon is shown.
		/// </summary>
		private void UpdateControlState()
		{
			chkShowBriefly.Enabled = AppSettings.ShowTrayIcon;
		}

		/// <summary>
		/// The type and the trigger of the shortcut in slot index, as ShortcutForm sets them.
		/// </summary>
		private void UpdateShortcutRow(int index)
		{
			Shortcut lShortcut = Shortcuts.ShortcutList[index];
			ListViewItem lItem = lvwShortcuts.Items[index];
			// For a type other than these three cases, the row keeps its current type and trigger
			// text: empty at setup, or the text from an earlier update. For example, a hotclick
			// with HotClickKeyDown "K" and HotClickType "T" shows "K + T", while a HotClickKeyDown
			// of "None" shows only "T".
			switch (lShortcut.Type)
			{
				case "hotkey":
					lItem.SubItems[1].Text = AppLanguage.Translate("shortcut", "hotKey");
					lItem.SubItems[2].Text = lShortcut.HotKey;
					break;
				case "hotclick":
					lItem.SubItems[1].Text = AppLanguage.Translate("shortcut", "hotClick");
					if (lShortcut.HotClickKeyDown == "None") lItem.SubItems[2].Text = lShortcut.HotClickType;
					else lItem.SubItems[2].Text = lShortcut.HotClickKeyDown + " + " + lShortcut.HotClickType;
					break;
				case "hotzone":
					lItem.SubItems[1].Text = AppLanguage.Translate("shortcut", "hotZone");
					lItem.SubItems[2].Text = lShortcut.HotZonePos;
					break;
			}
		}

		/// <summary>
		/// Edits the shortcut in slot index through ShortcutForm. Only "submit" (OK) stores the
		/// dialog's values in the shortcut, and they are saved at once.
		/// </summary>
		private void EditShortcut(int index)
		{
			Shortcut lShortcut = Shortcuts.ShortcutList[index];

			// Global shortcuts are turned off while the modal dialog is open, so the keys pressed
			// in it are recorded rather than acted on.
			Shortcuts.Enabled(false);

			ShortcutForm frmShortcut = new ShortcutForm();
			frmShortcut.ShortcutType = lShortcut.Type;
			frmShortcut.HotKeyKey = lShortcut.HotKey;
			frmShortcut.HotKeyKeyVk = lShortcut.HotKeyVk;
			frmShortcut.HotClickType = lShortcut.HotClickType;
			frmShortcut.HotClickKeyDown = lShortcut.HotClickKeyDown;
			frmShortcut.HotClickDelay = lShortcut.HotClickDelay;
			frmShortcut.HotZonePosition = lShortcut.HotZonePos;
			frmShortcut.HotZoneDelay = lShortcut.HotZoneDelay;
			frmShortcut.HotZoneSize = lShortcut.HotZoneSize;
			frmShortcut.ShowDialog();

			// Any other FormState leaves the shortcut and its row unchanged, so the dialog's edits
			// are dropped. Dispose runs in both cases.
			if (frmShortcut.FormState == "submit")
			{
				lShortcut.Type = frmShortcut.ShortcutType;
				lShortcut.HotKey = frmShortcut.HotKeyKey;
				lShortcut.HotKeyVk = frmShortcut.HotKeyKeyVk;
				lShortcut.HotClickType = frmShortcut.HotClickType;
				lShortcut.HotClickKeyDown = frmShortcut.HotClickKeyDown;
				lShortcut.HotClickDelay = frmShortcut.HotClickDelay;
				lShortcut.HotZonePos = frmShortcut.HotZonePosition;
				lShortcut.HotZoneDelay = frmShortcut.HotZoneDelay;
				lShortcut.HotZoneSize = frmShortcut.HotZoneSize;
				UpdateShortcutRow(index);
				AppSettings.Save();
			}
			frmShortcut.Dispose();

			// Shortcuts are turned back on whether or not the dialog was submitted, because the
			// call above turned all of them off.
			Shortcuts.Enabled(true);
			lvwShortcuts.Focus();
		}

		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			// With no row selected there is nothing to edit, so only the focus goes back to the
			// list.
			if (lvwShortcuts.SelectedIndices.Count == 0)
			{
				lvwShortcuts.Focus();
				return;
			}
			EditShortcut(lvwShortcuts.SelectedIndices[0]);
		}

		/// <summary>
		/// The check box is the shortcut's on/off: it is stored in Active and takes effect at
		/// once, since the shortcuts are on while this page is shown.
		/// </summary>
		private void lvwShortcuts_ItemChecked(object sender, System.Windows.Forms.ItemCheckedEventArgs e)
		{
			if (m_runState == "firsttime") return;
			// e.Item.Index is the shortcut's slot, because SetUpForm adds the rows in slot order.
			Shortcut lShortcut = Shortcuts.ShortcutList[e.Item.Index];
			lShortcut.Active = e.Item.Checked;
			lShortcut.Enabled = e.Item.Checked;
		}

		private void chkShowTrayIcon_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_runState == "firsttime") return;
			AppSettings.ShowTrayIcon = chkShowTrayIcon.Checked;
			// The enabled state of chkShowBriefly is updated from the new setting before the
			// restart message is posted.
			UpdateControlState();
			Restart();
		}

		private void chkShowBriefly_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_runState == "firsttime") return;
			AppSettings.ShowBriefly = chkShowBriefly.Checked;
			Restart();
		}

		private void chkTraceToFile_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_runState == "firsttime") return;
			// As with the other two options, the new value is stored only in AppSettings here;
			// Restart saves it and asks the main window to restart.
			AppSettings.TraceToFile = chkTraceToFile.Checked;
			Restart();
		}

		/// <summary>
		/// The options are read only at the start: they are saved, and the main form restarts the
		/// program.
		/// </summary>
		private void Restart()
		{
			AppSettings.Save();
			// PostMessage queues the request and returns at once, so this handler finishes before
			// the main window acts on CWM_RESTART.
			Win32.Win32Windows.PostMessage(AppGlobal.Run.MainFormHwnd, CustomMessages.CWM_RESTART, 0, 0);
		}
	}
}
