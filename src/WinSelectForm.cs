using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CustomControls;

namespace App
{
	/// <summary>
	/// Summary description for WinSelectForm.
	/// </summary>
	public class WinSelectForm : Form
	{
		#region Private Constants
		
		// ListView column indices.
		private const int COLTITLE    = 0;
		private const int COLCLASS    = 1;
		private const int COLEXEPATH  = 2;
		private const int COLHWND     = 3;
		private const int COLOWNERWND = 4;
		private const int COLWINDOWS  = 5;

		#endregion Private Constants

		#region Private Fields
		
		/// <summary>
		/// This is "submit" once a window is chosen; otherwise it holds whatever the caller set
		/// through FormState, and is null by default.
		/// </summary>
		private string m_formState;

		/// <summary>
		/// This stays true until Form_Load has listed the windows once.
		/// </summary>
		private bool m_firstTimeRunning = true;

		private IntPtr m_winHwnd;
		private string m_winTitle;
		private string m_winClass;
		private string m_winExePath;
		private Image  m_winIcon;

		/// <summary>
		/// This is the root window currently outlined in red; Zero means none is outlined.
		/// </summary>
		private IntPtr m_hLastFoundWnd = IntPtr.Zero;

		private System.Windows.Forms.ListView lvwWindowList;
		private System.Windows.Forms.ImageList imlWinIcons;
		private System.Windows.Forms.Label lblSorting;
		private System.Windows.Forms.Panel pnlSorting;
		private System.Windows.Forms.RadioButton rdoSortByGroup;
		private System.Windows.Forms.RadioButton rdoSortAsc;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.CheckBox chkFilterWindows;
		private System.ComponentModel.IContainer components;

		#endregion Private Fields

