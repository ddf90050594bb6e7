/*
 * Hosts the data-clean settings panel. It holds a checkbox tree of fixed preset cleaning targets
 * under three group nodes, and a checkbox list of user-defined folder, file, key and value
 * entries. After the controls are built, SetUpForm translates the labels, loads preset checks from
 * AppSettings and fills the list from the 1-based AppSettings string array. Preset checks are kept
 * in sync and written back through tvwPreset_AfterCheck and SavePresets. Add, edit and delete go
 * through CleanItemForm dialogs and the m_item fields, then rewrite the array with SaveCustomList,
 * while m_runState gates the event handlers.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace App
{
	// **********CLASS DECLARATION**********
	public class DataCleanForm : System.Windows.Forms.UserControl
	{
		#region Variables
		// **********CLASS VARIABLES**********
		private string m_traceArea = "DataCleanForm";
		/// <summary>
		/// Starts as "firsttime" so AfterCheck and ItemCheck ignore the check changes that
		/// LoadPresets and LoadCustomList make during construction. The first Form_Load switches it
		/// to "normal", and AfterCheck sets "suspend" while it cascades its own checks. Outside
		/// code can also set it through RunState.
		/// </summary>
		private string m_runState = "firsttime";
		/// <summary>
		/// Image indexes into imlCustomImages; they match the order in which SetUpForm adds the
		/// four bitmaps. The item type strings "folder", "file", "key" and "value" map to them in
		/// three switch statements.
		/// </summary>
		private const int m_imageFolder = 0;
		private const int m_imageFile = 1;
		private const int m_imageKey = 2;
		private const int m_imageValue = 3;
		private ImageList imlCustomImages = new ImageList();
		#endregion

		#region Controls

		// **********CLASS CONTROLS DECLARATION**********
		private System.Windows.Forms.Label lblTitle;
		public System.Windows.Forms.TreeView tvwPreset;
		private System.Windows.Forms.Button btnDeleteItem;
		private System.Windows.Forms.Button btnAddItem;
		private System.Windows.Forms.Button btnViewLog;
		private System.Windows.Forms.Label lblViewLogFile;
		private System.Windows.Forms.Label lblPresets;
		private System.Windows.Forms.Label lblCustom;
		private System.Windows.Forms.Button btnEditItem;
		private System.Windows.Forms.Label lblSavedCookies;
		private System.Windows.Forms.Button btnSavedCookies;
		private System.Windows.Forms.Label lblOptions;
		private System.Windows.Forms.Button btnOptions;
		private System.Windows.Forms.ListView lvwCustom;
		
		/// <summary>
		/// Working copy of one custom entry, filled from a submitted CleanItemForm. AddItemToList
		/// and UpdateItemInList read only these fields, so they must be set before either call.
		/// </summary>
		private string m_itemName = "";
		private string m_itemType = "";
		private string m_itemPath = "";
		private bool m_deleteTop = false;
		private bool m_recursive = false;
		#endregion

		#region Declarations

		// **********CONTROL DEFINITIONS**********
		private System.ComponentModel.Container components = null;
		#endregion

		#region Constructors

		// **********CLASS CONSTRUCTOR**********
		public DataCleanForm()
		{
			// Double-buffered user painting with AllPaintingInWmPaint cuts flicker; UpdateStyles
			// applies the flags before any child control is created.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.UpdateStyles();

			// InitializeComponent must run first, because SetUpForm writes text, images and items
			// into the controls it creates.
			InitializeComponent();
			SetUpForm();
		}
		#endregion

		// **********CLASS TERM PROCESS**********
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on explicit disposal. InitializeComponent never
			// assigns components, so the null check skips it here.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Controls Creation

		// **********FORM CONTROLS CREATION AND INITIALIZING**********
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.tvwPreset = new System.Windows.Forms.TreeView();
			this.btnDeleteItem = new System.Windows.Forms.Button();
			this.btnAddItem = new System.Windows.Forms.Button();
			this.btnViewLog = new System.Windows.Forms.Button();
			this.lblViewLogFile = new System.Windows.Forms.Label();
			this.lblPresets = new System.Windows.Forms.Label();
			this.lblCustom = new System.Windows.Forms.Label();
			this.btnEditItem = new System.Windows.Forms.Button();
			this.lblSavedCookies = new System.Windows.Forms.Label();
			this.btnSavedCookies = new System.Windows.Forms.Button();
			this.lblOptions = new System.Windows.Forms.Label();
			this.btnOptions = new System.Windows.Forms.Button();
			this.lvwCustom = new System.Windows.Forms.ListView();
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
			this.lblTitle.TabIndex = 63;
			this.lblTitle.Text = "Data Clean";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tvwPreset
			// 
			this.tvwPreset.ImageIndex = -1;
			this.tvwPreset.Location = new System.Drawing.Point(8, 56);
			this.tvwPreset.Name = "tvwPreset";
			this.tvwPreset.SelectedImageIndex = -1;
			this.tvwPreset.Size = new System.Drawing.Size(248, 152);
			this.tvwPreset.TabIndex = 0;
			this.tvwPreset.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvwPreset_AfterCheck);
			this.tvwPreset.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvwPreset_BeforeCollapse);
			// 
			// btnDeleteItem
			// 
			this.btnDeleteItem.Location = new System.Drawing.Point(368, 264);
			this.btnDeleteItem.Name = "btnDeleteItem";
			this.btnDeleteItem.Size = new System.Drawing.Size(32, 24);
			this.btnDeleteItem.TabIndex = 6;
			this.btnDeleteItem.Click += new System.EventHandler(this.btnDeleteItem_Click);
			// 
			// btnAddItem
			// 
			this.btnAddItem.Location = new System.Drawing.Point(368, 240);
			this.btnAddItem.Name = "btnAddItem";
			this.btnAddItem.Size = new System.Drawing.Size(32, 24);
			this.btnAddItem.TabIndex = 5;
			this.btnAddItem.Click += new System.EventHandler(this.btnAddItem_Click);
			// 
			// btnViewLog
			// 
			this.btnViewLog.Location = new System.Drawing.Point(368, 56);
			this.btnViewLog.Name = "btnViewLog";
			this.btnViewLog.Size = new System.Drawing.Size(32, 24);
			this.btnViewLog.TabIndex = 1;
			this.btnViewLog.Click += new System.EventHandler(this.btnViewLog_Click);
			// 
			// lblViewLogFile
			// 
			this.lblViewLogFile.BackColor = System.Drawing.Color.White;
			this.lblViewLogFile.Location = new System.Drawing.Point(272, 60);
			this.lblViewLogFile.Name = "lblViewLogFile";
			this.lblViewLogFile.Size = new System.Drawing.Size(96, 24);
			this.lblViewLogFile.TabIndex = 278;
			this.lblViewLogFile.Text = "Clean log";
			// 
			// lblPresets
			// 
			this.lblPresets.BackColor = System.Drawing.Color.White;
			this.lblPresets.Location = new System.Drawing.Point(8, 36);
			this.lblPresets.Name = "lblPresets";
			this.lblPresets.Size = new System.Drawing.Size(96, 16);
			this.lblPresets.TabIndex = 279;
			this.lblPresets.Text = "Presets";
			// 
			// lblCustom
			// 
			this.lblCustom.BackColor = System.Drawing.Color.White;
			this.lblCustom.Location = new System.Drawing.Point(8, 220);
			this.lblCustom.Name = "lblCustom";
			this.lblCustom.Size = new System.Drawing.Size(96, 16);
			this.lblCustom.TabIndex = 280;
			this.lblCustom.Text = "Custom";
			// 
			// btnEditItem
			// 
			this.btnEditItem.Location = new System.Drawing.Point(368, 288);
			this.btnEditItem.Name = "btnEditItem";
			this.btnEditItem.Size = new System.Drawing.Size(32, 24);
			this.btnEditItem.TabIndex = 7;
			this.btnEditItem.Click += new System.EventHandler(this.btnEditItem_Click);
			// 
			// lblSavedCookies
			// 
			this.lblSavedCookies.BackColor = System.Drawing.Color.White;
			this.lblSavedCookies.Location = new System.Drawing.Point(272, 96);
			this.lblSavedCookies.Name = "lblSavedCookies";
			this.lblSavedCookies.Size = new System.Drawing.Size(96, 24);
			this.lblSavedCookies.TabIndex = 297;
			this.lblSavedCookies.Text = "Cookies";
			// 
			// btnSavedCookies
			// 
			this.btnSavedCookies.Location = new System.Drawing.Point(368, 92);
			this.btnSavedCookies.Name = "btnSavedCookies";
			this.btnSavedCookies.Size = new System.Drawing.Size(32, 24);
			this.btnSavedCookies.TabIndex = 2;
			this.btnSavedCookies.Click += new System.EventHandler(this.btnSavedCookies_Click);
			// 
			// lblOptions
			// 
			this.lblOptions.BackColor = System.Drawing.Color.White;
			this.lblOptions.Location = new System.Drawing.Point(272, 120);
			this.lblOptions.Name = "lblOptions";
			this.lblOptions.Size = new System.Drawing.Size(96, 24);
			this.lblOptions.TabIndex = 300;
			this.lblOptions.Text = "Options";
			// 
			// btnOptions
			// 
			this.btnOptions.Location = new System.Drawing.Point(368, 116);
			this.btnOptions.Name = "btnOptions";
			this.btnOptions.Size = new System.Drawing.Size(32, 24);
			this.btnOptions.TabIndex = 3;
			this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
			// 
			// lvwCustom
			// 
			this.lvwCustom.CheckBoxes = true;
			this.lvwCustom.Location = new System.Drawing.Point(8, 240);
			this.lvwCustom.Name = "lvwCustom";
			this.lvwCustom.Size = new System.Drawing.Size(352, 104);
			this.lvwCustom.TabIndex = 4;
			this.lvwCustom.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvwCustom_ItemCheck);
			// 
			// DataCleanForm
			// 
			this.Controls.Add(this.lvwCustom);
			this.Controls.Add(this.lblOptions);
			this.Controls.Add(this.btnOptions);
			this.Controls.Add(this.lblSavedCookies);
			this.Controls.Add(this.btnSavedCookies);
			this.Controls.Add(this.btnEditItem);
			this.Controls.Add(this.lblCustom);
			this.Controls.Add(this.lblPresets);
			this.Controls.Add(this.lblViewLogFile);
			this.Controls.Add(this.btnViewLog);
			this.Controls.Add(this.btnAddItem);
			this.Controls.Add(this.btnDeleteItem);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.tvwPreset);
			this.Name = "DataCleanForm";
			this.Size = new System.Drawing.Size(616, 368);
			this.Load += new System.EventHandler(this.Form_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region SetUp

		// **********FORM SET UP**********
		private void SetUpForm()
		{
			Debug.WriteLine("SetUpForm");
			this.SuspendLayout();

			// translate labels
			lblTitle.Text = AppLanguage.Translate("dataClean", "dataClean");
			lblPresets.Text = AppLanguage.Translate("dataClean", "presets");
			lblPresets.BackColor = SystemColors.Control;

			// set up preset tree view
			SetUpPresetTreeView();
			// AddPresetItems must come before LoadPresets, which addresses nodes by fixed
			// positions and would throw on an empty tree.
			AddPresetItems();
			// Runs while m_runState is still "firsttime", so the AfterCheck events raised by
			// setting Checked neither cascade nor save.
			LoadPresets();

			// translate remaining labels
			lblViewLogFile.Text = AppLanguage.Translate("dataClean", "cleanLog");
			lblViewLogFile.BackColor = SystemColors.Control;
			// Icons are loaded from the runtime images folder; a missing file makes the Bitmap
			// constructor throw, which aborts construction.
			btnViewLog.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/logfile_16_256.ico");

			lblSavedCookies.Text = AppLanguage.Translate("dataClean", "cookies");
			lblSavedCookies.BackColor = SystemColors.Control;
			btnSavedCookies.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/keeps_16_256.ico");

			lblOptions.Text = AppLanguage.Translate("dataClean", "options");
			lblOptions.BackColor = SystemColors.Control;
			btnOptions.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/options_16_256.ico");

			lblCustom.Text = AppLanguage.Translate("dataClean", "custom");
			lblCustom.BackColor = SystemColors.Control;

			// set up custom list view
			imlCustomImages.Images.Add(new Bitmap(AppGlobal.Run.ImagesFolder + @"/folderclosed_16_256.ico"));
			imlCustomImages.Images.Add(new Bitmap(AppGlobal.Run.ImagesFolder + @"/file_16_256.ico"));
			imlCustomImages.Images.Add(new Bitmap(AppGlobal.Run.ImagesFolder + @"/registry_16_256.ico"));
			imlCustomImages.Images.Add(new Bitmap(AppGlobal.Run.ImagesFolder + @"/value_16_256.ico"));
			// SetUpCustomListView attaches this image list and creates the columns, so it must
			// precede LoadCustomList, which fills subitems into those columns.
			SetUpCustomListView();
			LoadCustomList();

			// set remaining button images
			btnAddItem.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/plus_16_256.ico");
			btnDeleteItem.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/minussign_16_256.ico");
			btnEditItem.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/edit_16_256.ico");
		
			this.ResumeLayout();
		}

		// **********SET UP TREEVIEW**********
		private void SetUpPresetTreeView()
		{
			tvwPreset.AllowDrop = false;
			// Check boxes let AfterCheck drive the preset settings. With ImageList null, the index
			// values set below display no icons.
			tvwPreset.CheckBoxes = true;
			tvwPreset.ContextMenu = null;
			tvwPreset.FullRowSelect = false;
			tvwPreset.HideSelection = false;
			tvwPreset.HotTracking = false;
			tvwPreset.ImageIndex = m_imageFolder;
			tvwPreset.ImageList = null;
			tvwPreset.LabelEdit = false;
			tvwPreset.SelectedImageIndex = m_imageFile;
			// With plus/minus hidden and BeforeCollapse cancelled, the tree stays fully expanded
			// after Form_Load calls ExpandAll.
			tvwPreset.ShowPlusMinus = false;
			tvwPreset.ShowRootLines = false;
		}

		// **********SET UP LISTVIEW**********
		private void SetUpCustomListView()
		{
			lvwCustom.AllowColumnReorder = false;
			lvwCustom.CheckBoxes = true;
			lvwCustom.FullRowSelect = true;
			lvwCustom.GridLines = true;
			lvwCustom.HeaderStyle = ColumnHeaderStyle.None;
			lvwCustom.HideSelection = false;
			lvwCustom.LabelEdit = false;
			lvwCustom.LabelWrap = false;
			lvwCustom.MultiSelect = false;
			lvwCustom.SmallImageList = imlCustomImages;
			// Ascending sort on the Name text means the visual order can differ from insertion
			// order; each Add or Sort call repositions items.
			lvwCustom.Sorting = SortOrder.Ascending;
			lvwCustom.View = View.Details;
			// Only Name is visible. The Type, Path, Recursive and DeleteTop columns have width 0
			// and carry data as subitems 1 to 4, which the save, match and edit code read back by
			// index.
			lvwCustom.Columns.Add("Name", 140, HorizontalAlignment.Left);
			lvwCustom.Columns.Add("Type", 0, HorizontalAlignment.Left);
			lvwCustom.Columns.Add("Path", 0, HorizontalAlignment.Left);
			lvwCustom.Columns.Add("Recursive", 0, HorizontalAlignment.Left);
			lvwCustom.Columns.Add("DeleteTop", 0, HorizontalAlignment.Left);

			lvwCustom.Items.Clear();
		}
		#endregion

		#region Events

		// **********FORM EVENTS**********
		private void Form_Load(object sender, System.EventArgs e)
		{
			Tracing.TraceAdd(m_traceArea, "Form_Load");
			// Selecting Nodes[0] requires AddPresetItems to have created the first group node.
			tvwPreset.ExpandAll();
			tvwPreset.SelectedNode = tvwPreset.Nodes[0];
			tvwPreset.Nodes[0].EnsureVisible();

			// force treeview to redraw
			tvwPreset.Refresh();
			// Setting the width to 0 and back forces a resize, which makes the tree repaint fully.
			int tempWidth = tvwPreset.Width;
			tvwPreset.Width = 0;
			tvwPreset.Width = tempWidth;
			// Only the first load enables the buttons and leaves "firsttime". Later loads keep the
			// current state, including one set through RunState.
			if (m_runState == "firsttime")
			{
				UpdateControlState();
				m_runState = "normal";
			}
		}

		// **********SPECIAL START UP**********
		public void SpecialStartUp()
		{		
			// Repeats the expand, select and forced-redraw steps of Form_Load without touching
			// m_runState or the button states.
			tvwPreset.ExpandAll();
			tvwPreset.SelectedNode = tvwPreset.Nodes[0];
			tvwPreset.Nodes[0].EnsureVisible();

			// force treeview to redraw
			tvwPreset.Refresh();
			int tempWidth = tvwPreset.Width;
			tvwPreset.Width = 0;
			tvwPreset.Width = tempWidth;
		}
		#endregion	

		#region Functions

		// **********LIST FUNCTIONS**********
		private void AddPresetItems()
		{
			// Clearing first allows a rebuild. The order of the Add calls fixes the positions used
			// by LoadPresets and SavePresets: group 0 has seven children, and groups 1 and 2 have
			// six each. Any node inserted or moved here needs matching changes in both methods.
			tvwPreset.Nodes.Clear();
		
			// add Windows items
			TreeNode windowsNode = tvwPreset.Nodes.Add("Windows");
			windowsNode.Nodes.Add(AppLanguage.Translate("dataClean", "recentDocuments"));
			windowsNode.Nodes.Add(AppLanguage.Translate("dataClean", "startRunHistory"));
			windowsNode.Nodes.Add(AppLanguage.Translate("dataClean", "clipboard"));
			windowsNode.Nodes.Add(AppLanguage.Translate("dataClean", "tempFiles"));
			windowsNode.Nodes.Add(AppLanguage.Translate("dataClean", "recycleBin"));
			windowsNode.Nodes.Add(AppLanguage.Translate("dataClean", "pageFile"));
			windowsNode.Nodes.Add(AppLanguage.Translate("dataClean", "otherData"));

			// add Firefox items
			TreeNode firefoxNode = tvwPreset.Nodes.Add("Firefox");
			firefoxNode.Nodes.Add(AppLanguage.Translate("dataClean", "firefoxCookies"));
			firefoxNode.Nodes.Add(AppLanguage.Translate("dataClean", "firefoxInternetHistory"));
			firefoxNode.Nodes.Add(AppLanguage.Translate("dataClean", "firefoxDownloadHistory"));
			firefoxNode.Nodes.Add(AppLanguage.Translate("dataClean", "firefoxInternetCache"));
			firefoxNode.Nodes.Add(AppLanguage.Translate("dataClean", "firefoxSavedFormInfo"));
			firefoxNode.Nodes.Add(AppLanguage.Translate("dataClean", "firefoxAuthenticatedSessions"));

			// add Internet Explorer items
			TreeNode ieNode = tvwPreset.Nodes.Add("Internet Explorer");
			ieNode.Nodes.Add(AppLanguage.Translate("dataClean", "ieCookies"));
			ieNode.Nodes.Add(AppLanguage.Translate("dataClean", "ieHistory"));
			ieNode.Nodes.Add(AppLanguage.Translate("dataClean", "ieTempInternetFiles"));
			ieNode.Nodes.Add(AppLanguage.Translate("dataClean", "ieRecentlyTypedUrls"));
			ieNode.Nodes.Add(AppLanguage.Translate("dataClean", "ieLastDownload"));
			ieNode.Nodes.Add(AppLanguage.Translate("dataClean", "ieFormAutoComplete"));
		}

		// **********ADJUST LISTVIEW COLUMNS**********
		private void AdjustListViewColumns()
		{
			// check whether the vertical scrollbar is showing
			if ((Win32.Win32Windows.GetWindowLong(lvwCustom.Handle, Win32.Win32Windows.GWL_STYLE) & Win32.Win32Windows.WS_VSCROLL) != 0)
			{
				// The GWL_STYLE value is masked with WS_VSCROLL to tell whether a vertical
				// scrollbar shows. If it does, the Name column is narrowed by 20 or 21 pixels to
				// fit beside it; a 352-pixel list gives 331 on "XP" or "2003". Other platform
				// strings leave the width unchanged.
				switch(AppGlobal.Run.Platform)
				{
					case "2000":
						lvwCustom.Columns[0].Width = lvwCustom.Width - 20;
						break;
					case "XP":
					case "2003":
						lvwCustom.Columns[0].Width = lvwCustom.Width - 21;
						break;
				}
			}
			else
			{
				// Without a scrollbar every listed platform trims 4 pixels, giving 348 for the
				// 352-pixel list.
				switch(AppGlobal.Run.Platform)
				{
					case "2000":
						lvwCustom.Columns[0].Width = lvwCustom.Width - 4;
						break;
					case "XP":
					case "2003":
						lvwCustom.Columns[0].Width = lvwCustom.Width - 4;
						break;
				}
			}		
		}
				
		#endregion

		#region UI

		// **********USE INTERFACE**********
		private void UpdateControlState()
		{
			bool cookiesCleaned;
            // The saved-cookies button is enabled only when at least one of the two cookie presets
            // is on in AppSettings. This is why AfterCheck calls this method after SavePresets.
            if (AppSettings.FirefoxCookies == true || AppSettings.IeCookies == true)
                cookiesCleaned = true;
            else
                cookiesCleaned = false;
            if (cookiesCleaned == true)
				btnSavedCookies.Enabled = true;
			else
				btnSavedCookies.Enabled = false;

			// Delete and edit need at least one row to act on.
			if (lvwCustom.Items.Count > 0)
			{
				btnDeleteItem.Enabled = true;			
				btnEditItem.Enabled = true;			
			}
			else
			{
				btnDeleteItem.Enabled = false;			
				btnEditItem.Enabled = false;			
			}			
		}

		// **********LOAD AND SAVED PRESETS AND CUSTOM LIST**********
		private void LoadPresets()
		{
			// windows items
			tvwPreset.Nodes[0].Nodes[0].Checked = AppSettings.CleanRecentDocs;
			tvwPreset.Nodes[0].Nodes[1].Checked = AppSettings.CleanRunHistory;
			tvwPreset.Nodes[0].Nodes[2].Checked = AppSettings.CleanClipboard;
			tvwPreset.Nodes[0].Nodes[3].Checked = AppSettings.CleanTemporaryFiles;
			tvwPreset.Nodes[0].Nodes[4].Checked = AppSettings.CleanRecycleBin;
			tvwPreset.Nodes[0].Nodes[5].Checked = AppSettings.CleanPageFile;
			tvwPreset.Nodes[0].Nodes[6].Checked = AppSettings.CleanOtherData;
			// A group node is checked when any of its children is checked. This method only sets
			// the group check and never clears it.
			bool found = false;
			foreach (TreeNode item in tvwPreset.Nodes[0].Nodes)
			{
				if (item.Checked == true)
				{
					found = true;
					break;
				}
			}
			if (found == true)
				tvwPreset.Nodes[0].Checked = true;

			// Firefox items
			tvwPreset.Nodes[1].Nodes[0].Checked = AppSettings.FirefoxCookies;
			tvwPreset.Nodes[1].Nodes[1].Checked = AppSettings.FirefoxHistory;
			tvwPreset.Nodes[1].Nodes[2].Checked = AppSettings.FirefoxDownload;
			tvwPreset.Nodes[1].Nodes[3].Checked = AppSettings.FirefoxCache;
			tvwPreset.Nodes[1].Nodes[4].Checked = AppSettings.FirefoxAutoComplete;
			tvwPreset.Nodes[1].Nodes[5].Checked = AppSettings.FirefoxSessions;
			// The flag is reset so the second group is judged only by its own children.
			found = false;
			foreach (TreeNode item in tvwPreset.Nodes[1].Nodes)
			{
				if (item.Checked == true)
				{
					found = true;
					break;
				}
			}
			if (found == true)
				tvwPreset.Nodes[1].Checked = true;

			// Internet Explorer items
			tvwPreset.Nodes[2].Nodes[0].Checked = AppSettings.IeCookies;
			tvwPreset.Nodes[2].Nodes[1].Checked = AppSettings.IeHistory;
			tvwPreset.Nodes[2].Nodes[2].Checked = AppSettings.IeTemporaryFiles;
			tvwPreset.Nodes[2].Nodes[3].Checked = AppSettings.IeTypedUrls;
			tvwPreset.Nodes[2].Nodes[4].Checked = AppSettings.IeLastDownload;
			tvwPreset.Nodes[2].Nodes[5].Checked = AppSettings.IeAutoComplete;
			// Same reset for the third group.
			found = false;
			foreach (TreeNode item in tvwPreset.Nodes[2].Nodes)
			{
				if (item.Checked == true)
				{
					found = true;
					break;
				}
			}
			if (found == true)
				tvwPreset.Nodes[2].Checked = true;
		}

		// **********SAVE PRESETS**********
		private void SavePresets()
		{
			// windows
			AppSettings.CleanRecentDocs = tvwPreset.Nodes[0].Nodes[0].Checked;
			// Each setting is read back from the same fixed node position that LoadPresets filled.
			// Group node checks are not stored, because they are derived from the children.
			AppSettings.CleanRunHistory = tvwPreset.Nodes[0].Nodes[1].Checked;
			AppSettings.CleanClipboard = tvwPreset.Nodes[0].Nodes[2].Checked;
			AppSettings.CleanTemporaryFiles = tvwPreset.Nodes[0].Nodes[3].Checked;
			AppSettings.CleanRecycleBin = tvwPreset.Nodes[0].Nodes[4].Checked;
			AppSettings.CleanPageFile = tvwPreset.Nodes[0].Nodes[5].Checked;
			AppSettings.CleanOtherData = tvwPreset.Nodes[0].Nodes[6].Checked;

			// firefox
			AppSettings.FirefoxCookies = tvwPreset.Nodes[1].Nodes[0].Checked;
			AppSettings.FirefoxHistory = tvwPreset.Nodes[1].Nodes[1].Checked;
			AppSettings.FirefoxDownload = tvwPreset.Nodes[1].Nodes[2].Checked;
			AppSettings.FirefoxCache = tvwPreset.Nodes[1].Nodes[3].Checked;
			AppSettings.FirefoxAutoComplete = tvwPreset.Nodes[1].Nodes[4].Checked;
			AppSettings.FirefoxSessions = tvwPreset.Nodes[1].Nodes[5].Checked;

			// internet explorer
			AppSettings.IeCookies = tvwPreset.Nodes[2].Nodes[0].Checked;
			AppSettings.IeHistory = tvwPreset.Nodes[2].Nodes[1].Checked;
			AppSettings.IeTemporaryFiles = tvwPreset.Nodes[2].Nodes[2].Checked;
			AppSettings.IeTypedUrls = tvwPreset.Nodes[2].Nodes[3].Checked;
			AppSettings.IeLastDownload = tvwPreset.Nodes[2].Nodes[4].Checked;
			AppSettings.IeAutoComplete = tvwPreset.Nodes[2].Nodes[5].Checked;
		}

		// **********LOAD CUSTOM LIST**********
		private void LoadCustomList()
		{
			string [,]customItems = null;
			int customItemsEnd = 0;
			// The array is 1-based: rows 1 through CustomCleanItemsEnd hold entries, with columns
			// indexed by the CustomItems constants. When the end value is 0, the list stays empty.
			customItems = AppSettings.CustomCleanItems;
			customItemsEnd = AppSettings.CustomCleanItemsEnd;
			lvwCustom.Items.Clear();
			ListViewItem lvwItem;
			if (customItemsEnd > 0)
			{
				for (int counter = 1; counter < customItemsEnd + 1; counter++)
				{
					// extract data from a row of the array
					string itemName = customItems[counter, CustomItems.Name];
					string itemType = customItems[counter, CustomItems.Type];
					string itemPath = customItems[counter, CustomItems.Path];
					// Convert.ToBoolean accepts "True" or "False" in any case, returns false for
					// null, and throws FormatException on any other text.
					bool recursive = Convert.ToBoolean(customItems[counter, CustomItems.Recursive]);
					bool deleteTop = Convert.ToBoolean(customItems[counter, CustomItems.DeleteTop]);
					bool rowState = Convert.ToBoolean(customItems[counter, CustomItems.Selected]);

					// update the listview
					lvwItem = new ListViewItem(itemName);
					lvwItem.SubItems.Add(itemType);
					lvwItem.SubItems.Add(itemPath);
					lvwItem.SubItems.Add(recursive.ToString());
					lvwItem.SubItems.Add(deleteTop.ToString());
					// A type outside the four known strings keeps the default image index, so no
					// icon is shown.
					switch(itemType)
					{
						case "folder":
							lvwItem.ImageIndex = m_imageFolder;
							break;
						case "file":
							lvwItem.ImageIndex = m_imageFile;
							break;
						case "key":
							lvwItem.ImageIndex = m_imageKey;
							break;
						case "value":
							lvwItem.ImageIndex = m_imageValue;
							break;
					}
					// m_runState is "firsttime" during construction, so checking the row here does
					// not trigger a write-back in lvwCustom_ItemCheck.
					lvwCustom.Items.Add(lvwItem);
					if (rowState == true)
						lvwItem.Checked = true;
				}
			}
			AdjustListViewColumns();
		}

		// **********SAVE CUSTOM LIST**********
		private void SaveCustomList()
		{
			string [,] customItems = null;
			int customItemsEnd = 0;
			// Reuses the existing AppSettings array instead of allocating a new one. It writes
			// rows 1 to N in the list's current sorted order, so the array must already have at
			// least Items.Count + 1 rows. Rows beyond N stay as they were; only
			// CustomCleanItemsEnd says how many count.
			customItems = AppSettings.CustomCleanItems;
			{
				if (lvwCustom.Items.Count > 0)
				{
					for (int n = 0; n <lvwCustom.Items.Count; n++)
					{
						ListViewItem lvwItem = lvwCustom.Items[n];
                        string itemName = lvwItem.Text;
						string itemType = lvwItem.SubItems[1].Text;
						string itemPath = lvwItem.SubItems[2].Text;
						string recursive = lvwItem.SubItems[3].Text;
						string deleteTop = lvwItem.SubItems[4].Text;
						// The checked state becomes "True" or "False" text in the Selected column,
						// which LoadCustomList parses back.
						string rowState = lvwItem.Checked.ToString();
						customItemsEnd++;
						customItems[customItemsEnd, CustomItems.Name] = itemName;
						customItems[customItemsEnd, CustomItems.Type] = itemType;
						customItems[customItemsEnd, CustomItems.Path] = itemPath;
						customItems[customItemsEnd, CustomItems.Recursive] = recursive;
						customItems[customItemsEnd, CustomItems.DeleteTop] = deleteTop;
						customItems[customItemsEnd, CustomItems.Selected] = rowState;
					}
				}		
			}
			AppSettings.CustomCleanItems = customItems;
			AppSettings.CustomCleanItemsEnd = customItemsEnd;
			// Dumps every saved row in a form such as "1: name, folder, path, False, False, True".
			// Debug.WriteLine output appears only in builds with DEBUG defined.
			Debug.WriteLine("DumpCustomArray");
			if (AppSettings.CustomCleanItemsEnd > 0)
			{
				for (int counter = 1; counter < AppSettings.CustomCleanItemsEnd + 1; counter++)
				{
					string outStr = "";
					outStr += Convert.ToString(counter) + ": ";
					outStr += AppSettings.CustomCleanItems[counter, CustomItems.Name] + ", ";
					outStr += AppSettings.CustomCleanItems[counter, CustomItems.Type] + ", ";
					outStr += AppSettings.CustomCleanItems[counter, CustomItems.Path] + ", ";
					outStr += AppSettings.CustomCleanItems[counter, CustomItems.Recursive] + ", ";
					outStr += AppSettings.CustomCleanItems[counter, CustomItems.DeleteTop] + ", ";
					outStr += AppSettings.CustomCleanItems[counter, CustomItems.Selected];
					Debug.WriteLine(outStr);
				}
			}

		}

		// **********ADD ITEM TO LIST**********
		private void AddItemToList()
		{
			// A new entry counts as a duplicate only when all five fields equal an existing row's
			// text exactly, bringing matches to 5. The two flags are compared through their
			// "True"/"False" strings.
			int rowCount = lvwCustom.Items.Count;
			bool foundInList = false;
			if (rowCount > 0)
			{
				int matches = 0;
                for (int n = 0; n < rowCount; n++)
				{
					string itemName = lvwCustom.Items[n].Text;
					string itemType = lvwCustom.Items[n].SubItems[1].Text;
					string itemPath = lvwCustom.Items[n].SubItems[2].Text;
					string itemRecursive = lvwCustom.Items[n].SubItems[3].Text;
					string itemDeleteTop = lvwCustom.Items[n].SubItems[4].Text;
					matches = 0;
					if (m_itemName == itemName)
						matches++;
					if (m_itemType == itemType)
						matches++;
					if (m_itemPath == itemPath)
						matches++;
					if (m_recursive.ToString() == itemRecursive)
						matches++;
					if (m_deleteTop.ToString() == itemDeleteTop)
						matches++;
					if (matches == 5)
					{
						foundInList = true;
						break;
					}
				}
				if (foundInList)
				{
					// A duplicate shows a translated message and returns before anything is added
					// or saved.
					string msg = AppLanguage.Translate("dataClean", "itemAlreadyAdded");
					MessageBox.Show (msg, "La Boss Key");
					return;
				}
			}
			// Remembers the selected row's index before insertion, or 0 when nothing is selected.
			int originalListIndex = 0;
			if (lvwCustom.Items.Count > 0)
				if (lvwCustom.SelectedItems.Count > 0)
					originalListIndex = lvwCustom.SelectedIndices[0];
				else
					originalListIndex = 0;
			ListViewItem lvwItem = new ListViewItem(m_itemName);
			lvwItem.SubItems.Add(m_itemType);
			lvwItem.SubItems.Add(m_itemPath);
			lvwItem.SubItems.Add(m_recursive.ToString());
			lvwItem.SubItems.Add(m_deleteTop.ToString());
			lvwItem.SubItems.Add(true.ToString());
			switch(m_itemType)
			{
				case "folder":
					lvwItem.ImageIndex = m_imageFolder;
					break;
				case "file":
					lvwItem.ImageIndex = m_imageFile;
					break;
				case "key":
					lvwItem.ImageIndex = m_imageKey;
					break;
				case "value":
					lvwItem.ImageIndex = m_imageValue;
					break;
			}
			lvwItem.Checked = true;
			// Because the list sorts ascending, Add puts the new item at its sorted position. The
			// loop below finds where it landed by comparing references.
			lvwCustom.Items.Add(lvwItem);
			ListViewItem lvwref;
			lvwref = null;
			foundInList = false;
			int pos = 0;
			for (pos = 0; pos < lvwCustom.Items.Count; pos++)
			{
				lvwref = lvwCustom.Items[pos];
				if (lvwref == lvwItem)
				{
					foundInList = true;
					break;
				}
			}
			if (foundInList == true)
			{
				lvwCustom.Items[pos].Selected = true;
				lvwCustom.Items[pos].EnsureVisible();
				lvwCustom.Focus();
			}		
			// reset the select item to what it was before
			// - we need to imitate what the user thinks he should be doing by doing cursor down and cursor up key presses
			if (pos < originalListIndex)
			{
				// Queues one more UP press than the distance. With the new row at 2 and the old
				// selection at 5, this queues 4 UP presses to the focused list.
				int cursorMoves = 0;
				cursorMoves = (originalListIndex - pos) + 1;
				for (int counter1 = 1; counter1 < cursorMoves+1; counter1++)
				{
					lvwCustom.Focus();
					SendKeys.Send("{UP}");
				}
			}
			else
			{
				int cursorMoves = 0;
				// Otherwise the distance itself is queued as DOWN presses: a new row at 6 and an
				// old selection at 1 gives 5. Equal positions send none.
				cursorMoves = (pos - originalListIndex);
				for (int counter1 = 1; counter1 < cursorMoves+1; counter1++)
				{
					lvwCustom.Focus();
					SendKeys.Send("{DOWN}");
				}			
			}
			// Persists the new row and its checked state to AppSettings, then refits the column in
			// case a scrollbar appeared.
			SaveCustomList();
			AdjustListViewColumns();
		}

		// **********UPDATE ITEM IN LIST**********
		private void UpdateItemInList()
		{
			// Needs a selection, since SelectedItems[0] throws without one; btnEditItem_Click
			// checks this before calling.
			ListViewItem lvwItem = lvwCustom.SelectedItems[0];
			int lvwIndex = lvwItem.Index;
			bool foundInList = false;
			int matches = 0;
            // Uses the same five-field comparison as AddItemToList over every row, including the
            // one being edited. Submitting unchanged values therefore matches that row and returns
            // without a change or a save.
            for (int n = 0; n < lvwCustom.Items.Count; n++)
			{
				string itemName = lvwCustom.Items[n].Text;
				string itemType = lvwCustom.Items[n].SubItems[1].Text;
				string itemPath = lvwCustom.Items[n].SubItems[2].Text;
				string itemRecursive = lvwCustom.Items[n].SubItems[3].Text;
				string itemDeleteTop = lvwCustom.Items[n].SubItems[4].Text;
				matches = 0;
				if (m_itemName == itemName)
					matches++;
				if (m_itemType == itemType)
					matches++;
				if (m_itemPath == itemPath)
					matches++;
				if (m_recursive.ToString() == itemRecursive)
					matches++;
				if (m_deleteTop.ToString() == itemDeleteTop)
					matches++;
				if (matches == 5)
				{
					foundInList = true;
					break;
				}
			}
			if (foundInList)
				return;
			lvwItem.Text = m_itemName;
			lvwItem.SubItems[1].Text = m_itemType;
			lvwItem.SubItems[2].Text = m_itemPath;
			lvwItem.SubItems[3].Text = Convert.ToString(m_recursive);
			lvwItem.SubItems[4].Text = Convert.ToString(m_deleteTop);
			switch(m_itemType)
			{
				case "folder":
					lvwItem.ImageIndex = m_imageFolder;
					break;
				case "file":
					lvwItem.ImageIndex = m_imageFile;
					break;
				case "key":
					lvwItem.ImageIndex = m_imageKey;
					break;
				case "value":
					lvwItem.ImageIndex = m_imageValue;
					break;
			}
			// Sort reapplies ascending order after the name changes. The loop then finds the row's
			// new position by reference so it can be selected and scrolled into view.
			lvwCustom.Sort();
			ListViewItem lvwref;
			lvwref = null;
			foundInList = false;
			int pos = 0;
			for (pos = 0; pos < lvwCustom.Items.Count; pos++)
			{
				lvwref = lvwCustom.Items[pos];
				if (lvwref == lvwItem)
				{
					foundInList = true;
					break;
				}
			}
			if (foundInList == true)
			{
				lvwCustom.Items[pos].Selected = true;
				lvwCustom.Items[pos].EnsureVisible();
				lvwCustom.Focus();
			}
			SaveCustomList();
			AdjustListViewColumns();
		}

		// **********DELETE ITEM FROM LIST**********
		private void DeleteItemFromList()
		{
			if (lvwCustom.SelectedIndices.Count == 0)
				return;
			ListViewItem lvwItem = lvwCustom.SelectedItems[0];
			int pos = lvwCustom.SelectedIndices[0];
			string itemName = lvwItem.Text;
			string itemType = lvwItem.SubItems[1].Text;
			string itemPath = lvwItem.SubItems[2].Text;
			string itemRecursive = lvwItem.SubItems[3].Text;
			string itemDeleteTop = lvwItem.SubItems[4].Text;
			// The selection then moves to the row that took the removed one's place, or to the
			// previous row if the last was removed. Deleting index 3 of 4 rows leaves 3 rows and
			// selects index 2.
			lvwCustom.Items[pos].Remove();

			int rowCount = lvwCustom.Items.Count;
			if (rowCount > 0)
			{
				if (pos >= rowCount)
				{
					if (pos - 1 >= 0)
						lvwCustom.Items[pos - 1].Selected = true;
				}
				else
					lvwCustom.Items[pos].Selected = true;
			}
			// Rewrites all remaining rows, so CustomCleanItemsEnd drops by one.
			SaveCustomList();
			AdjustListViewColumns();
		}
		#endregion

		#region Buttons

		// **********BUTTONS**********
		private void btnViewLog_Click(object sender, System.EventArgs e)
		{
			// The log sits under AppFileRoot. When it is missing, only a translated message is
			// shown.
			if (File.Exists (AppGlobal.Run.AppFileRoot + @"\cleanlog.txt") == false)
			{
				string msg = AppLanguage.Translate("dataClean", "noLogFile");
				MessageBox.Show(msg, "La Boss Key");
			}
			else
			{
				string fileName = AppGlobal.Run.AppFileRoot + @"\cleanlog.txt";
				// Opens the log with the program associated with .txt files. Mono refuses to start a
				// document (Win32Exception) instead of handing it to xdg-open: that is done here.
				try
				{
					Process.Start(fileName);
				}
				catch (Win32Exception)
				{
					try
					{
						// Backslashes become forward slashes and the path is quoted, so a path
						// with spaces is passed as one argument.
						Process.Start("xdg-open", "\"" + fileName.Replace('\\', '/') + "\"");
					}
					catch
					{
						// If the second launch fails for any reason, the user gets a translated
						// message instead of an exception.
						string msg = AppLanguage.Translate("dataClean", "couldNotOpenLog");
						MessageBox.Show(msg, "La Boss Key");
					}
				}
			}
		}

		private void btnSavedCookies_Click(object sender, System.EventArgs e)
		{
            // Global shortcuts stay off while the modal dialog is open and are turned back on
            // after it closes.
            Shortcuts.Enabled(false);
            SavedCookiesForm dlg = new SavedCookiesForm();
            dlg.ShowDialog();
            dlg.Dispose();
            Shortcuts.Enabled(true);		
		}

		private void btnOptions_Click(object sender, System.EventArgs e)
		{
            Shortcuts.Enabled(false);
            CleanOptionsForm dlg = new CleanOptionsForm();
            // FormState starts as "default"; this handler does not read it back after the dialog
            // closes.
            dlg.FormState = "default";
            dlg.ShowDialog();
            dlg.Dispose();
            Shortcuts.Enabled(true);
		}
		#endregion

		#region Controls

		// **********CUSTOM AND PRESET CONTROLS**********
		private void tvwPreset_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Ignores events during construction loading, and those raised by this handler's own
			// Checked assignments, which would otherwise re-enter it for every child.
			switch(m_runState)
			{
				case "firsttime":
					return;
				case "suspend":
					return;				
			}
			m_runState = "suspend";	
			TreeNode thisNode = e.Node;
			if (thisNode.Parent == null)
			{
				// Checking or unchecking a group copies its state to all its children; each of
				// their AfterCheck events returns early on "suspend".
				if (thisNode.Nodes.Count > 0)
				{
					foreach (TreeNode item in thisNode.Nodes)
				    item.Checked = thisNode.Checked;
				}
			}
			else
			{
				// Checking a child checks its parent. Unchecking clears the parent only when no
				// sibling is still checked.
				if (thisNode.Checked == true)
					thisNode.Parent.Checked = true;
				else
				{
					bool found = false;
					foreach (TreeNode item in thisNode.Parent.Nodes)
					{
						if (item.Checked == true)
						{
							found = true;
							break;
						}
					}
					if (found == false)
						thisNode.Parent.Checked = false;
				}
			}
			// The state is restored before saving. SavePresets writes every child, and
			// UpdateControlState refreshes the cookie button.
			m_runState = "normal";
			SavePresets();
			UpdateControlState();
		}
	
		private void tvwPreset_BeforeCollapse(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Cancelling every collapse keeps all three groups open.
			e.Cancel = true;
		}

		private void lvwCustom_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			switch(m_runState)
			{
				case "firsttime":
					return;
			}
			// ItemCheck fires before the state changes, so the new value is the negation of
			// e.CurrentValue. SaveCustomList writes rows in visual order, so list row n maps to
			// array row n + 1; row 0 updates array row 1.
			string itemName = AppSettings.CustomCleanItems[e.Index + 1, CustomItems.Name];
			Debug.WriteLine(itemName);
			bool currentValue = Convert.ToBoolean(e.CurrentValue);
			Debug.WriteLine(!currentValue);
			AppSettings.CustomCleanItems[e.Index + 1, CustomItems.Selected] = Convert.ToString(!currentValue);
		}
		#endregion

		#region Custom Buttons

		// **********ADD, DELETE AND EDIT BUTTONS***********
		private void btnAddItem_Click(object sender, System.EventArgs e)
		{
            // The dialog opens preset with an empty name, folder type and both flags off, in
            // "create" mode. Only a FormState of "submit" adds a row; "default" disposes and
            // returns, and any other value disposes and refreshes the buttons.
            Shortcuts.Enabled(false);
            CleanItemForm dlg = new CleanItemForm();
            dlg.ItemName = "";
            dlg.ItemType = "folder";
            dlg.ItemPath = "";
            dlg.Recursive = false;
            dlg.DeleteTop = false;
            dlg.FormState = "default";
            dlg.FormMode = "create";
            dlg.ShowDialog();
            Shortcuts.Enabled(true);

            switch (dlg.FormState)
            {
                case "default":
                    dlg.Dispose();
                    return;
                case "submit":
                    m_itemName = dlg.ItemName;
                    m_itemType = dlg.ItemType;
                    m_itemPath = dlg.ItemPath;
                    m_recursive = dlg.Recursive;
                    m_deleteTop = dlg.DeleteTop;
                    AddItemToList();
                    break;
            }
            dlg.Dispose();
            // Enables delete and edit now that a row may exist.
            UpdateControlState();
		}
		/// <summary>
		/// DeleteItemFromList does nothing without a selection; the button refresh disables delete
		/// and edit once the list is empty.
		/// </summary>
		private void btnDeleteItem_Click(object sender, System.EventArgs e)
		{
			DeleteItemFromList();
			UpdateControlState();
		}

		private void btnEditItem_Click(object sender, System.EventArgs e)
		{
			// Edit needs a selection. The selected row's hidden subitems seed the dialog, with the
			// two flags parsed from "True"/"False" text.
			if (lvwCustom.SelectedIndices.Count == 0)
				return;
            Shortcuts.Enabled(false);
			ListViewItem lvwItem = lvwCustom.SelectedItems[0];
			int lvwIndex = lvwCustom.SelectedIndices[0];
			string itemName = lvwItem.Text;
			string itemType = lvwItem.SubItems[1].Text;
			string itemPath = lvwItem.SubItems[2].Text;
			string itemRecursive = lvwItem.SubItems[3].Text;
			string itemDeleteTop = lvwItem.SubItems[4].Text;

            CleanItemForm dlg = new CleanItemForm();
            dlg.ItemName = itemName;
            dlg.ItemType = itemType;
            dlg.ItemPath = itemPath;
            dlg.Recursive = Convert.ToBoolean(itemRecursive);
            dlg.DeleteTop = Convert.ToBoolean(itemDeleteTop);
            dlg.FormState = "default";
            dlg.FormMode = "edit";
            dlg.ShowDialog();
            Shortcuts.Enabled(true);

			switch(dlg.FormState)
			{
				case "default":
					dlg.Dispose();
					return;				
				case "submit":
					m_itemName = dlg.ItemName;
                    m_itemType = dlg.ItemType;
					m_itemPath = dlg.ItemPath;
					m_recursive = dlg.Recursive;
					m_deleteTop = dlg.DeleteTop;
					// UpdateItemInList edits whichever row is selected, through SelectedItems[0].
					// The row count does not change, so the buttons are not refreshed.
					UpdateItemInList();
					break;
			}
			dlg.Dispose();
		}
		#endregion
	
		#region Properties
		
		// ***** RUN STATE PROPERTY *****
		public string RunState
		{
			// Lets outside code read or set the gate. Setting "firsttime" makes AfterCheck and
			// ItemCheck ignore changes, and makes the next Form_Load call UpdateControlState
			// again.
			get {return m_runState;}
			set {m_runState = value;}
		}
		#endregion
	}
}
