/*
 * A dialog that browses the local registry and returns a chosen key or value path. The caller sets
 * FormMode ("key" or "value") and RegistryPath before showing it. On load the tree is expanded
 * along that path, and each activation selects the matching value in the list. Subkeys are read
 * one level ahead of what is shown, so nodes can display an expand glyph before they are opened.
 * Select or Return stores the chosen path and sets FormState to "submit", Cancel sets "cancel",
 * and every close saves the window's offset from the settings form.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.XPath;

namespace App
{
	/// <summary>
	/// Summary description for RegistryViewerForm.
	/// </summary>
	public class RegistryViewerForm : System.Windows.Forms.Form
	{
		//Virtual Keys
		private const uint VK_ESCAPE = 0x1B;
		/// <summary>
		/// Compared with KeyEventArgs.KeyValue cast to uint in Form_KeyDown.
		/// </summary>
		private const uint VK_F5     = 0x74;
		private const uint VK_RETURN = 0x0D;

		//Mouse Input
		public const int MOUSEEVENTF_ABSOLUTE  = 0x8000;
		public const int MOUSEEVENTF_LEFTDOWN  = 0x0002;
		public const int MOUSEEVENTF_LEFTUP    = 0x0004;
		public const int MOUSEEVENTF_MIDDLEDOWN= 0x0020;
		public const int MOUSEEVENTF_MIDDLEUP  = 0x0040;
		public const int MOUSEEVENTF_MOVE      = 0x0001;
		public const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
		public const int MOUSEEVENTF_RIGHTUP   = 0x0010;

		public struct POINT
		{
			public int X;
			public int Y;
		}

		//Subclassed messages
		public const int WM_USER         = 1024;
		/// <summary>
		/// Private message 1024 + 8000 = 9024; WndProc answers it by running SelectListItem.
		/// </summary>
		public const int CWM_SELECTLISTITEM = WM_USER + 8000;

		[DllImport("user32.dll", EntryPoint="BlockInput")]
		public static extern bool BlockInput(bool fBlockIt);

		[DllImport("user32.dll", EntryPoint="GetCursorPos") ]
		public static extern bool GetCursorPos(ref POINT lpPoint);

		[DllImport("user32.dll", EntryPoint="mouse_event")]
		public static extern void mouse_event(uint dwFlags, int dx, int dy, uint dwData, int dwExtraInfo);

		[DllImport("user32.dll", EntryPoint="SetCursorPos")]
		public static extern bool SetCursorPos(int X, int Y);

		[DllImport("kernel32.dll", EntryPoint="Sleep")]
		public static extern void Sleep(uint dwMilliseconds);

		[DllImport("user32.dll", EntryPoint="GetForegroundWindow")]
		public static extern IntPtr GetForegroundWindow();

		/// <summary>
		/// Can queue CWM_SELECTLISTITEM to this window, so the list selection runs after the
		/// current message has been handled.
		/// </summary>
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern IntPtr PostMessage(IntPtr hWnd, int  msg, int wParam, int lParam);

		/// <summary>
		/// "submit" after a valid selection, "cancel" from the Cancel button; it is left unchanged
		/// when the form closes by Escape or the title bar.
		/// </summary>
		private string m_formState;
		/// <summary>
		/// Read by Form_Load, GetRegistryPath and lvwValues_Enter; any value other than "key" or
		/// "value" makes those three do nothing.
		/// </summary>
		private string m_formMode;
		/// <summary>
		/// Both input and output: a backslash-separated path with the hive first, such as
		/// HKEY_CURRENT_USER\Software\App, expanded on load and replaced by the selection on
		/// submit.
		/// </summary>
		private string m_registryPath = "";
		/// <summary>
		/// Decides in SelectListItem whether focus ends on the value list or on the key tree.
		/// </summary>
		private bool m_valueSelected = false;

		private System.Windows.Forms.ImageList m_imlKeyTreeView;
		private System.Windows.Forms.Label lblArea1;
		private System.Windows.Forms.Panel pnlArea2;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.TreeView tvwKeys;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.ListView lvwValues;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//--------------------------------------------------------------------------------------------
		#region Constructors and destructors

		public RegistryViewerForm()
		{
			this.ShowInTaskbar = false;

			// Double buffering with all painting in WM_PAINT reduces flicker while the tree and
			// list redraw.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			UpdateStyles();

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, because it configures the controls created there.
			SetUpForm();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			// The image list is created in SetUpForm rather than added to components, so it is
			// disposed separately.
			if(disposing) m_imlKeyTreeView.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblArea1 = new System.Windows.Forms.Label();

			this.pnlArea2 = new System.Windows.Forms.Panel();
			this.lvwValues = new System.Windows.Forms.ListView();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.tvwKeys = new System.Windows.Forms.TreeView();

			this.btnSelect = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();

			this.pnlArea2.SuspendLayout();
			this.SuspendLayout();

			// lblArea1
			this.lblArea1.BackColor = System.Drawing.SystemColors.Control;
			this.lblArea1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lblArea1.Location = new System.Drawing.Point(0, 229);
			this.lblArea1.Name = "lblArea1";
			this.lblArea1.Size = new System.Drawing.Size(696, 40);
			this.lblArea1.TabIndex = 0;

			// pnlArea2
			this.pnlArea2.BackColor = System.Drawing.SystemColors.Control;
			this.pnlArea2.Controls.Add(this.lvwValues);
			this.pnlArea2.Controls.Add(this.splitter1);
			this.pnlArea2.Controls.Add(this.tvwKeys);
			this.pnlArea2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlArea2.Location = new System.Drawing.Point(0, 0);
			this.pnlArea2.Name = "pnlArea2";
			this.pnlArea2.Size = new System.Drawing.Size(696, 229);
			this.pnlArea2.TabIndex = 1;

			// lvwValues
			this.lvwValues.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwValues.Location = new System.Drawing.Point(252, 0);
			this.lvwValues.Name = "lvwValues";
			this.lvwValues.Size = new System.Drawing.Size(444, 229);
			this.lvwValues.TabIndex = 1;
			this.lvwValues.Enter += new EventHandler(this.lvwValues_Enter);

			// splitter1
			this.splitter1.BackColor = System.Drawing.SystemColors.Control;
			this.splitter1.Location = new System.Drawing.Point(248, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(4, 229);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;

			// tvwKeys
			this.tvwKeys.Dock = System.Windows.Forms.DockStyle.Left;
			this.tvwKeys.ImageIndex = -1;
			this.tvwKeys.Location = new System.Drawing.Point(0, 0);
			this.tvwKeys.Name = "tvwKeys";
			this.tvwKeys.SelectedImageIndex = -1;
			this.tvwKeys.Size = new System.Drawing.Size(248, 229);
			this.tvwKeys.TabIndex = 0;
			this.tvwKeys.AfterSelect += new TreeViewEventHandler(this.AfterSelect);
			this.tvwKeys.BeforeExpand += new TreeViewCancelEventHandler(this.tvwKeys_BeforeExpand);

			// btnSelect
			this.btnSelect.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnSelect.Location = new System.Drawing.Point(528, 239);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(80, 23);
			this.btnSelect.TabIndex = 0;
			this.btnSelect.Text = "Select";
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);

			// btnCancel
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.Location = new System.Drawing.Point(608, 239);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

			// RegistryViewerForm
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(696, 269);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.pnlArea2);
			this.Controls.Add(this.lblArea1);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegistryViewerForm";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Registry Viewer";
			this.KeyDown += new KeyEventHandler(Form_KeyDown);
			this.Closing += new CancelEventHandler(Form_Closing);
			this.Load += new EventHandler(Form_Load);
			this.Move += new EventHandler(Form_Move);
			this.Activated += new EventHandler(this.Form_Activated);

			this.pnlArea2.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void SetUpForm()
		{
			this.SuspendLayout();
			// The stored position is an offset from the settings form; for example, settings at
			// (100,50) with offset (20,30) place this form at (120,80).
			this.Location = new Point(AppSettings.SettingsFormLeft + AppSettings.RegistryViewerLeft, AppSettings.SettingsFormTop + AppSettings.RegistryViewerTop);
			this.Icon = new Icon(AppGlobal.Run.ImagesFolder + @"\registry_16_256.ico");
			// Lets Form_KeyDown see Escape and Return before the focused control does.
			this.KeyPreview = true;
			this.Text = AppLanguage.Translate("registryViewer", "registryViewer");

			// The image list must exist before the tree is given it, and the tree must be set up
			// before root nodes are added.
			SetUpKeyImageList();
			SetUpKeyTreeView();
			SetUpValueListView();
			this.AddRootNodes();
			this.ResumeLayout(false);
		}

		private void SetUpKeyImageList()
		{
			// Index 0 is the closed folder and index 1 the open one, matching the tree's
			// ImageIndex 0 and SelectedImageIndex 1.
			m_imlKeyTreeView = new ImageList();
			Image image;
			image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/folderclosed_16_256.ico");
			m_imlKeyTreeView.Images.Add(image);
			image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/folderopen_16_256.ico");
			m_imlKeyTreeView.Images.Add(image);
		}


		private void SetUpKeyTreeView()
		{
			tvwKeys.AllowDrop = false;
			tvwKeys.CheckBoxes = false;
			tvwKeys.ContextMenu = null;
			tvwKeys.FullRowSelect = false;
			tvwKeys.HideSelection = false;
			tvwKeys.HotTracking = false;
			tvwKeys.ImageIndex = 0;
			tvwKeys.ImageList = m_imlKeyTreeView;
			tvwKeys.LabelEdit = false;
			tvwKeys.SelectedImageIndex = 1;
		}

		private void SetUpValueListView()
		{
			lvwValues.AllowColumnReorder = false;
			lvwValues.CheckBoxes = false;
			lvwValues.FullRowSelect = true;
			lvwValues.GridLines = false;
			lvwValues.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvwValues.HideSelection = true;
			lvwValues.LabelEdit = false;
			lvwValues.LabelWrap = false;
			lvwValues.MultiSelect = false;
			lvwValues.SmallImageList = null;
			lvwValues.Sorting = SortOrder.None;
			lvwValues.View = View.Details;
			// Filled by AfterSelect with each value's name and its data as text.
			lvwValues.Columns.Add("Name", 190, HorizontalAlignment.Left);
			lvwValues.Columns.Add("Data", 220, HorizontalAlignment.Left);
			lvwValues.Items.Clear();
		}

		/// <summary>
		/// This method is used to populate the TreeView with the
		/// root nodes as shown in RegEdit
		/// </summary>
		public void AddRootNodes()
		{
			Debug.WriteLine("AddRootNodes");
			// Suppresses redraws while the four hives and their first-level subkeys are added.
			tvwKeys.BeginUpdate();
	
			TreeNode node = new TreeNode("HKEY_CLASSES_ROOT", 0, 1);
			tvwKeys.Nodes.Add(node);
			// Loading the first level of subkeys now gives the root an expand glyph.
			AddBranch(node);
			
			node = new TreeNode("HKEY_CURRENT_USER", 0, 1);
			tvwKeys.Nodes.Add(node);
			AddBranch(node);

			node = new TreeNode("HKEY_LOCAL_MACHINE", 0, 1);
			tvwKeys.Nodes.Add(node);
			AddBranch(node);

			node = new TreeNode("HKEY_USERS", 0, 1);
			tvwKeys.Nodes.Add(node);
			AddBranch(node);

			// Nodes[1] is HKEY_CURRENT_USER, the default selection; ExpandRegistryPath may replace
			// it on load.
			tvwKeys.SelectedNode = tvwKeys.Nodes[1];
			tvwKeys.EndUpdate();
		}


		private void Form_Load(object sender, EventArgs e)
		{
			Debug.WriteLine("Form_Load");
			// In key mode the value list is greyed, and lvwValues_Enter keeps focus away from it.
			switch (m_formMode)
			{
				case "key":
					lvwValues.BackColor = SystemColors.ControlLight;
					break;
				case "value":
					break;
			}
			ExpandRegistryPath();
		}

		private void Form_Activated(object sender, EventArgs e)
		{
			Debug.WriteLine("Form_Activated");
			// Runs on every activation, so the value is reselected whenever the form regains
			// focus.
			SelectListItem();
		}

		private void SelectListItem()
		{
			if (lvwValues.Items.Count == 0) return;
			char[] charArray = {'\\'};
			// The last path segment is taken as the value name;
			// HKEY_CURRENT_USER\Software\App\Color gives "Color". In key mode it is the last key
			// name, which matches only if a value has that name.
			string[] pathSteps = m_registryPath.Split(charArray);
			string valueName = pathSteps[pathSteps.GetUpperBound(0)];

			bool itemMatched = false;
			int i = 0;
			for (i = 0; i < lvwValues.Items.Count; i++)
			{
				string s = lvwValues.Items[i].Text;
				// The comparison is exact and case-sensitive, and the first matching item wins.
				if (s == valueName)
				{
					itemMatched = true;
					break;
				}
			}
			// If no item matches, the first value is selected instead.
			if (itemMatched)
			{
				lvwValues.Items[i].Selected = true;
				lvwValues.Items[i].EnsureVisible();
				// The focus mark goes to the item itself: keys sent to the list would come after
				// the focus has moved to the tree below, and move the tree's selection instead.
				lvwValues.Items[i].Focused = true;
			}
			else lvwValues.Items[0].Selected = true;
			if (m_valueSelected) lvwValues.Focus(); else tvwKeys.Focus();
		}

		private void Form_Closing(object sender, CancelEventArgs e)
		{
			// Only the normal window state is saved, because minimized or maximized coordinates
			// are not the window's restored place.
			switch (this.WindowState)
			{
				case FormWindowState.Minimized:
					break;
				case FormWindowState.Maximized:
					break;
				default:
					// The inverse of SetUpForm: the offset is stored relative to the settings
					// form.
					AppSettings.RegistryViewerLeft = this.Left - AppSettings.SettingsFormLeft;
					AppSettings.RegistryViewerTop = this.Top - AppSettings.SettingsFormTop;
					break;
			}
			// Runs on every close, including Escape and Cancel.
			AppSettings.Save();
		}

		private void Form_Move(object sender, EventArgs e)
		{
			switch (this.WindowState)
			{
				case FormWindowState.Maximized:
					break;
				case FormWindowState.Minimized:
					break;
				default:
					// Keeps the stored offset current while the form is dragged.
					AppSettings.RegistryViewerLeft = this.Left - AppSettings.SettingsFormLeft;
					AppSettings.RegistryViewerTop = this.Top - AppSettings.SettingsFormTop;
					break;
			}
		}

		private void Form_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyValue carries the virtual-key code; F5 is caught but has no action.
			switch ((uint)e.KeyValue)
			{
				case VK_ESCAPE:
					this.Close();
					break;

				case VK_F5:
					break;

				case VK_RETURN:
					// With nothing selected a message is shown and the form stays open.
					if (!GetRegistryPath()) return;
					m_formState = "submit";
					this.Close();
					break;
			}
		}

		// subclass for the form
		protected override void WndProc(ref Message m)
		{
			bool processed = false;

			switch ((uint)m.Msg)
			{
				case CWM_SELECTLISTITEM:
					SelectListItem();
					processed = true;
					break;
			}

			if (processed)
				m.Result = IntPtr.Zero;
			else
				base.WndProc(ref m);
		}

		/// <summary>
		/// Walks RegistryPath one segment at a time, comparing each child's FullPath with the
		/// growing path. This works because the tree's PathSeparator is a backslash. For
		/// HKEY_CURRENT_USER\Software\App it matches the root, then HKEY_CURRENT_USER\Software,
		/// then HKEY_CURRENT_USER\Software\App. In value mode the last segment is a value name, so
		/// it matches no node and the key stays selected. Once a step fails, later steps cannot
		/// match either, because the path keeps growing while parentNode stays put.
		/// </summary>
		private void ExpandRegistryPath()
		{
			Debug.WriteLine("ExpandRegistryPath");
			Debug.WriteLine("m_registryPath: " + m_registryPath);
			// An empty or blank path leaves the default selection in place.
			if (m_registryPath.Trim().Length == 0) return;
			char[] charArray = {'\\'};
			string[] pathSteps = m_registryPath.Split(charArray);
			string registryPath = pathSteps[0];
			Debug.WriteLine("registryPath: " + registryPath);

			TreeNode refNode = null;
			bool matchFound = false;
			int i = 0;
			for (i = 0; i < tvwKeys.Nodes.Count; i++)
			{
				refNode = tvwKeys.Nodes[i];
				if (refNode.FullPath == registryPath)
				{
					matchFound = true;
					break;
				}
			}

			TreeNode parentNode = null;
			if (matchFound)
			{
				parentNode = refNode;
				// Selecting a node raises AfterSelect, which refills the value list.
				tvwKeys.SelectedNode = parentNode;
			}
			else
			{
				Debug.WriteLine("root node not found");
				return;
			}

			TreeNode targetNode = null;
			for (int j = 1; j < pathSteps.GetUpperBound(0) + 1; j++)
			{
				registryPath = registryPath + @"\" + pathSteps[j];
				Debug.WriteLine("registryPath: " + registryPath);

				if (parentNode.Nodes.Count > 0)
				{
					matchFound = false;
					for (i = 0; i < parentNode.Nodes.Count; i++)
					{
						targetNode = parentNode.Nodes[i];
						if (targetNode.FullPath == registryPath)
						{
							Debug.WriteLine("match found");
							matchFound = true;
							break;
						}
					}

					if (matchFound)
					{
						// Expanding raises BeforeExpand, which loads the subkeys of this node's
						// children and keeps the tree one level ahead.
						targetNode.Expand();
						targetNode.EnsureVisible();
						parentNode = targetNode;
						tvwKeys.SelectedNode = parentNode;
					}
					else 
					{
						Debug.WriteLine("FAILED to find subnode");
					}
				}
				else
				{
					// Remaining steps only log, because a node without children has nothing to
					// match.
					Debug.WriteLine("refNode has no child nodes. stop processing.");
				}
			}
		}

		/// <summary>
		/// Maps the hive name at the start of FullPath to its base key, opens the rest as a subkey
		/// and lists its values.
		/// </summary>
		private void AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode node = tvwKeys.SelectedNode;
			if (node == null) return;
			string path = node.FullPath;

			Microsoft.Win32.RegistryKey baseRegistryKey = null;
			if (path.StartsWith("HKEY_CLASSES_ROOT")) baseRegistryKey = Microsoft.Win32.Registry.ClassesRoot;
			else if (path.StartsWith("HKEY_CURRENT_USER")) baseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
			else if (path.StartsWith("HKEY_LOCAL_MACHINE")) baseRegistryKey = Microsoft.Win32.Registry.LocalMachine;
			else if (path.StartsWith("HKEY_USERS")) baseRegistryKey = Microsoft.Win32.Registry.Users;

			Microsoft.Win32.RegistryKey registryKey = null;
			try
			{
				if (node.Parent != null)
				{
					// The subkey name is everything after the first separator;
					// HKEY_CURRENT_USER\Software\App gives Software\App.
					int i = path.IndexOf(tvwKeys.PathSeparator);
					string subKeyName = path.Substring(i + 1);
					Debug.WriteLine("subKeyName: " + subKeyName);
					registryKey = baseRegistryKey.OpenSubKey(subKeyName);
				}
				else registryKey = baseRegistryKey;
			}
			catch
			{
				// A key that cannot be opened shows no values, so none of the previous key's is
				// taken for it.
				lvwValues.Items.Clear();
				return;
			}

			string[] valueNames = registryKey.GetValueNames();
			lvwValues.Items.Clear();
			for (int i = 0; i < valueNames.Length; i++)
			{
				// Data is shown through ToString, so binary or multi-string values show their type
				// name rather than their content.
				object regValue = registryKey.GetValue(valueNames[i]);
				if (regValue != null)
				{
					ListViewItem item = new ListViewItem(valueNames[i]);
					item.SubItems.Add(regValue.ToString());
					lvwValues.Items.Add(item);
				}
				else
				{
					// A value whose data comes back null is listed with the text "null".
					ListViewItem item = new ListViewItem(valueNames[i]);
					item.SubItems.Add("null");
					lvwValues.Items.Add(item);
				}
			}
			// A subkey was opened here; a root is the hive itself and stays open.
			if (node.Parent != null) registryKey.Close();
		}

		/// <summary>
		/// This method is used to search one level of subkeys and add them as child
		/// nodes of the selected node
		/// </summary>
		public void AddBranch(TreeNode node)
		{
			// A node that already has children counts as loaded, so repeated expansion adds no
			// duplicates.
			if (node.Nodes.Count > 0) return;
			string path = node.FullPath;

			Microsoft.Win32.RegistryKey baseRegistryKey = null;
			if (path.StartsWith("HKEY_CLASSES_ROOT")) baseRegistryKey = Microsoft.Win32.Registry.ClassesRoot;
			else if (path.StartsWith("HKEY_CURRENT_USER")) baseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
			else if (path.StartsWith("HKEY_LOCAL_MACHINE")) baseRegistryKey = Microsoft.Win32.Registry.LocalMachine;
			else if (path.StartsWith("HKEY_USERS")) baseRegistryKey = Microsoft.Win32.Registry.Users;

			Microsoft.Win32.RegistryKey registryKey = null;
			try
			{
                if (node.Parent != null)
                {
                    // Same hive and subkey split as in AfterSelect.
                    int i = path.IndexOf(tvwKeys.PathSeparator);
                    string subKeyName = path.Substring(i + 1);
                    registryKey = baseRegistryKey.OpenSubKey(subKeyName);
                }
                else
                {
                    registryKey = baseRegistryKey;
                }
            }
			catch
			{
				// A key that cannot be opened gets no child nodes, so it shows no expand glyph.
				return;
			}

			string[] subKeys = registryKey.GetSubKeyNames();
			foreach(string keyName in subKeys)
			{
				TreeNode currNode = new TreeNode(keyName, 0, 1);
				node.Nodes.Add(currNode);
			}
			// Only the opened subkey is closed; a root is the hive itself.
			if (node.Parent != null) registryKey.Close();
		}

		/// <summary>
		/// Stores the selection in m_registryPath and returns false, after a message, when the
		/// mode's required selection is missing. Key mode stores the node's FullPath. Value mode
		/// appends the value name, as in HKEY_CURRENT_USER\Software\App\Color. Other modes return
		/// true without changing the path.
		/// </summary>
		private bool GetRegistryPath()
		{
			switch (m_formMode)
			{
				case "key":
					if (tvwKeys.SelectedNode == null)
					{
						string s = AppLanguage.Translate("registryViewer", "mustSelectKey");
						MessageBox.Show(s, "Registry Viewer");
						return false;
					}
					m_registryPath = tvwKeys.SelectedNode.FullPath;
					break;
				case "value":
					if (lvwValues.SelectedItems.Count == 0)
					{
						string s = AppLanguage.Translate("registryViewer", "mustSelectValue");
						MessageBox.Show(s, "Registry Viewer");
						return false;
					}
					ListViewItem listItem = lvwValues.SelectedItems[0];
					m_registryPath = tvwKeys.SelectedNode.FullPath + @"\" + listItem.Text;
					break;
			}
			return true;
		}


		private void tvwKeys_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			Debug.WriteLine("tvwKeys_BeforeExpand");
			// A wait cursor is shown while one registry read runs for each child.
			this.Cursor = Cursors.WaitCursor;

			// Loads grandchildren, so each visible child gains an expand glyph if it has subkeys.
			foreach (TreeNode node in e.Node.Nodes) AddBranch(node);

			this.Cursor = Cursors.Default;
		}

		private void lvwValues_Enter(object sender, EventArgs e)
		{
			// In key mode the list cannot keep focus, so focus is handed back to the tree.
			if (m_formMode == "key") tvwKeys.Focus();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			m_formState = "cancel";
			this.Close();
		}

		private void btnSelect_Click(object sender, EventArgs e)
		{
			if (!GetRegistryPath()) return;
			// Set only once GetRegistryPath has accepted the selection.
			m_formState = "submit";
			this.Close();
		}
		#endregion

		#endregion

		#region Properties

		/// <summary>
		/// Read by the caller after the form closes to learn whether a path was submitted.
		/// </summary>
		public string FormState
		{
			get { return m_formState; }
			set { m_formState = value; }
		}

		/// <summary>
		/// Must be set before the form loads, because Form_Load reads it.
		/// </summary>
		public string FormMode
		{
			get { return m_formMode; }
			set { m_formMode = value; }
		}

		/// <summary>
		/// Set before showing to preselect a path; read after a "submit" to get the chosen key or
		/// value.
		/// </summary>
		public string RegistryPath
		{
			get { return m_registryPath; }
			set { m_registryPath = value; }
		}

		#endregion
	}
}