		#region Constructor, Destructor
		public WinSelectForm()
		{
			// Use double buffering to reduce flicker.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.UpdateStyles();

			// This call is required by the Windows Form Designer.
			
			InitializeComponent();

			// This must run after InitializeComponent because it configures the controls that
			// method creates.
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
		
		#endregion Constructor, Destructor

		#region Methods

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lvwWindowList = new System.Windows.Forms.ListView();
			this.imlWinIcons = new System.Windows.Forms.ImageList(this.components);
			this.lblSorting = new System.Windows.Forms.Label();
			this.pnlSorting = new System.Windows.Forms.Panel();
			this.rdoSortByGroup = new System.Windows.Forms.RadioButton();
			this.rdoSortAsc = new System.Windows.Forms.RadioButton();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnSelect = new System.Windows.Forms.Button();
			this.chkFilterWindows = new System.Windows.Forms.CheckBox();
			this.pnlSorting.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvwWindowList
			// 
			this.lvwWindowList.Dock = System.Windows.Forms.DockStyle.Top;
			this.lvwWindowList.Location = new System.Drawing.Point(0, 0);
			this.lvwWindowList.Name = "lvwWindowList";
			this.lvwWindowList.Size = new System.Drawing.Size(434, 176);
			this.lvwWindowList.TabIndex = 30;
			this.lvwWindowList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvwWindowList_KeyDown);
			this.lvwWindowList.DoubleClick += new System.EventHandler(this.lvwWindowList_DoubleClick);
			this.lvwWindowList.SelectedIndexChanged += new System.EventHandler(this.lvwWindowList_SelectedIndexChanged);
			// 
			// imlWinIcons
			// 
			this.imlWinIcons.ImageSize = new System.Drawing.Size(16, 16);
			this.imlWinIcons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lblSorting
			// 
			this.lblSorting.BackColor = System.Drawing.SystemColors.Control;
			this.lblSorting.Location = new System.Drawing.Point(8, 184);
			this.lblSorting.Name = "lblSorting";
			this.lblSorting.Size = new System.Drawing.Size(72, 24);
			this.lblSorting.TabIndex = 106;
			this.lblSorting.Text = "Sorting:";
			// 
			// pnlSorting
			// 
			this.pnlSorting.BackColor = System.Drawing.Color.Silver;
			this.pnlSorting.Controls.Add(this.rdoSortByGroup);
			this.pnlSorting.Controls.Add(this.rdoSortAsc);
			this.pnlSorting.Location = new System.Drawing.Point(88, 184);
			this.pnlSorting.Name = "pnlSorting";
			this.pnlSorting.Size = new System.Drawing.Size(208, 16);
			this.pnlSorting.TabIndex = 110;
			// 
			// rdoSortByGroup
			// 
			this.rdoSortByGroup.BackColor = System.Drawing.SystemColors.Control;
			this.rdoSortByGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoSortByGroup.Location = new System.Drawing.Point(96, 0);
			this.rdoSortByGroup.Name = "rdoSortByGroup";
			this.rdoSortByGroup.Size = new System.Drawing.Size(88, 16);
			this.rdoSortByGroup.TabIndex = 110;
			this.rdoSortByGroup.Text = "By Group";
			this.rdoSortByGroup.CheckedChanged += new System.EventHandler(this.rdoSortByGroup_CheckedChanged);
			// 
			// rdoSortAsc
			// 
			this.rdoSortAsc.BackColor = System.Drawing.SystemColors.Control;
			this.rdoSortAsc.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rdoSortAsc.Location = new System.Drawing.Point(0, 0);
			this.rdoSortAsc.Name = "rdoSortAsc";
			this.rdoSortAsc.Size = new System.Drawing.Size(88, 16);
			this.rdoSortAsc.TabIndex = 109;
			this.rdoSortAsc.Text = "Ascending";
			this.rdoSortAsc.CheckedChanged += new System.EventHandler(this.rdoSortAsc_CheckedChanged);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(348, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 112;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnSelect
			// 
			this.btnSelect.Location = new System.Drawing.Point(268, 208);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(80, 23);
			this.btnSelect.TabIndex = 113;
			this.btnSelect.Text = "Select";
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// chkFilterWindows
			// 
			this.chkFilterWindows.BackColor = System.Drawing.SystemColors.Control;
			this.chkFilterWindows.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkFilterWindows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkFilterWindows.Location = new System.Drawing.Point(360, 184);
			this.chkFilterWindows.Name = "chkFilterWindows";
			this.chkFilterWindows.Size = new System.Drawing.Size(72, 24);
			this.chkFilterWindows.TabIndex = 114;
			this.chkFilterWindows.Text = "Filter";
			this.chkFilterWindows.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkFilterWindows.CheckedChanged += new System.EventHandler(this.chkFilterWindows_CheckedChanged);
			// 
			// WinSelectForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(434, 239);
			this.Controls.Add(this.chkFilterWindows);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.pnlSorting);
			this.Controls.Add(this.lblSorting);
			this.Controls.Add(this.lvwWindowList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WinSelectForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Window List";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
			this.Load += new System.EventHandler(this.Form_Load);
			this.Move += new System.EventHandler(this.Form_Move);
			this.pnlSorting.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion 

		#region Form Setup
		private void SetUpForm()
		{
			// Suspend layout logic while controls are moved and resized
			this.SuspendLayout();

			// Position form.
			this.Location = new Point(
				AppSettings.SettingsFormLeft + AppSettings.WinSelectLeft,
				AppSettings.SettingsFormTop + AppSettings.WinSelectTop);

			// Set the window icon to our application icon.
			this.Icon = new Icon(AppGlobal.Run.ImagesFolder + "\\windowsalt_16_256.ico");

			// Allow form to use key events.
			this.KeyPreview = true;

			// Set form text
			this.Text = App.AppLanguage.Translate("windowselect", "windowlist");
			
			// Set up the window list.
			SetupWindowList();

			// Set up the sorting controls.
			this.lblSorting.Text = App.AppLanguage.Translate("windowselect", "sorting");
			this.lblSorting.BackColor = SystemColors.Control;
			this.pnlSorting.BackColor = SystemColors.Control;
			this.rdoSortAsc.Text = App.AppLanguage.Translate("windowselect", "ascending");
			this.rdoSortAsc.BackColor = SystemColors.Control;
			this.rdoSortByGroup.Text = App.AppLanguage.Translate("windowselect", "byGroup");
			this.rdoSortByGroup.BackColor = SystemColors.Control;
			// An unrecognised SortType leaves both radio buttons unchecked.
			switch (AppSettings.SortType)
			{
				case "asc":
					this.rdoSortAsc.Checked = true;
					break;
				case "bygroup":
					this.rdoSortByGroup.Checked = true;
					break;
			}

			// Set up other controls.
			this.chkFilterWindows.Text = App.AppLanguage.Translate("windowselect", "filter");
			this.chkFilterWindows.BackColor = SystemColors.Control;
			this.chkFilterWindows.Checked = App.AppSettings.FilterWindows;
			this.btnSelect.Text = App.AppLanguage.Translate("windowselect", "select");
			this.btnCancel.Text = App.AppLanguage.Translate("windowselect", "cancel");

			// Resume layout logic
			this.ResumeLayout(false);

		} // End Sub SetUpForm

		private void SetupWindowList()
		{
			this.lvwWindowList.AllowColumnReorder = false;
			this.lvwWindowList.CheckBoxes = false;
			this.lvwWindowList.FullRowSelect = true;
			this.lvwWindowList.GridLines = true;
			this.lvwWindowList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			// Keeps the selected row highlighted while focus is elsewhere.
			this.lvwWindowList.HideSelection = false;
			this.lvwWindowList.LabelEdit = false;
			this.lvwWindowList.LabelWrap = false;
			this.lvwWindowList.MultiSelect = false; 
			this.lvwWindowList.SmallImageList = this.imlWinIcons;
			// The display order is the array order produced by SortTaskbarWindows, so the ListView
			// must not re-sort.
			this.lvwWindowList.Sorting = SortOrder.None;
			this.lvwWindowList.View = View.Details;

			// Get strings
			string coltitle = AppLanguage.Translate("windowselect", "title");
			string colclass = AppLanguage.Translate("windowselect", "class");
			string colwindows = AppLanguage.Translate("windowselect", "windows");
		
			// Set up the columns.
			this.lvwWindowList.Columns.Add(coltitle,   0, HorizontalAlignment.Left);
			this.lvwWindowList.Columns.Add(colclass,   0, HorizontalAlignment.Left);
			// The exe path, handle and owner columns stay at width 0 and are never widened. They
			// only carry data that the selection handler reads back.
			this.lvwWindowList.Columns.Add("ExePath",  0, HorizontalAlignment.Left);
			this.lvwWindowList.Columns.Add("WinHWnd",  0, HorizontalAlignment.Left);
			this.lvwWindowList.Columns.Add("OwnerWnd", 0, HorizontalAlignment.Left);
			this.lvwWindowList.Columns.Add(colwindows, 0, HorizontalAlignment.Center);

			// Empty the window list.
			this.lvwWindowList.Items.Clear();

		} // End Sub SetupWindowList

		#endregion

		#region Form Events

		private void Form_Load(object sender, EventArgs e)
		{
			if (m_firstTimeRunning)
			{
				// List running windows in the ListView.
				Windows.GetTaskbarWindows();
				// The order matters: the fetch refills the array, the sort reorders it in place,
				// and the list shows it as it stands.
				SortTaskbarWindows();
				ListTaskbarWindows();

				// Set flag.
				m_firstTimeRunning = false;
			}
		}

		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Erase any red window rectangles.
			if (m_hLastFoundWnd != IntPtr.Zero) EraseFocusRects(m_hLastFoundWnd);

			// The position is stored only for a normal window state, since minimized or maximized
			// coordinates would not give a useful offset. The settings are saved in every state.
			switch (this.WindowState)
			{
				case FormWindowState.Minimized:
					break;
				case FormWindowState.Maximized:
					break;
				default:
					// The position is kept as an offset from the settings form, and SetUpForm adds
					// it back. For example, a settings form at (100,50) and this form at (300,120)
					// store (200,70).
					AppSettings.WinSelectLeft = this.Left - AppSettings.SettingsFormLeft;
					AppSettings.WinSelectTop = this.Top - AppSettings.SettingsFormTop;
					break;
			} // End Switch WindowState
			
			AppSettings.Save();
		}

