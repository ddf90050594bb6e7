/*
 * A user control for editing one window list, either "black" or "white" as set through FormMode.
 * Each list lives in AppSettings as a string table of title, class and exe path rows, numbered
 * from 1 up to an End count. On the first Load the table is copied into a details list view with
 * one icon per row, and every add, delete or move writes the whole view back through SaveWinList.
 * A window is picked in one of two ways: from a WinSelectForm dialog, or by pressing on the target
 * picture and dragging. During a drag, WndProc passes mouse moves and the button-up to the finder
 * while m_findStarted is set, DoMouseMove outlines the root window under the cursor and fills the
 * title and class fields, and DoMouseUp ends the capture. UpdateControlState enables or greys
 * every control from the mode and the AppSettings enable flags.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using CustomControls;

namespace App {
	public class WindowListForm : System.Windows.Forms.UserControl {

#region "Designer generated code"

		#region "Designer class defs"
		/// <summary>
		/// Holds "firsttime" until the first Load has filled the list; Form_Load then switches it
		/// to "normal", so later Load events do not rebuild the view.
		/// </summary>
		private string m_runState = "firsttime";
		/// <summary>
		/// Decides which AppSettings table LoadWinList and SaveWinList use, and which enable flags
		/// UpdateControlState and StartWindowFind test; with any other value LoadWinList sees a
		/// null table with count 0 and shows an empty list.
		/// </summary>
		private string m_formMode = "";  // "black" or "white"
		private System.Windows.Forms.Label lblWinClass;
		private System.Windows.Forms.TextBox txtWinClass;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnMoveDown;
		private System.Windows.Forms.Button btnMoveUp;
		private System.Windows.Forms.Label lblWinTitle;
		private System.Windows.Forms.PictureBox picTargetBox;
		// enabled and disabled images for list view
		private System.Windows.Forms.ImageList m_enabledImages = new System.Windows.Forms.ImageList();
		/// <summary>
		/// Rebuilt by UpdateListviewImages as greyed copies in the same order as m_enabledImages,
		/// so an item's ImageIndex finds its matching icon whichever list the view currently shows.
		/// </summary>
		private System.Windows.Forms.ImageList m_disabledImages = new System.Windows.Forms.ImageList();
		private System.Windows.Forms.ListView lvwWindowList;
		private System.Windows.Forms.PictureBox picDisabled;
		private System.Windows.Forms.Button btnWindowsList;

		// column constants
		private const int m_cWinTitle = 1;
		private const int m_cWinClass = 2;
		private const int m_cWinExePath = 3;
		// member for image
		private string m_winTitle = "";
		/// <summary>
		/// The window currently picked, filled by the finder, the selection dialog or a click on a
		/// list row; AddWinItem and AddWinItemsDirect build new rows from these four fields, and
		/// btnAdd is enabled only while m_winClass is non-empty.
		/// </summary>
		private string m_winClass = "";
		private string m_winExePath = "";
		private System.Drawing.Image m_winIcon = null;
		/// <summary>
		/// Row count read from the settings table by the last LoadWinList and returned by
		/// ListCount; adds and deletes in the view do not change it.
		/// </summary>
		private int m_listCount = 0;
		private ImageTextbox txtWinTitle;
		private System.Windows.Forms.PictureBox picInfinity;
		#endregion
		#region "Member variables:"
		private bool m_findStarted = false;  // true: Mouse was pressed
		/// <summary>
		/// Root window that currently carries the finder's red outline, IntPtr.Zero when none;
		/// DoMouseMove repaints it to erase the outline before outlining another window, and
		/// DoMouseUp clears it.
		/// </summary>
		private IntPtr m_hLastFoundWnd = IntPtr.Zero;
		// resource images & cursor
		private System.Windows.Forms.Cursor m_curTarget = null;
		/// <summary>
		/// Cursor of the target picture, saved when a drag starts and restored by DoMouseUp.
		/// </summary>
		private System.Windows.Forms.Cursor m_curPrevious = null;
		private System.Drawing.Image m_targetBoxOn = null;
		/// <summary>
		/// Greyed copy of m_targetBoxOn built in SetUpForm and shown while the list is disabled;
		/// m_targetBoxOff is shown only while a drag is in progress.
		/// </summary>
		private System.Drawing.Image m_targetBoxOnDisabled = null;
		private System.Drawing.Image m_targetBoxOff = null;
		#endregion

		/// <summary>
		/// Paint styles are set before the child controls exist, and SetUpForm must follow
		/// InitializeComponent because it fills controls that InitializeComponent creates.
		/// </summary>
		public WindowListForm() {
			//
			// Required for Windows Form Designer support
			//
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			// These three lines stop panel flicker caused from mouse highlight
			UpdateStyles();
			InitializeComponent();  // generated code...
			SetUpForm();
		} // WindowListForm

		/// <summary>
		/// Creates, places and wires the child controls, including Load to Form_Load; images,
		/// translated captions and list columns are added afterwards by SetUpForm.
		/// </summary>
		private void InitializeComponent() {
			this.lblWinClass = new System.Windows.Forms.Label();
			this.txtWinClass = new System.Windows.Forms.TextBox();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.lblWinTitle = new System.Windows.Forms.Label();
			this.picTargetBox = new System.Windows.Forms.PictureBox();
			this.lvwWindowList = new System.Windows.Forms.ListView();
			this.picDisabled = new System.Windows.Forms.PictureBox();
			this.picInfinity = new System.Windows.Forms.PictureBox();
			this.txtWinTitle = new ImageTextbox();
			this.btnWindowsList = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblWinClass
			// 
			this.lblWinClass.BackColor = System.Drawing.SystemColors.Control;
			this.lblWinClass.Location = new System.Drawing.Point(8, 36);
			this.lblWinClass.Name = "lblWinClass";
			this.lblWinClass.Size = new System.Drawing.Size(64, 24);
			this.lblWinClass.TabIndex = 91;
			this.lblWinClass.Text = "Class";
			// 
			// txtWinClass
			// 
			this.txtWinClass.Location = new System.Drawing.Point(72, 32);
			this.txtWinClass.Name = "txtWinClass";
			this.txtWinClass.Size = new System.Drawing.Size(240, 20);
			this.txtWinClass.TabIndex = 1;
			this.txtWinClass.Text = "";
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(368, 88);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(32, 23);
			this.btnDelete.TabIndex = 5;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(368, 64);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(32, 23);
			this.btnAdd.TabIndex = 4;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Location = new System.Drawing.Point(368, 200);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(32, 23);
			this.btnMoveDown.TabIndex = 7;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Location = new System.Drawing.Point(368, 176);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(32, 23);
			this.btnMoveUp.TabIndex = 6;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// lblWinTitle
			// 
			this.lblWinTitle.BackColor = System.Drawing.SystemColors.Control;
			this.lblWinTitle.Location = new System.Drawing.Point(8, 12);
			this.lblWinTitle.Name = "lblWinTitle";
			this.lblWinTitle.Size = new System.Drawing.Size(64, 24);
			this.lblWinTitle.TabIndex = 81;
			this.lblWinTitle.Text = "Title";
			// 
			// picTargetBox
			// 
			this.picTargetBox.BackColor = System.Drawing.SystemColors.Control;
			this.picTargetBox.Location = new System.Drawing.Point(368, 8);
			this.picTargetBox.Name = "picTargetBox";
			this.picTargetBox.Size = new System.Drawing.Size(32, 32);
			this.picTargetBox.TabIndex = 80;
			this.picTargetBox.TabStop = false;
			this.picTargetBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picTargetBox_MouseDown);
			// 
			// lvwWindowList
			// 
			this.lvwWindowList.Location = new System.Drawing.Point(8, 64);
			this.lvwWindowList.Name = "lvwWindowList";
			this.lvwWindowList.Size = new System.Drawing.Size(352, 160);
			this.lvwWindowList.TabIndex = 3;
			this.lvwWindowList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvwWindowList_KeyDown);
			this.lvwWindowList.SelectedIndexChanged += new System.EventHandler(this.lvwWindowList_SelectedIndexChanged);
			// 
			// picDisabled
			// 
			this.picDisabled.Location = new System.Drawing.Point(160, 112);
			this.picDisabled.Name = "picDisabled";
			this.picDisabled.Size = new System.Drawing.Size(64, 64);
			this.picDisabled.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picDisabled.TabIndex = 93;
			this.picDisabled.TabStop = false;
			// 
			// picInfinity
			// 
			this.picInfinity.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.picInfinity.Location = new System.Drawing.Point(160, 120);
			this.picInfinity.Name = "picInfinity";
			this.picInfinity.Size = new System.Drawing.Size(64, 48);
			this.picInfinity.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picInfinity.TabIndex = 94;
			this.picInfinity.TabStop = false;
			// 
			// txtWinTitle
			// 
			this.txtWinTitle.BackColor = System.Drawing.SystemColors.Control;
			this.txtWinTitle.Location = new System.Drawing.Point(72, 8);
			this.txtWinTitle.Name = "txtWinTitle";
			this.txtWinTitle.Size = new System.Drawing.Size(240, 20);
			this.txtWinTitle.TabIndex = 0;
			this.txtWinTitle.TextString = "";
			this.txtWinTitle.Enter += new System.EventHandler(this.txtWinTitle_Enter);
			this.txtWinTitle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtWinTitle_KeyDown);
			// 
			// btnWindowsList
			// 
			this.btnWindowsList.Location = new System.Drawing.Point(320, 16);
			this.btnWindowsList.Name = "btnWindowsList";
			this.btnWindowsList.Size = new System.Drawing.Size(32, 23);
			this.btnWindowsList.TabIndex = 2;
			this.btnWindowsList.Click += new System.EventHandler(this.btnWindowsList_Click);
			// 
			// WindowListForm
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.btnWindowsList);
			this.Controls.Add(this.txtWinTitle);
			this.Controls.Add(this.picInfinity);
			this.Controls.Add(this.picDisabled);
			this.Controls.Add(this.lvwWindowList);
			this.Controls.Add(this.lblWinClass);
			this.Controls.Add(this.txtWinClass);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnMoveDown);
			this.Controls.Add(this.btnMoveUp);
			this.Controls.Add(this.lblWinTitle);
			this.Controls.Add(this.picTargetBox);
			this.Name = "WindowListForm";
			this.Size = new System.Drawing.Size(408, 240);
			this.Load += new System.EventHandler(this.Form_Load);
			this.ResumeLayout(false);

		}

#endregion

#region "Initialisation:"
		/// <summary>
		/// Loads every image from AppGlobal.Run.ImagesFolder; a missing file makes the Bitmap
		/// constructor throw, so construction of the whole control fails.
		/// </summary>
		private void SetUpForm() {
			SuspendLayout();
			// disabled stop sign
			picDisabled.BackColor = System.Drawing.SystemColors.Control;
			picDisabled.Image = new System.Drawing.Bitmap(AppGlobal.Run.ImagesFolder + "/disabled_64_256.bmp");
			picInfinity.BackColor = System.Drawing.SystemColors.Control;
			picInfinity.Image = new System.Drawing.Bitmap(AppGlobal.Run.ImagesFolder + "/infinity_64_256.bmp");
			// list view
			SetupWinList();
			lblWinTitle.Text = AppLanguage.Translate("windowlist", "title");
			txtWinTitle.BackColor = System.Drawing.SystemColors.ControlLightLight;
			lblWinClass.Text = AppLanguage.Translate("windowlist", "class");
			// The class can be set only by the finder, the dialog or a list selection, while the
			// title box stays editable because AddWinItem reads whatever title the user leaves in
			// it.
			txtWinClass.ReadOnly = true;
			// cursor
			m_curTarget = new System.Windows.Forms.Cursor(Win32.Win32Mouse.LoadCursorFromFile(AppGlobal.Run.ImagesFolder + "\\target.cur"));
			// target box images
			m_targetBoxOn = new Bitmap(AppGlobal.Run.ImagesFolder + "/targetboxon_32_256.ico");
			m_targetBoxOff = new Bitmap(AppGlobal.Run.ImagesFolder + "/targetboxoff_32_256.ico");
			// making a disabled image from an already loaded image
			Bitmap bmpOrig = new Bitmap(m_targetBoxOn);
			// Paints the icon normally, then draws the disabled rendering over it onto a same-size
			// bitmap; UpdateListviewImages greys the list icons the same way.
			Bitmap bmpDisabled = new Bitmap(bmpOrig.Width, bmpOrig.Height);  // always 16x16 16bpp
			Graphics g = Graphics.FromImage(bmpDisabled);
			g.DrawImage(bmpOrig, 0, 0);
			ControlPaint.DrawImageDisabled(g, bmpOrig, 0, 0, Color.Empty);
			g.Dispose();
			m_targetBoxOnDisabled = bmpDisabled;
			// load buttons (list window button)
			btnWindowsList.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/windows_16_256.ico");  // 256 colors
			// transfer image to button
			picTargetBox.Size = m_targetBoxOn.Size;
			picTargetBox.Image = m_targetBoxOn;
			// register Up/Down buttons
			btnAdd.Image = new System.Drawing.Bitmap(AppGlobal.Run.ImagesFolder + "/plus_16_256.ico");
			btnDelete.Image = new System.Drawing.Bitmap(AppGlobal.Run.ImagesFolder + "/minussign_16_256.ico");
			btnMoveUp.Image = new System.Drawing.Bitmap(AppGlobal.Run.ImagesFolder + "/arrowup_16_256.ico");
			btnMoveDown.Image = new System.Drawing.Bitmap(AppGlobal.Run.ImagesFolder + "/arrowdown_16_256.ico");

			ResumeLayout(false);
		}

		/// <summary>
		/// Creates three columns of width 0, in the order that the code relies on as Text,
		/// SubItems[1] and SubItems[2]; AdjustColumns later widens only the first two, so the exe
		/// path is stored in each row but stays hidden.
		/// </summary>
		private void SetupWinList() {
			// prepare list view
			lvwWindowList.AllowColumnReorder = false;
			lvwWindowList.CheckBoxes = false;
			lvwWindowList.FullRowSelect = true;
			lvwWindowList.GridLines = true;
			lvwWindowList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvwWindowList.HideSelection = false;
			lvwWindowList.LabelEdit = false;
			lvwWindowList.LabelWrap = false;
			lvwWindowList.MultiSelect = false;
			// The view starts on the enabled icons; UpdateControlState swaps in m_disabledImages
			// whenever the list is greyed.
			lvwWindowList.SmallImageList = m_enabledImages;
			lvwWindowList.Sorting = SortOrder.None;
			lvwWindowList.View = View.Details;
			string strTitle = AppLanguage.Translate("windowlist", "title");
			string strClass = AppLanguage.Translate("windowlist", "class");
			lvwWindowList.Columns.Add(strTitle, 0, HorizontalAlignment.Left);
			lvwWindowList.Columns.Add(strClass, 0, HorizontalAlignment.Left);
			lvwWindowList.Columns.Add("ExePath", 0, HorizontalAlignment.Left);
			lvwWindowList.Items.Clear();
		}
#endregion
#region "Message handlers / dispatchers:"
		/// <summary>
		/// Mouse move and left button up are eaten here only while a drag is under way; else the
		/// page handles them as usual.
		/// </summary>
		protected override void WndProc(ref Message m) {
			// SetCapture in StartWindowFind sends mouse input to this control even while the
			// cursor is over other windows, so during a drag every move and the final button-up
			// arrive here.
			bool boolMsgHandled = false;
			switch (m.Msg) {
				case (int)Win32.Win32Windows.WM.MOUSEMOVE:
					boolMsgHandled = m_findStarted;
					if (m_findStarted) DoMouseMove();
					break;
				case (int)Win32.Win32Windows.WM.LBUTTONUP:
					boolMsgHandled = m_findStarted;
					if (m_findStarted) DoMouseUp();
					break;
			}
			// A handled message is answered with zero and kept away from base.WndProc, so the
			// normal mouse handling of the control does not run during a drag.
			if (boolMsgHandled) {
				m.Result = IntPtr.Zero;
			} else base.WndProc(ref m);
		} // WndProc
#endregion

#region "Form events:"
		/// <summary>
		/// FormMode must already be set when Load fires, because LoadWinList reads m_formMode to
		/// pick its table.
		/// </summary>
		private void Form_Load(System.Object sender, System.EventArgs e) {
			if (m_runState == "firsttime") {
				LoadWinList();
				m_runState = "normal";
				UpdateControlState();
			}
		}
#endregion

		/// <summary>
		/// Write-only and does not reload the view, so it only takes effect if it is set before the
		/// control's first Load.
		/// </summary>
		public string FormMode {  // "black" or "white"
			set {
				m_formMode = value;
			}
		}

		public int ListCount {
			get {
				return m_listCount;
			}
		}

		/// <summary>
		/// Rebuilds the view from the settings table, rows 1 through End, with row 0 never read.
		/// For example, End = 2 gives items 0 and 1 with icons 0 and 1. A blank title is shown as
		/// the translated "any" text, which SaveWinList turns back into "".
		/// </summary>
		private void LoadWinList() {
			string[,] s = null;
			int intEnd = 0;
			switch (m_formMode) {
				case "black":
					s = AppSettings.WinBlackList;
					intEnd = AppSettings.WinBlackListEnd;
					break;
				case "white":
					s = AppSettings.WinWhiteList;
					intEnd = AppSettings.WinWhiteListEnd;
					break;
			}
			m_listCount = intEnd;
			lvwWindowList.Items.Clear();
			// Items and icons are cleared together, so each row's ImageIndex equals its position
			// in add order.
			m_enabledImages.Images.Clear();
			// get to work
			if (intEnd > 0) {
				// Loop runs i = 1..intEnd inclusive, matching the 1-based rows that SaveWinList
				// writes.
				for (int i = 1; i < intEnd + 1; i++) {
					Debug.WriteLine("LoadWinList: " + i);
					string strTitle = s[i, ListedWindows.Title];
					string strClass = s[i, ListedWindows.ClassName];
					string strExePath = s[i, ListedWindows.ExePath];
					// Trim makes a title of only spaces count as blank.
					if (strTitle.Trim() == "") strTitle = AppLanguage.Translate("windowlist", "any");
					Image winIcon = Windows.GetWinExeIcon(strClass, strExePath);
					System.Windows.Forms.ListViewItem listItem = new System.Windows.Forms.ListViewItem(strTitle);
					listItem.SubItems.Add(strClass);
					listItem.SubItems.Add(strExePath);
					m_enabledImages.Images.Add(winIcon);
					listItem.ImageIndex = m_enabledImages.Images.Count - 1;
					lvwWindowList.Items.Add(listItem);
				}
			}
			// Widths are set after the rows are in, because whether a vertical scroll bar appears
			// depends on how many rows there are.
			AdjustColumns();
			UpdateListviewImages();
		} // LoadWinList

		private void AdjustColumns() {
			// First column is fixed at 180. The second gets the rest of the view width minus a
			// platform-dependent offset, larger when the view's style carries the vertical scroll
			// bit. For example, a 352-wide view on "XP" gives 352-180-21 = 151 with the bar and
			// 352-180-4 = 168 without it. A platform string not listed leaves the second column's
			// width unchanged.
			lvwWindowList.Columns[0].Width = 180;
			// scrollable style bit set?
			if ((Win32.Win32Windows.GetWindowLong(lvwWindowList.Handle, Win32.Win32Windows.GWL.STYLE) & (uint)Win32.Win32Windows.WS_STYLE.VSCROLL) != 0)
				// yes, this is a vertical scroll bar present
				switch (AppGlobal.Run.Platform) {
				case "2000": 
					lvwWindowList.Columns[1].Width = lvwWindowList.Width - lvwWindowList.Columns[0].Width - 20;
					break;
				case "XP":
				case "2003":
					lvwWindowList.Columns[1].Width = lvwWindowList.Width - lvwWindowList.Columns[0].Width - 21;
					break;
				}
			else
				// non-scrolling list
				switch (AppGlobal.Run.Platform) {
				case "2000": 
					lvwWindowList.Columns[1].Width = lvwWindowList.Width - lvwWindowList.Columns[0].Width - 4;
					break;
				case "XP":
				case "2003":
					lvwWindowList.Columns[1].Width = lvwWindowList.Width - lvwWindowList.Columns[0].Width - 4;
					break;
				}
		} // AdjustColumns
		
		/// <summary>
		/// Writes the view back into the table as rows 1..Items.Count and sets End to that count.
		/// For example, three rows with the middle one titled "any" become rows 1-3, with row 2's
		/// title "". Rows past the new End keep their old strings, and only End marks where the
		/// list stops.
		/// </summary>
		private void SaveWinList() {
			string[,] s = null;
			int intEnd = 0;
			switch (m_formMode) {
				case "black":
					s = AppSettings.WinBlackList;
					intEnd = AppSettings.WinBlackListEnd;
					break;
				case "white":
					s = AppSettings.WinWhiteList;
					intEnd = AppSettings.WinWhiteListEnd;
					break;
			}
			// clear list
			intEnd = 0;
			// The table must already have room for Items.Count rows, since this method only writes
			// into it and never resizes it.
			if (lvwWindowList.Items.Count > 0) {
				for (int i = 0; i < lvwWindowList.Items.Count; i++) {
					System.Windows.Forms.ListViewItem listItem = lvwWindowList.Items[i];
					string strTitle = listItem.Text;
					string strClass = listItem.SubItems[1].Text;
					string strExePath = listItem.SubItems[2].Text;
					// Reverses LoadWinList's blank-to-"any" mapping; a real title equal to that
					// translated text is also saved as blank.
					if (strTitle == AppLanguage.Translate("windowlist", "any")) strTitle = "";
					intEnd++;
					s[intEnd, ListedWindows.Title] = strTitle;
					s[intEnd, ListedWindows.ClassName] = strClass;
					s[intEnd, ListedWindows.ExePath] = strExePath;
				}
			}
			// The table and the new End are stored back under the same mode that chose them above.
			switch (m_formMode) {
				case "black":
					AppSettings.WinBlackList = s;
					AppSettings.WinBlackListEnd = intEnd;
					break;
				case "white":
					AppSettings.WinWhiteList = s;
					AppSettings.WinWhiteListEnd = intEnd;
					break;
			} // switch
		} // SaveWinList

		public void UpdateControlState() {
				// disabled state
				bool boolTrue = true; // anal way to get rid of compiler warning!
			// The list is enabled in white mode when the white list is on, or in black mode when
			// the black list is on and HideAllActiveWins is off; the non-short-circuit & and |
			// evaluate every operand but give the same result as && and ||.
			if ((m_formMode == "white" & AppSettings.WhiteListEnabled == boolTrue)
				| (m_formMode == "black" & AppSettings.BlackListEnabled == boolTrue
				& m_formMode == "black" & !AppSettings.HideAllActiveWins)) {
				// enabled state: focus window finder
				btnWindowsList.Enabled = true;
				// DisplayWindowInfo calls this method in the middle of a drag, so the off image is
				// kept while m_findStarted is set.
				if (!m_findStarted) picTargetBox.Image = m_targetBoxOn;
				lvwWindowList.Scrollable = true;
				lvwWindowList.ForeColor = System.Drawing.SystemColors.WindowText;
				lvwWindowList.SmallImageList = m_enabledImages;
				lvwWindowList.Refresh();
				picDisabled.Visible = false;
				picInfinity.Visible = false;
				txtWinTitle.Enable();
			} else {
				// disabled state: set all controls to undefined
				txtWinTitle.Icon = null;
				// In the disabled state the picked window is blanked from the fields, but
				// m_winTitle and the other pick fields keep their values.
				txtWinTitle.TextString = "";
				txtWinTitle.Disable();
				txtWinClass.Text = "";
				btnWindowsList.Enabled = false;
				picTargetBox.Image = m_targetBoxOnDisabled;
				lvwWindowList.Scrollable = false;
				// Dropping the selection makes the selection handler see no selected item, and it
				// returns at once.
				if (lvwWindowList.SelectedIndices.Count > 0) lvwWindowList.Items[lvwWindowList.SelectedIndices[0]].Selected = false;
				lvwWindowList.ForeColor = System.Drawing.SystemColors.GrayText;
				lvwWindowList.SmallImageList = m_disabledImages;
				lvwWindowList.Refresh();
				picDisabled.Visible = false;
				picInfinity.Visible = false;
				// The stop picture shows when the list itself is switched off; the infinity
				// picture shows only in black mode when HideAllActiveWins is on.
				if ((m_formMode == "white" & !AppSettings.WhiteListEnabled)
					| (m_formMode == "black" & !AppSettings.BlackListEnabled)) picDisabled.Visible = true;
				else if (m_formMode == "black" & AppSettings.HideAllActiveWins == boolTrue) picInfinity.Visible = true;
				// disable buttons
				btnAdd.Enabled = false;
				btnDelete.Enabled = false;
				btnMoveUp.Enabled = false;
				btnMoveDown.Enabled = false;
				return;
			}
			// enabled state: set into motion
			if (m_winClass != "") btnAdd.Enabled = true; else btnAdd.Enabled = false;
			// Delete and the move buttons are enabled whenever any row exists, even with nothing
			// selected; their handlers return early when there is no selection.
			if (lvwWindowList.Items.Count > 0) {
				btnDelete.Enabled = true;
				btnMoveUp.Enabled = true;
				btnMoveDown.Enabled = true;
			} else {
				btnDelete.Enabled = false;
				btnMoveUp.Enabled = false;
				btnMoveDown.Enabled = false;
			}
			// The early return in the disabled branch means this button logic and this Refresh run
			// only in the enabled state.
			Refresh();
		} // UpdateControlState

		/// <summary>
		/// Makes greyed copies of every enabled icon in the same order; with no rows it returns at
		/// once and keeps the previous disabled list.
		/// </summary>
		public void UpdateListviewImages() {
			// do not update ImageLists if cursor icon is selected in listview,
			// ie don't store any cursor icons in ImageLists (scalability to 32x32 pixels might change in the future)!
			if (lvwWindowList.Items.Count == 0) return;
			// The greyed copies are made from the enabled list, whichever list the view shows now.
			m_disabledImages = new System.Windows.Forms.ImageList();
			for (int i = 0; i < m_enabledImages.Images.Count; i++) {
				Image imgWinIconOld = m_enabledImages.Images[i];
				Bitmap bmpOrig = new Bitmap(imgWinIconOld);
				Bitmap bmpDisabled = new Bitmap(bmpOrig.Width, bmpOrig.Height);  // always 16x16 16bpp
				Graphics g = Graphics.FromImage(bmpDisabled);
				g.DrawImage(bmpOrig, 0, 0);
				ControlPaint.DrawImageDisabled(g, bmpOrig, 0, 0, Color.Empty);
				g.Dispose();
				m_disabledImages.Images.Add(bmpDisabled);
			}
			// a greyed view shows the new copies
			if (lvwWindowList.SmallImageList != m_enabledImages) lvwWindowList.SmallImageList = m_disabledImages;
		}  // UpdateListviewImages

		/// <summary>
		/// An empty title box means no window has been picked yet, so focus moves straight on to
		/// the dialog button.
		/// </summary>
		private void txtWinTitle_Enter(System.Object sender, System.EventArgs e) {
			if (txtWinTitle.TextString == "") btnWindowsList.Focus();
		}

		/// <summary>
		/// Enter in the title box adds the picked window exactly as btnAdd does, taking any title
		/// the user has edited.
		/// </summary>
		private void txtWinTitle_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e) {
			// ENTER simulation
			switch (e.KeyValue) {
				case (int)(Keys.Enter):
					AddWinItem();
					break;
			}
		}

		/// <summary>
		/// Copies the selected row into the pick fields and the edit boxes. A row without an image
		/// index keeps the previous m_winIcon. UpdateControlState then enables Add, because the
		/// row's class is non-empty.
		/// </summary>
		private void lvwWindowList_SelectedIndexChanged(System.Object sender, System.EventArgs e) {
			if (lvwWindowList.SelectedIndices.Count == 0) return;
			System.Windows.Forms.ListViewItem listItem = lvwWindowList.SelectedItems[0];
			m_winTitle = listItem.Text;
			m_winClass = listItem.SubItems[1].Text;
			m_winExePath = listItem.SubItems[2].Text;
			if (listItem.ImageIndex != -1) m_winIcon = m_enabledImages.Images[listItem.ImageIndex];
			txtWinTitle.Icon = m_winIcon;
			txtWinTitle.TextString = m_winTitle;
			txtWinClass.Text = m_winClass;
			UpdateControlState();
		}
		/// <summary>
		/// Delete removes the selected row; F5 saves the view and reloads it from the table, which
		/// rebuilds the icon lists from the exe paths.
		/// </summary>
		private void lvwWindowList_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e) {
			switch (e.KeyValue) {
				case (int)(Keys.Delete):
					DeleteWinItem();
					break;
				case (int)(Keys.F5):
					SaveWinList();
					LoadWinList();
					break;
			}
		}
		#region "Control events:"
		private void btnAdd_Click(System.Object sender, System.EventArgs e) {
			AddWinItem();  // Windows function
		}
		
		/// <summary>
		/// Adds the picked window as a new last row, saves the list and selects the new row.
		/// </summary>
		private void AddWinItem() {
			bool boolTrue = true;
			// A blank title becomes the translated "any" text before the duplicate check, so it
			// matches listed rows that show a blank title the same way.
			m_winTitle = txtWinTitle.TextString;
			if (m_winTitle.Trim() == "") m_winTitle = AppLanguage.Translate("windowlist", "any");
			// A class is required; without one only a message is shown and nothing is added.
			if (m_winClass.Trim() == "") MessageBox.Show(AppLanguage.Translate("windowlist", "windowMustBeChosen"), AppLanguage.Translate("windowlist", "addWindow"));
			else {
				// window class MUST be chosen, title optional
				string strCheckTitle = "";
				string strCheckClass = "";
				// compare against present listbox strings
				int intEnd = lvwWindowList.Items.Count;
				// A duplicate is a row with the same class and the same shown title; the same
				// class with a different title is allowed.
				if (intEnd > 0) {
					for (int i = 0; i < intEnd; i++) {
						strCheckTitle = lvwWindowList.Items[i].Text;
						strCheckClass = lvwWindowList.Items[i].SubItems[1].Text;
						if (strCheckClass == m_winClass & strCheckTitle == m_winTitle) {
							MessageBox.Show(AppLanguage.Translate("windowlist", "windowAlreadyInList"), AppLanguage.Translate("windowlist", "addWindow"));
							return;  // duplicate entry found, cancel
						}
					}
				}
				// else, end of loop, add to list
				bool boolAdded = false;
				bool boolGeneric = false;
				if (m_winTitle == "") boolGeneric = true;
				intEnd = lvwWindowList.Items.Count;
				if (intEnd > 0) {
					for (int i = 0; i < intEnd; i++) {
						strCheckTitle = lvwWindowList.Items[i].Text;
						strCheckClass = lvwWindowList.Items[i].SubItems[1].Text;
						if (strCheckClass == m_winClass) {
							boolAdded = false;
							if (strCheckTitle == "") boolGeneric = true;
						}
					}
				}
				if (boolAdded == boolTrue & boolGeneric == boolTrue) {
					string strText;
					if (m_winTitle == "") strText = AppLanguage.Translate("windowlist", "thisWindowWillOverrride");
					else strText = AppLanguage.Translate("windowlist", "genericWindowWillOverrride");
					DialogResult dlgResult = MessageBox.Show(strText, AppLanguage.Translate("windowlist", "windowAlreadyInList"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
					switch (dlgResult) {
						case DialogResult.Cancel:
							return;
					}
				} // if
				// create new item to add
				System.Windows.Forms.ListViewItem listItem = new System.Windows.Forms.ListViewItem(m_winTitle, -1);
				listItem.SubItems.Add(m_winClass);
				listItem.SubItems.Add(m_winExePath);
				m_enabledImages.Images.Add(m_winIcon);
				int intImageIndex = m_enabledImages.Images.Count - 1;
				lvwWindowList.Items.Add(listItem);
				listItem.ImageIndex = intImageIndex;
				Debug.WriteLine("listItem.ImageIndex: " + lvwWindowList.Items[lvwWindowList.Items.Count - 1].ImageIndex);
				UpdateListviewImages();
				lvwWindowList.Refresh();
				// The list is saved before the new row is selected; selecting it fires the
				// selection handler, which reloads the pick fields from that row.
				SaveWinList();
				int intNew = lvwWindowList.Items.Count - 1;
				lvwWindowList.Items[intNew].Selected = true;
				lvwWindowList.Items[intNew].EnsureVisible();
				// adjust column width
				AdjustColumns();
				UpdateControlState();
			}
		} // AddWinItem

		// Direct add of item(s) - used by other button only on the window list
		// assume we verified duplicates and added class for icon support on incoming item
		private void AddWinItemsDirect() {
			// Appends the current pick fields as a row with no blank-title mapping and no class
			// check. A duplicate skips only this window, so btnWindowsList_Click's loop continues
			// with the next one.
			string strCheckTitle = "";
			string strCheckClass = "";
			// compare against present listbox strings
			int intEnd = lvwWindowList.Items.Count;
			if (intEnd > 0) {
				for (int i = 0; i < intEnd; i++) {
					strCheckTitle = lvwWindowList.Items[i].Text;
					strCheckClass = lvwWindowList.Items[i].SubItems[1].Text;
					if (strCheckClass == m_winClass & strCheckTitle == m_winTitle) {
						MessageBox.Show("Window already added to list.");
						return;  // duplicate entry found, cancel
					}
				}
			}
			// create new item to add
			System.Windows.Forms.ListViewItem listItem = new System.Windows.Forms.ListViewItem(m_winTitle, -1);
			listItem.SubItems.Add(m_winClass);
			listItem.SubItems.Add(m_winExePath);
			m_enabledImages.Images.Add(m_winIcon);
			int intImageIndex = m_enabledImages.Images.Count - 1;
			lvwWindowList.Items.Add(listItem);
			listItem.ImageIndex = intImageIndex;
			Debug.WriteLine("listItem.ImageIndex: " + lvwWindowList.Items[lvwWindowList.Items.Count - 1].ImageIndex);
			UpdateListviewImages();
			lvwWindowList.Refresh();
			SaveWinList();
			int intNew = lvwWindowList.Items.Count - 1;
			lvwWindowList.Items[intNew].Selected = true;
			lvwWindowList.Items[intNew].EnsureVisible();
			// adjust column width
			AdjustColumns();
			UpdateControlState();
		} // AddWinItemsDirect

		private void btnDelete_Click(System.Object sender, System.EventArgs e) {
			DeleteWinItem();
		} // btnDelete_Click

		/// <summary>
		/// Deletes the selected row and selects a neighbour, chosen before the removal: the next
		/// row, or the previous one when the last row goes. For example, with three rows, deleting
		/// index 2 selects index 1, and deleting index 0 selects the old index 1. The row's icon
		/// stays in the ImageList, so the other rows' ImageIndex values remain correct.
		/// </summary>
		private void DeleteWinItem() {
			if (lvwWindowList.SelectedItems.Count == 0) return;  // nothing highlighted to delete
			int intIndexTarget = lvwWindowList.SelectedIndices[0];
			// save for new listindex
			System.Windows.Forms.ListViewItem listItem = null;
			bool boolFollower = true;
			// A single remaining row has no neighbour, so after deleting it nothing is selected.
			if (intIndexTarget == 0) {
				if (intIndexTarget == lvwWindowList.Items.Count - 1) boolFollower = false; else listItem = lvwWindowList.Items[intIndexTarget + 1];
			} else if (intIndexTarget == lvwWindowList.Items.Count - 1) listItem = lvwWindowList.Items[intIndexTarget - 1]; else listItem = lvwWindowList.Items[intIndexTarget + 1];
			lvwWindowList.Items[intIndexTarget].Remove();
			if (boolFollower) {
				listItem.Selected = true;
				listItem.EnsureVisible();
			}
			lvwWindowList.Refresh();
			SaveWinList();
		} // DeleteWinItem

		/// <summary>
		/// Moves by swapping the contents of two rows (title, class, path and image index) rather
		/// than the ListViewItem objects. For example, with index 2 selected, rows 1 and 2 trade
		/// contents and index 1 becomes selected; single selection drops the old one.
		/// </summary>
		private void btnMoveUp_Click(System.Object sender, System.EventArgs e) {
			if (lvwWindowList.Items.Count < 2) return;  // nothing to move
			if (lvwWindowList.SelectedIndices.Count == 0) return; // nothing highlighted
			int intTargetIndex = lvwWindowList.SelectedIndices[0];
			System.Windows.Forms.ListViewItem listItem = lvwWindowList.Items[intTargetIndex];
			string strTitle = listItem.Text;
			string strClass = listItem.SubItems[1].Text;
			string strExePath = listItem.SubItems[2].Text;
			int intImageIndex = listItem.ImageIndex;
			if (intTargetIndex == 0) return; // can't move up further
			int intFollower = intTargetIndex - 1;
			System.Windows.Forms.ListViewItem listItemFollower = lvwWindowList.Items[intFollower];
			string strFolTitle = listItemFollower.Text;
			string strFolClass = listItemFollower.SubItems[1].Text;
			string strFolExePath = listItemFollower.SubItems[2].Text;
			int intFolImageIndex = listItemFollower.ImageIndex;
			// The title, class, path and image index are all swapped, so a row's icon keeps
			// following its window.
			listItem.Text = strFolTitle;
			listItem.SubItems[1].Text = strFolClass;
			listItem.SubItems[2].Text = strFolExePath;
			listItem.ImageIndex = intFolImageIndex;
			listItemFollower.Text = strTitle;
			listItemFollower.SubItems[1].Text = strClass;
			listItemFollower.SubItems[2].Text = strExePath;
			listItemFollower.ImageIndex = intImageIndex;
			lvwWindowList.Items[intFollower].Selected = true;
			lvwWindowList.Items[intFollower].EnsureVisible();
			lvwWindowList.Refresh();
			SaveWinList();
		} // btnMoveUp_Click

		/// <summary>
		/// Mirror of btnMoveUp_Click, swapping the row with the one below and stopping at the last
		/// row.
		/// </summary>
		private void btnMoveDown_Click(System.Object sender, System.EventArgs e) {
			if (lvwWindowList.Items.Count < 2) return;  // nothing to move
			if (lvwWindowList.SelectedIndices.Count == 0) return; // nothing highlighted
			int intTargetIndex = lvwWindowList.SelectedIndices[0];
			System.Windows.Forms.ListViewItem listItem = lvwWindowList.Items[intTargetIndex];
			string strTitle = listItem.Text;
			string strClass = listItem.SubItems[1].Text;
			string strExePath = listItem.SubItems[2].Text;
			int intImageIndex = listItem.ImageIndex;
			if (intTargetIndex == lvwWindowList.Items.Count - 1) return; // can't move down further
			int intFollower = intTargetIndex + 1;
			System.Windows.Forms.ListViewItem listItemFollower = lvwWindowList.Items[intFollower];
			string strFolTitle = listItemFollower.Text;
			string strFolClass = listItemFollower.SubItems[1].Text;
			string strFolExePath = listItemFollower.SubItems[2].Text;
			int intFolImageIndex = listItemFollower.ImageIndex;
			listItem.Text = strFolTitle;
			listItem.SubItems[1].Text = strFolClass;
			listItem.SubItems[2].Text = strFolExePath;
			listItem.ImageIndex = intFolImageIndex;
			listItemFollower.Text = strTitle;
			listItemFollower.SubItems[1].Text = strClass;
			listItemFollower.SubItems[2].Text = strExePath;
			listItemFollower.ImageIndex = intImageIndex;
			lvwWindowList.Items[intFollower].Selected = true;
			lvwWindowList.Items[intFollower].EnsureVisible();
			lvwWindowList.Refresh();
			SaveWinList();
		} // btnMoveDown_Click

		/// <summary>
		/// Shortcuts are off while the modal dialog is open. A FormState still at "default" means
		/// the dialog closed without a submit, and nothing changes.
		/// </summary>
		private void btnWindowsList_Click(System.Object sender, System.EventArgs e) {
			Shortcuts.Enabled(false);
			WinSelectForm windowsList = new WinSelectForm();
			windowsList.FormState = "default";
			windowsList.ShowDialog();
			Shortcuts.Enabled(true);
			// After a "submit" the dialog has set FormState and the selected window's data, which
			// is read here before it is disposed.
			switch (windowsList.FormState) {
				case "default":
					windowsList.Dispose();
					return;
				case "submit":
					// AllWindows list was saved
					if (AppSettings.FilterWindows) {
						// get all associated windows for selected window
						IntPtr hwndOrigin = windowsList.Hwnd;
						IntPtr hwndOwner = Win32.Win32Windows.GetWindow(hwndOrigin, (uint)Win32.Win32Windows.WindowRelationship.Owner);
						// A window with no owner is treated as its own owner when its associated
						// windows are gathered.
						if (hwndOwner == IntPtr.Zero) hwndOwner = hwndOrigin;
						Windows.GetAssociatedWindows(hwndOrigin, hwndOwner);
						// add exe icons from associated windows
						for (int i = 1; i < WindowsLists.AssociatedWindowsEnd + 1; i++) {
							// AssociatedWindows is a 1-based string table that stores each handle
							// as text, so the handle is converted back before the window's exe
							// path is looked up.
							IntPtr hwndWin = (IntPtr)Convert.ToInt32(WindowsLists.AssociatedWindows[i, TaskbarWindows.Hwnd]);
							m_winTitle = WindowsLists.AssociatedWindows[i, TaskbarWindows.Title];
							m_winClass = WindowsLists.AssociatedWindows[i, TaskbarWindows.ClassName];
							m_winExePath = Windows.GetWinExePath(hwndWin);
							m_winIcon = Windows.GetWinExeIcon(m_winClass, m_winExePath);
							AddWinItemsDirect();
						}
						// MoveToStart() also provides GetFocus
						txtWinTitle.MoveToStart();
						Focus();
					} else {
						// Without window filtering, the chosen window only fills the fields, and
						// the user confirms it with Add or Enter.
						m_winTitle = windowsList.SelectedTitle;
						m_winClass = windowsList.SelectedClass;
						m_winExePath = windowsList.WinExePath;
						m_winIcon = windowsList.SelectedIcon;
						txtWinTitle.Icon = m_winIcon;
						txtWinTitle.TextString = m_winTitle;
						txtWinClass.Text = m_winClass;
						txtWinTitle.Enabled = true;
						btnAdd.Enabled = true;
						txtWinTitle.MoveToStart();
						Focus();
					}
					windowsList.Dispose();
					break;
			} // switch
			windowsList.Dispose();
		}  // btnWindowsList_Click

		private void picTargetBox_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e) {
			// StartWindowFind
			StartWindowFind();
		} // picTargetBox_MouseDown

		/// <summary>
		/// Starts a finder drag under the same enable rules as UpdateControlState; when the current
		/// list is disabled, pressing on the target does nothing.
		/// </summary>
		private void StartWindowFind() {
			// no operation if black list not activated or windows finder not available
			switch (m_formMode) {
				// A black list with HideAllActiveWins on also blocks the finder, matching the
				// infinity state of the control.
				case "black":
					if (!AppSettings.BlackListEnabled | AppSettings.HideAllActiveWins) return;
					break;
				case "white":
					if (!AppSettings.WhiteListEnabled) return;
					break;
			}
			// Shortcuts stay off until DoMouseUp switches them back on.
			Shortcuts.Enabled(false);
			m_findStarted = true;
			picTargetBox.Image = m_targetBoxOff;
			m_curPrevious = picTargetBox.Cursor;
			Win32.Win32Mouse.SetCursor(m_curTarget.Handle);  // Set cursor item into inverted colors icon only (not into my cursor item yet, strangely!)
			// The capture routes every mouse move and the button-up to WndProc, even outside this
			// control, until ReleaseCapture in DoMouseUp.
			Win32.Win32Windows.SetCapture(Handle);
		} // StartWindowFind
		#endregion
#region "Window finder main subroutine handlers:"
		// Called by mouse up to finalize window find
		private void DoMouseUp() {
			// Shortcuts are re-enabled before the try block, so they return even if a later step
			// throws.
			Shortcuts.Enabled(true);
			try {
				// refresh last found window so our borders get erased
				if (m_hLastFoundWnd != IntPtr.Zero) RefreshWindow(m_hLastFoundWnd);
				m_hLastFoundWnd = IntPtr.Zero;
				Win32.Win32Windows.ReleaseCapture();
				Win32.Win32Mouse.SetCursor(m_curPrevious.Handle);
				picTargetBox.Image = m_targetBoxOn;
				m_findStarted = false;
				// give focus to title textbox if there is one!
				if (txtWinTitle.Enabled) {
					txtWinTitle.MoveToStart();
					Focus();
				}
			} catch (Exception e) {
				MessageBox.Show("Exception occurred in DoMouseUp(): " + e.ToString());
			}
		}  // DoMouseUp

		// Called by mouse move to highlight parent window under the cursor
		private void DoMouseMove() {
			// Finds the root window under the cursor, draws an outline around it and shows its
			// details.
			try {
				Win32.Win32Struct.POINT pointInitial = new Win32.Win32Struct.POINT();
				// GetCursorPos gives screen coordinates, which WindowFromPoint expects.
				Win32.Win32Mouse.GetCursorPos(ref pointInitial);  // with system cursor also!
				IntPtr hWndChild = IntPtr.Zero;
				// Get window handle from cursor point: system cursor (can also include class info here?)
				hWndChild = Win32.Win32Windows.WindowFromPoint(pointInitial);
				// No window at the point, or an invisible one, leaves the current outline and
				// fields as they are.
				if (hWndChild == IntPtr.Zero) return;
				// ignore this feedback if its invisible
				bool boolIsVis = Win32.Win32Windows.IsWindowVisible(hWndChild);
				if (!boolIsVis) return;
				// Search up to the root window
				IntPtr hWndLastCheck = Win32.Win32Windows.GetAncestor(hWndChild, (uint)Win32.Win32Windows.GetAncestorFlags.GA_ROOT);
				// just redraw last found, don't erase and draw again - risk of flicker
				if (hWndLastCheck == m_hLastFoundWnd) {
					// The same root window is only outlined again, not repainted first, so the
					// outline is restored if the window has painted over it without flicker.
					DrawFocusRects(hWndLastCheck);
					return;
				}
				// ignore special window like distinct popup menus??
				if (Windows.IsSpecialWindow(hWndLastCheck)) return;
				// else refresh this one, and service all procedures
				if (m_hLastFoundWnd != IntPtr.Zero) RefreshWindow(m_hLastFoundWnd);  // force relook at replacing last found window name in edit box
				// The new handle is stored so that the next change of window, or the mouse-up,
				// erases this outline.
				m_hLastFoundWnd = hWndLastCheck;  // collect new handle for next yet to be erased window name
				// Draw the focus rectangle
				DrawFocusRects(hWndLastCheck);
				// Show info about this window
				DisplayWindowInfo(hWndLastCheck);
			} catch (Exception e) {
				MessageBox.Show("Exception occurred in DoMouseMove(): " + e.ToString());
			}
		} // DoMouseMove

		/// <summary>
		/// Fills the pick fields from the window's title, class and exe path, and shows them;
		/// UpdateControlState then enables Add once the class is non-empty.
		/// </summary>
		private void DisplayWindowInfo(IntPtr hWnd) {
			m_winTitle = Windows.GetWindowTitle(hWnd);
			m_winClass = Windows.GetWindowClassName(hWnd);
			m_winExePath = Windows.GetWinExePath(hWnd);
			m_winIcon = Windows.GetWinExeIcon(m_winClass, m_winExePath);
			txtWinTitle.Icon = m_winIcon;
			txtWinTitle.TextString = m_winTitle;
			txtWinTitle.Refresh();
			txtWinClass.Text = m_winClass;
			UpdateControlState();
		}  // DisplayWindowInfo

		// Draw highlighting rects around win target
		private void DrawFocusRects(IntPtr hWnd) {
			// The pen is 14 wide for a maximized window and 6 wide otherwise; the rectangle is the
			// window's full screen rectangle including its frame.
			try {
				Win32.Win32Struct.WINDOWPLACEMENT place = new Win32.Win32Struct.WINDOWPLACEMENT();
				place.length = Marshal.SizeOf(place);
				Win32.Win32Windows.GetWindowPlacement(hWnd, ref place);
				bool boolMax = false;
				if (place.showCmd == (int)Win32.Win32Windows.ShowCmd.SW_SHOWMAXIMIZED) boolMax = true;
				int intPenSize;
				if (boolMax) intPenSize = 14; else intPenSize = 6;
				UInt32 penRGB = 255;  // red, format is bbggrr
				Win32.Win32Struct.RECT rect = new Win32.Win32Struct.RECT();
				Win32.Win32Windows.GetWindowRect(hWnd, ref rect);
				DrawRect(hWnd, rect, intPenSize, penRGB);
			} catch (Exception e) {
				MessageBox.Show("Exception occurred in DrawFocusRects(): " + e.ToString());
			}
		}  // DrawFocusRects

		/// <summary>
		/// Draws into the window's own DC, so coordinates start at the window's top-left corner.
		/// For example, a rect of left 100, right 500, top 50 and bottom 350 gives a 400 by 300
		/// outline from 0,0. The null brush leaves the inside unfilled.
		/// </summary>
		private void DrawRect(IntPtr hWnd, Win32.Win32Struct.RECT rect, int penSize, uint penRGB) {
			try {
				IntPtr hPen = Win32.Win32Drawing.CreatePen(Convert.ToInt32(Win32.Win32Drawing.PenStyle.PS_SOLID), penSize, penRGB);
				IntPtr hBrush = Win32.Win32Drawing.GetStockObject(Convert.ToInt32(Win32.Win32Drawing.StockObjects.NULL_BRUSH));  // nullbrush
				// Without a DC nothing can be drawn, so the pen just created is deleted before
				// returning.
				IntPtr hDC = Win32.Win32Drawing.GetWindowDC(hWnd);
				if (hDC == IntPtr.Zero) { Win32.Win32Drawing.DeleteObject(hPen); return; }
				Win32.Win32Drawing.SelectObject(hDC, hPen);
				Win32.Win32Drawing.SelectObject(hDC, hBrush);
				// The outline is drawn straight into the other window's DC, so it stays until that
				// window repaints, which RefreshWindow forces.
				Win32.Win32Drawing.Rectangle(hDC, 0, 0, rect.Right - rect.Left, rect.Bottom - rect.Top);
				hBrush = IntPtr.Zero;
				Win32.Win32Drawing.ReleaseDC(hWnd, hDC);
				// the pen is ours (the brush is a stock object): once the DC is released it is deleted
				Win32.Win32Drawing.DeleteObject(hPen);
				hPen = IntPtr.Zero;
			} catch (Exception e) {
				MessageBox.Show("Exception occurred in DrawRect(): " + e.ToString());
			}
		}  // DrawRect

		// Redraw the specified window
		private void RefreshWindow(IntPtr hWnd) {
			// The handle is reduced to its root window, matching what DoMouseMove outlines.
			try {
				hWnd = Win32.Win32Windows.GetAncestor(hWnd, (uint)Win32.Win32Windows.GetAncestorFlags.GA_ROOT);
				// Erase, invalidate, frame, all children and update-now together make the whole
				// window, frame included, repaint at once and paint over the outline.
				Win32.Win32Windows.RedrawWindow(hWnd, IntPtr.Zero, IntPtr.Zero, (uint)(Win32.Win32Windows.RedrawWindowFlags.RDW_ERASE | Win32.Win32Windows.RedrawWindowFlags.RDW_INVALIDATE | Win32.Win32Windows.RedrawWindowFlags.RDW_INTERNALPAINT | Win32.Win32Windows.RedrawWindowFlags.RDW_FRAME | Win32.Win32Windows.RedrawWindowFlags.RDW_ALLCHILDREN | Win32.Win32Windows.RedrawWindowFlags.RDW_UPDATENOW));
			} catch (Exception e) {
				MessageBox.Show("Exception occurred in RefreshWindow(): " + e.ToString());
			}
		}  // RefreshWindow
#endregion

		/// <summary>
		/// Writes every row to the Debug output, which is compiled only into builds that define
		/// DEBUG.
		/// </summary>
		public void ListItems() {
			// dump contents of list view
			Debug.WriteLine("WindowListForm [LISTVIEW DUMP]");
			for (int i = 0; i < lvwWindowList.Items.Count; i++) {
				System.Windows.Forms.ListViewItem li = lvwWindowList.Items[i];
				Debug.WriteLine(i + ":");
				Debug.WriteLine("Title: " + li.Text);
				Debug.WriteLine("ClassName: " + li.SubItems[1].Text);
				Debug.WriteLine("ExePath: " + li.SubItems[2].Text);
			}
		} // ListItems

	} // WindowListForm

}