		private void Form_Move(object sender, EventArgs e)
		{
			switch (this.WindowState)
			{
				case FormWindowState.Minimized:
					break;
				case FormWindowState.Maximized:
					break;
				default:
					AppSettings.WinSelectLeft = this.Left - AppSettings.SettingsFormLeft;
					AppSettings.WinSelectTop = this.Top - AppSettings.SettingsFormTop;
					break;
			} // End Switch WindowState
			
		} // End Sub Form_Move 

		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyValue)
			{
				// Esc closes without setting m_formState, so the caller sees no submission.
				case 27: // Esc
					Close();
					break;
				case 116: // F5
					Windows.GetTaskbarWindows();
					SortTaskbarWindows();
					ListTaskbarWindows();
					break;
			}

		} // End Sub Form_KeyDown

		private void SortTaskbarWindows()
		{
			// These are column indices into WindowsLists.TaskbarWindows, not ListView columns.
			const int TITLE=2, CLASS=3, EXEPATH=4;

			// Any SortType other than "bygroup", including an unknown one, sorts by title only.
			bool byGroup = (AppSettings.SortType == "bygroup");

			#region Sort all by title asc (or by exe path asc when grouping)
			Debug.WriteLine("FIRST SORT");
			int sortColumn = TITLE;
			if (byGroup) sortColumn = EXEPATH;
			Arrays2D.SortString(1, WindowsLists.TaskbarWindowsEnd, ref WindowsLists.TaskbarWindows,
				sortColumn, "text", "asc");
			#endregion

			#region Sort windows by exe path, then class asc
			Debug.WriteLine("SECOND SORT");
			if (byGroup)
			{
				Arrays2D.SortString2Columns(ref WindowsLists.TaskbarWindows, WindowsLists.TaskbarWindowsEnd,
					EXEPATH, CLASS, "text", "asc");
			}
			#endregion

			#region Sort windows by class, then title asc
			Debug.WriteLine("THIRD SORT");
			if (byGroup)
			{
				Arrays2D.SortString2Columns(ref WindowsLists.TaskbarWindows, WindowsLists.TaskbarWindowsEnd,
					CLASS, TITLE, "text", "asc");
			}
			#endregion

		} // End Sub SortTaskbarWindows

		private void ListTaskbarWindows()
		{
			// These are column indices into WindowsLists.TaskbarWindows, and they differ from the
			// ListView's COL* constants (title is 2 here but 0 in the list). SubItems must be
			// added in COL* order so that the COLHWND, COLCLASS and similar reads in the selection
			// handler find the right text.
			const int WINHWND=0, OWNERWND=1, TITLE=2, CLASS=3, EXEPATH=4, NUMWINDOWS=5;

			// Clear the listview.
			this.lvwWindowList.Items.Clear();

			// Clear the image list.
			this.imlWinIcons.Images.Clear();

			// Populate the listview.
			for (int i=1; i < WindowsLists.TaskbarWindowsEnd+1; i++)
			{
				// Get array values.
				string hWnd     = WindowsLists.TaskbarWindows[i, WINHWND];
				string owner    = WindowsLists.TaskbarWindows[i, OWNERWND];
				string title    = WindowsLists.TaskbarWindows[i, TITLE];
				string winclass = WindowsLists.TaskbarWindows[i, CLASS];
				string exepath  = WindowsLists.TaskbarWindows[i, EXEPATH];
				string numWindows = WindowsLists.TaskbarWindows[i, NUMWINDOWS];

				// Get the file icon for the window.
				Image myicon = Windows.GetWinExeIcon(winclass, exepath);

				// Create a new ListViewItem.
				ListViewItem mylistitem = new ListViewItem(title);

				// Create SubItems for the other columns.
				mylistitem.SubItems.Add(winclass);	// class
				mylistitem.SubItems.Add(exepath);	// exepath
				mylistitem.SubItems.Add(hWnd);		// winhwnd
				mylistitem.SubItems.Add(owner);		// ownerwindow
				mylistitem.SubItems.Add(numWindows);	// windows

				// Add the new image to the ImageList.
				this.imlWinIcons.Images.Add(myicon);

				// Set the ImageIndex of the new item to the 
				// last item added to the ImageList.
				mylistitem.ImageIndex = this.imlWinIcons.Images.Count - 1;
				
				// Now add the new item to the listview.
				this.lvwWindowList.Items.Add(mylistitem);

			} // End For size of WinHandles array

			// Refresh the listview.
			this.lvwWindowList.Refresh();

			// Adjust column widths accordingly.
			AdjustColumns();

			// Do initial selection.
			if (this.lvwWindowList.Items.Count > 0) this.lvwWindowList.Items[0].Selected = true;
			
			// Give focus to the listview.
			this.lvwWindowList.Focus();

		} // End Sub ListTaskbarWindows

		/// <summary>
		/// With the filter on, the class column is hidden and the windows column is 80 wide. With
		/// the filter off, the class column is 160 and the windows column is hidden. The title
		/// column takes the rest, less 20 or 21 pixels when a vertical scroll bar is present and 4
		/// pixels when it is not. For example, with width 434, no filter, a scroll bar and "XP":
		/// 434 - 160 - 21 = 253. On a platform other than the three listed, the title width is left
		/// unchanged, which starts at 0.
		/// </summary>
		private void AdjustColumns()
		{
			if (AppSettings.FilterWindows)
			{
				this.lvwWindowList.Columns[COLCLASS].Width  = 0;
				this.lvwWindowList.Columns[COLWINDOWS].Width = 80;

				if ((Win32.Win32Windows.GetWindowLong(this.lvwWindowList.Handle, 
					Win32.Win32Windows.GWL_STYLE) & Win32.Win32Windows.WS_VSCROLL) != 0) 	// List contains vertical scrollbar.
				{
					switch (AppGlobal.Run.Platform)
					{
						case "2000" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 80 -20;
							break;
						case "XP" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 80 -21;
							break;
						case "2003" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 80 -21;
							break;
					}
				}
				else
				{
					switch (AppGlobal.Run.Platform)
					{
						case "2000" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 80 -4;
							break;
						case "XP" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 80 -4;
							break;
						case "2003" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 80 -4;
							break;
					}
				}
			}
			else
			{
				this.lvwWindowList.Columns[COLCLASS].Width  = 160;
				this.lvwWindowList.Columns[COLWINDOWS].Width = 0;

				if ((Win32.Win32Windows.GetWindowLong(this.lvwWindowList.Handle, 
					Win32.Win32Windows.GWL_STYLE) & Win32.Win32Windows.WS_VSCROLL) != 0) 	// List contains vertical scrollbar.
				{
					switch (AppGlobal.Run.Platform)
					{
						case "2000" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 160 -20;
							break;
						case "XP" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 160 -21;
							break;
						case "2003" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 160 -21;
							break;
					}
				}
				else
				{
					switch (AppGlobal.Run.Platform)
					{
						case "2000" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 160 -4;
							break;
						case "XP" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 160 -4;
							break;
						case "2003" :
							this.lvwWindowList.Columns[COLTITLE].Width = this.lvwWindowList.Width - 160 -4;
							break;
					}
				}
			}

		} // End Sub AdjustColumns
		#endregion

		#region Red Rectangles

		private void DrawFocusRects(IntPtr hWnd)
		{
			const uint GW_OWNER = 4;
			const int SW_MAXIMIZE = 3;

			try
			{
				if (AppSettings.FilterWindows)
				{
					// In filter mode every window associated with hWnd and its owner is outlined;
					// a window without an owner counts as its own owner.
					IntPtr hOwner = Win32.Win32Windows.GetWindow(hWnd, GW_OWNER);
					
					// If no owner window was found...
					if (hOwner == IntPtr.Zero) hOwner = hWnd;

					// Get array of associated windows
					Windows.GetAssociatedWindows(hWnd, hOwner);

					// For each associated window...
					for (int i=1; i < WindowsLists.AssociatedWindowsEnd+1; i++)
					{
						#region Draw rectangle around associated window
						// Associated handles are stored as decimal text. They are parsed as
						// unsigned 32-bit.
						IntPtr assocWnd = (IntPtr)Convert.ToUInt32(
							WindowsLists.AssociatedWindows[i, TaskbarWindows.Hwnd]);

						// Get the current window placement.
						Win32.Win32Struct.WINDOWPLACEMENT wndpl = new Win32.Win32Struct.WINDOWPLACEMENT();
						// GetWindowPlacement requires length to be set to the structure size
						// before the call.
						wndpl.length = Marshal.SizeOf(wndpl);
						Win32.Win32Windows.GetWindowPlacement(assocWnd, ref wndpl);

						// Determine whether assocWnd is maximized.
						bool parentMaximized = false;
						if (wndpl.showCmd == SW_MAXIMIZE)	// Maximized.
							parentMaximized = true;
						else										// Not maximized.
							parentMaximized = false;

						// Get the border size.
						int borderSize;
						// Maximized windows get a 14-pixel pen and others a 6-pixel pen.
						if (parentMaximized)
							borderSize = 14;
						else
							borderSize = 6;

						// Get the RGB triplet.
						uint penRGB = 0;
						// A COLORREF keeps red in its low byte, so 255 gives pure red.
						penRGB = (255 << 0);

						// Get window rectangle of assocWnd.
						Win32.Win32Struct.RECT assocRect = new Win32.Win32Struct.RECT();
						Win32.Win32Windows.GetWindowRect(assocWnd, ref assocRect);

						DrawRect(assocWnd, assocRect, borderSize, penRGB);
						#endregion
					}
				}
				else
				{
					// Get the current window placement.
					Win32.Win32Struct.WINDOWPLACEMENT wndpl = new Win32.Win32Struct.WINDOWPLACEMENT();
					wndpl.length = Marshal.SizeOf(wndpl);
					Win32.Win32Windows.GetWindowPlacement(hWnd, ref wndpl);

					bool ParentMaximized = false;
					if (wndpl.showCmd == SW_MAXIMIZE) // Maximized.
						ParentMaximized = true; 
					else											// Not maximized.
						ParentMaximized = false;

					int BorderSize = 0;
					if (ParentMaximized) 
						BorderSize = 14;
					else
						BorderSize = 6;

					// Get the RGB triplet.
					uint PenRGB = 0;
					PenRGB = (255 << 0);

					// Get window rectangle.
					Win32.Win32Struct.RECT WinRect = new Win32.Win32Struct.RECT();
					Win32.Win32Windows.GetWindowRect(hWnd, ref WinRect);

					DrawRect(hWnd, WinRect, BorderSize, PenRGB);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception occurred in DrawFocusRects(): " + ex.ToString());
			}

		} // End Sub DrawFocusRects

		/// <summary>
		/// The window DC covers the whole window including its frame, so coordinates are relative
		/// to the window's top-left corner. For example, a window rect of (100,50)-(900,650) is
		/// drawn as 0,0 to 800,600. The null brush leaves the interior unpainted.
		/// </summary>
		private void DrawRect(IntPtr hWnd, Win32.Win32Struct.RECT rect, int penSize, uint penRGB)
		{
			try
			{
				// Create a pen.
				const int PS_SOLID = 0;
				IntPtr hPen = Win32.Win32Drawing.CreatePen(PS_SOLID, penSize, penRGB);

				// Create a null brush.
				const int NULL_BRUSH = 5;
				IntPtr hBrush = Win32.Win32Drawing.GetStockObject(NULL_BRUSH);

				// Get window device context.
				IntPtr hDC = Win32.Win32Drawing.GetWindowDC(hWnd);
				// With no device context nothing is drawn, and the pen is deleted unused.
				if (hDC == IntPtr.Zero)
				{
					Win32.Win32Drawing.DeleteObject(hPen);
					return;
				}

				// Select pen and brush into device context.
				Win32.Win32Drawing.SelectObject(hDC, hPen);
				Win32.Win32Drawing.SelectObject(hDC, hBrush);

				// Draw the rectangle.
				Win32.Win32Drawing.Rectangle(hDC, 0, 0, 
					rect.Right - rect.Left, rect.Bottom - rect.Top);

				// Clear the brush handle; the null brush is a stock object and is not deleted.
				hBrush = IntPtr.Zero;

				// Release window device context.
				Win32.Win32Drawing.ReleaseDC(hWnd, hDC);

				// The pen, no longer in a device context, is deleted.
				Win32.Win32Drawing.DeleteObject(hPen);
				hPen = IntPtr.Zero;
			}
			catch (Exception e)
			{
				MessageBox.Show("Exception occurred in DrawRect(): " + e.ToString());
			}

		} // End Sub DrawRect

		private void EraseFocusRects(IntPtr hWnd)
		{
			const uint GW_OWNER = 4;
			const uint GA_ROOT = 2;
			// RDW_INVALIDATE | RDW_INTERNALPAINT | RDW_ERASE | RDW_ALLCHILDREN | RDW_UPDATENOW | RDW_FRAME
			const uint RDW_FLAGS = 0x0587;

			try
			{
				if (AppSettings.FilterWindows)
				{
					IntPtr hOwner = Win32.Win32Windows.GetWindow(hWnd, GW_OWNER);

					// If no owner window was found...
					if (hOwner == IntPtr.Zero) hOwner = hWnd;

					// Get array of associated windows
					Windows.GetAssociatedWindows(hWnd, hOwner);

					// For each associated window...
					for (int i=1; i < WindowsLists.AssociatedWindowsEnd+1; i++)
					{
						#region Redraw root of associated window
						IntPtr assocWnd = (IntPtr)Convert.ToUInt32(WindowsLists.AssociatedWindows[i, TaskbarWindows.Hwnd]);
						assocWnd = Win32.Win32Windows.GetAncestor(assocWnd, GA_ROOT);

						// Repainting the root window's frame, children and client area paints over
						// the outline drawn on its window DC.
						Win32.Win32Windows.RedrawWindow(
							assocWnd,
							IntPtr.Zero,
							IntPtr.Zero,
							RDW_FLAGS);
						#endregion
					}
				}
				else
				{
					// The outline was drawn on the root, so the root is what gets repainted.
					hWnd = Win32.Win32Windows.GetAncestor(
						hWnd, GA_ROOT);

					Win32.Win32Windows.RedrawWindow(
						hWnd,
						IntPtr.Zero,
						IntPtr.Zero,
						RDW_FLAGS);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("Exception occurred in RefreshWindow(): " + e.ToString());
			}
		
		} // End Sub EraseFocusRects
		#endregion

		#region List Events
		private void lvwWindowList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			const uint GA_ROOT = 2;

			// The event also fires when the selection is cleared, with no selected index.
			if (this.lvwWindowList.SelectedIndices.Count == 0) return;

			int selIndex = this.lvwWindowList.SelectedIndices[0];

			ListViewItem selItem = this.lvwWindowList.Items[selIndex];
			m_winTitle       = selItem.Text;
			// The handle and owner columns hold decimal text.
			m_winHwnd        = (IntPtr)Convert.ToInt32(selItem.SubItems[COLHWND].Text);
			m_winClass       = selItem.SubItems[COLCLASS].Text;
			m_winExePath     = selItem.SubItems[COLEXEPATH].Text;
			m_winIcon        = this.imlWinIcons.Images[selItem.ImageIndex];
			int ownerWnd     = Convert.ToInt32(selItem.SubItems[COLOWNERWND].Text);
			
			// If selected window is not visible, do not show red focus rects.
			if (!Win32.Win32Windows.IsWindowVisible(m_winHwnd)) return;

			// Get the window or its ancestor (if other than root window).
			IntPtr hRootWnd = Win32.Win32Windows.GetAncestor(m_winHwnd, GA_ROOT);
			// m_hLastFoundWnd holds the root window last outlined. If the new selection has the
			// same root, the outline is drawn again without erasing. Otherwise the old root is
			// erased first and recorded as the new root before drawing, so the later erase on
			// close targets the window that is actually outlined.
			if (hRootWnd == m_hLastFoundWnd) DrawFocusRects(m_winHwnd);	// Previous window rect & new child window rects
			else											// New window rect & new child window rects
			{
				if (m_hLastFoundWnd != IntPtr.Zero) EraseFocusRects(m_hLastFoundWnd);
				m_hLastFoundWnd = hRootWnd;
				DrawFocusRects(hRootWnd);
			}
		}

		private void lvwWindowList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			const int VK_RETURN = 0xD;
			switch (e.KeyValue)
			{
				case VK_RETURN:
					// Enter with nothing selected does nothing.
					if (this.lvwWindowList.SelectedIndices.Count == 0) return;

					if (m_hLastFoundWnd != IntPtr.Zero) EraseFocusRects(m_hLastFoundWnd);
					
					// We submit our return values to the calling form.
					m_formState = "submit";
					Close();
					break;
			}
		}

		private void lvwWindowList_DoubleClick(object sender, System.EventArgs e)
		{
			if (m_hLastFoundWnd != IntPtr.Zero) EraseFocusRects(m_hLastFoundWnd);

			// We submit our return values to the calling form.
			m_formState = "submit";
			Close();
		}
		#endregion

		#region Button & Control Events

		private void rdoSortAsc_CheckedChanged(object sender, System.EventArgs e)
		{
			// The constructor's SetUpForm sets Checked from the saved settings, which raises this
			// event before the form loads. This flag stops the list from being built there;
			// Form_Load builds it once and then clears the flag.
			if (m_firstTimeRunning) return;
			if (this.rdoSortAsc.Checked == false) return;

			// Set the sort type setting to match radiobutton.
			AppSettings.SortType = "asc";

			// Sort and list windows.
			Windows.GetTaskbarWindows();
			SortTaskbarWindows();
			ListTaskbarWindows();
		}

		private void rdoSortByGroup_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_firstTimeRunning) return;
			if (this.rdoSortByGroup.Checked == false) return;

			// Set the sort type setting to match radiobutton.
			AppSettings.SortType = "bygroup";

			// Sort and list windows.
			Windows.GetTaskbarWindows();
			SortTaskbarWindows();
			ListTaskbarWindows();
		}

		private void chkFilterWindows_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_firstTimeRunning) return;

			// Set the filter setting
			AppSettings.FilterWindows = this.chkFilterWindows.Checked;

			// Sort and list windows.
			Windows.GetTaskbarWindows();
			SortTaskbarWindows();
			ListTaskbarWindows();
		}

		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			// Select with nothing selected does nothing.
			if (this.lvwWindowList.SelectedIndices.Count == 0) return;

			if (m_hLastFoundWnd != IntPtr.Zero) EraseFocusRects(m_hLastFoundWnd);

			// We submit our return values to the calling form.
			m_formState = "submit";
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e) => 
			this.Close();
		
		#endregion Button Events

		#endregion Methods

		#region Properties

		public string FormState { get => m_formState; set => m_formState = value; } 

		public IntPtr Hwnd { get => m_winHwnd; }

		public string SelectedTitle { get => m_winTitle; }

		public string SelectedClass { get => m_winClass; }

		public string WinExePath { get => m_winExePath; }

		public System.Drawing.Image SelectedIcon { get => m_winIcon; }
		#endregion Properties

	} // End Class WinSelectForm
} // End Namespace App
