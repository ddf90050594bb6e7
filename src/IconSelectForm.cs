/*
 * Shows a dialog that lists the system tray icons, lets the user pick one, and exposes the choice
 * through public properties that the caller reads after the dialog closes. The constructor builds
 * the controls and their translated labels. Load fills the list from TrayIcons and sizes the
 * columns, and the first activation selects the first row. Choosing a row copies its caption,
 * class, program and image into fields. Select, Enter and double-click set FormState to "submit"
 * before closing, while Cancel and Escape close without touching it. The window's position is kept
 * as an offset from the settings form.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;

using System.Windows.Forms;

using Win32;

namespace App
{
	public class IconSelectForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Stays true until the first activation finishes; while it is true,
		/// chkShowHidden_CheckedChanged returns early.
		/// </summary>
		private bool m_firstTimeRunning = true;
		private string m_formState;
		private string m_iconCaption;
		private string m_iconClassName;
		private string m_iconAppExe;
		private Image m_iconImage;
		private System.Windows.Forms.Button btnSelect;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.CheckBox chkShowHidden;
		private System.Windows.Forms.ListView lvwTrayIcons;
		private System.Windows.Forms.ImageList imlActiveIcons = new ImageList();
		/// <summary>
		/// GetSysTrayIcons fills this from index 1 through m_trayIconsEnd, and index 0 is never
		/// read.
		/// </summary>
		private TrayIcon[] m_trayIcons = new TrayIcon[101];
		private int m_trayIconsEnd = 0;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public IconSelectForm()
		{
			ShowInTaskbar = false;


			// These three styles plus UpdateStyles make the form paint double-buffered in
			// WM_PAINT, which cuts flicker.
			SetStyle (ControlStyles.DoubleBuffer, true);
			SetStyle (ControlStyles.AllPaintingInWmPaint, true);
			SetStyle (ControlStyles.UserPaint,true);
			UpdateStyles();

			// InitializeComponent must run first, because SetUpForm sets properties on the
			// controls it creates.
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
				if(components != null)
					components.Dispose();
				// The image list is created in a field initializer and is not in components, so it
				// has to be disposed here.
				imlActiveIcons.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnSelect = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.chkShowHidden = new System.Windows.Forms.CheckBox();
			this.lvwTrayIcons = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// btnSelect
			// 
			this.btnSelect.Location = new System.Drawing.Point(300, 168);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(80, 23);
			this.btnSelect.TabIndex = 115;
			this.btnSelect.Text = "Select";
			this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(380, 168);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 114;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// chkShowHidden
			// 
			this.chkShowHidden.BackColor = System.Drawing.SystemColors.Control;
			this.chkShowHidden.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkShowHidden.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowHidden.Location = new System.Drawing.Point(8, 168);
			this.chkShowHidden.Name = "chkShowHidden";
			this.chkShowHidden.Size = new System.Drawing.Size(136, 24);
			this.chkShowHidden.TabIndex = 117;
			this.chkShowHidden.Text = "Show hidden";
			this.chkShowHidden.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkShowHidden.CheckedChanged += new System.EventHandler(this.chkShowHidden_CheckedChanged);
			// 
			// lvwTrayIcons
			// 
			this.lvwTrayIcons.Location = new System.Drawing.Point(0, 0);
			this.lvwTrayIcons.Name = "lvwTrayIcons";
			this.lvwTrayIcons.Size = new System.Drawing.Size(464, 160);
			this.lvwTrayIcons.TabIndex = 118;
			this.lvwTrayIcons.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvwTrayIcons_KeyDown);
			this.lvwTrayIcons.DoubleClick += new System.EventHandler(this.lvwTrayIcons_DoubleClick);
			this.lvwTrayIcons.SelectedIndexChanged += new System.EventHandler(this.lvwTrayIcons_SelectedIndexChanged);

			// 
			// IconSelectForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(466, 199);
			this.Controls.Add(this.lvwTrayIcons);
			this.Controls.Add(this.chkShowHidden);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IconSelectForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Icon List";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form_Closing);
			this.Load += new System.EventHandler(this.Form_Load);
			this.Move += new System.EventHandler(this.Form_Move);
			this.Closed += new System.EventHandler(this.Form_Closed);
			this.Activated += new System.EventHandler(this.Form_Activated);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Location is the settings form's position plus the stored offset. For example, a settings
		/// form at (200,100) with offset (30,40) opens this at (230,140). StartPosition is Manual,
		/// so this value is kept.
		/// </summary>
		private void SetUpForm()
		{
			SuspendLayout();

			// The easy stuff: stuff that is the same every time the window is opened.
			this.Location = new System.Drawing.Point(AppSettings.SettingsFormLeft + AppSettings.IconsListLeft, AppSettings.SettingsFormTop + AppSettings.IconsListTop);
			this.Icon = new Icon(AppGlobal.Run.ImagesFolder + @"\icons_16_256.ico");
			KeyPreview = true;
			this.Text = AppLanguage.Translate("iconlist", "iconlist");
			this.chkShowHidden.Text = AppLanguage.Translate("iconlist", "showHidden");
			this.chkShowHidden.BackColor = System.Drawing.SystemColors.Control;
			// Setting Checked raises CheckedChanged, but the handler does nothing yet because
			// m_firstTimeRunning is still true.
			this.chkShowHidden.Checked = AppSettings.IconsShowHidden;
			SetupTrayIconList();
			this.btnSelect.Text = AppLanguage.Translate("iconlist", "select");
			this.btnCancel.Text = AppLanguage.Translate("iconlist", "cancel");

			ResumeLayout(false);
		}

		private void SetupTrayIconList()
		{
			lvwTrayIcons.AllowColumnReorder = false;
			lvwTrayIcons.AllowDrop = false;
			lvwTrayIcons.CheckBoxes = false;
			lvwTrayIcons.FullRowSelect = true;
			lvwTrayIcons.GridLines = true;
			lvwTrayIcons.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvwTrayIcons.HideSelection = false;
			lvwTrayIcons.LabelEdit = false;
			lvwTrayIcons.LabelWrap = false;
			lvwTrayIcons.MultiSelect = false;
			// Linking the list lets each item's ImageIndex show that icon in Details view.
			lvwTrayIcons.SmallImageList = imlActiveIcons;
			lvwTrayIcons.Sorting = SortOrder.None;
			lvwTrayIcons.View = View.Details;

			string lvwItemCaption = AppLanguage.Translate("iconlist", "caption");
			string lvwItemClass = AppLanguage.Translate("iconlist", "class");
			string lvwItemProgram = AppLanguage.Translate("iconlist", "program");
			lvwTrayIcons.Columns.Add(lvwItemCaption, 100, HorizontalAlignment.Left);
			lvwTrayIcons.Columns.Add(lvwItemClass, 110, HorizontalAlignment.Left);
			lvwTrayIcons.Columns.Add(lvwItemProgram, 90, HorizontalAlignment.Left);

			lvwTrayIcons.Items.Clear();
		}

		private void Form_Load(object sender, System.EventArgs e)
		{
			if (m_firstTimeRunning)
			{
				// The flag is set false around the column sizing and then restored to true, so
				// Form_Activated still treats the next activation as the first.
				LoadTrayIconList();
				m_firstTimeRunning = false;
				AdjustListViewColumns();
				m_firstTimeRunning = true;
			}
		}

		private void Form_Activated(object sender, System.EventArgs e)
		{
			// The count check stops Items[0] from throwing when no icon was listed.
			if (m_firstTimeRunning && lvwTrayIcons.Items.Count > 0)
			{
				// This runs only on the first activation, so later activations keep the user's
				// selection.
				lvwTrayIcons.Items[0].Selected = true;
				lvwTrayIcons.Focus();
			}
			// The setup ends here with or without rows, so the show-hidden box works from now on.
			m_firstTimeRunning = false;
		}

		private void Form_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			AppSettings.Save();
		}

		private void Form_Closed(object sender, System.EventArgs e)
		{
		}

		private void Form_Move(object sender, System.EventArgs e)
		{
			// Minimized and maximized positions are skipped so they don't overwrite the saved
			// offset. Otherwise the offset is the inverse of SetUpForm's sum, position minus
			// settings form position.
			switch(WindowState)
			{
				case FormWindowState.Minimized:
				case FormWindowState.Maximized:
					break;
				default:
					AppSettings.IconsListLeft = this.Left - AppSettings.SettingsFormLeft;
					AppSettings.IconsListTop = this.Top - AppSettings.SettingsFormTop;
					break;
			}
		}

		private void Form_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyValue)
			{
				case ((int)Keys.Escape):
					Close();
					break;
				// With KeyPreview on, the form sees keys first. This F5 reloads the list without
				// resizing the columns.
				case ((int)Keys.F5):
					LoadTrayIconList();
					break;
			}
		}

		private void LoadTrayIconList()
		{
			TrayIcons.RefreshIconCaptions();
			
			int i;
			TrayIcon trayIcon = null;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			// The end index is reset before the call fills it by ref, so a failed fetch leaves an
			// empty list.
			m_trayIconsEnd = 0;
			TrayIcons.GetSysTrayIcons(ref m_trayIcons, ref m_trayIconsEnd);
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			lvwTrayIcons.Items.Clear();
			imlActiveIcons.Images.Clear();
			
			if (m_trayIconsEnd > 0)
			{
				// The loop is 1-based and inclusive: an end of 3 reads indices 1, 2 and 3.
				for (i=1; i <= m_trayIconsEnd; i++)
				{
					trayIcon = m_trayIcons[i];
					Debug.WriteLine(i + ":");
					Debug.WriteLine("Caption: " + trayIcon.Caption);
					Debug.WriteLine("ClassName: " + trayIcon.ClassName);
					Debug.WriteLine("AppExe: " + trayIcon.AppExe);
					Debug.WriteLine("Image: " + trayIcon.SmallIcon.ToString());
					
					// Discard La Boss Key itself
					if (trayIcon.Caption == "La Boss Key")
						continue;
					
					string lvwItemCaption = trayIcon.Caption;
					// A blank or whitespace-only caption is shown as placeholder text, and that
					// text is what IconCaption returns if the row is picked.
					if (lvwItemCaption.Trim().Length == 0)
						lvwItemCaption = "[caption unavailable]";
					
					// Discard hidden tray icons if not wanted
					if (!AppSettings.IconsShowHidden && trayIcon.IsHidden)
						continue;

					System.Windows.Forms.ListViewItem listViewItem = new System.Windows.Forms.ListViewItem(lvwItemCaption);
					listViewItem.SubItems.Add(trayIcon.ClassName);
					listViewItem.SubItems.Add(trayIcon.AppExe);
					// An image is added only for rows that are kept, so Count - 1 always matches
					// the new item's position in the image list.
					imlActiveIcons.Images.Add(trayIcon.SmallIcon);
					listViewItem.ImageIndex = imlActiveIcons.Images.Count - 1;
					lvwTrayIcons.Items.Add(listViewItem);
				}
			}
		}

		private void AdjustListViewColumns()
		{
			// Columns 1 and 2 get fixed widths and column 0 takes the rest. With the designer
			// width of 464 that is 464-4-130-110 = 220, or 204 when a vertical scrollbar shows.
			// This needs the three columns from SetupTrayIconList.
			lvwTrayIcons.Columns[1].Width = 130;
			lvwTrayIcons.Columns[2].Width = 110;
			if((Win32Windows.GetWindowLong(lvwTrayIcons.Handle, Win32Windows.GWL_STYLE) & Win32Windows.WS_VSCROLL) != 0)
				lvwTrayIcons.Columns[0].Width = lvwTrayIcons.Width - 20 - lvwTrayIcons.Columns[1].Width - lvwTrayIcons.Columns[2].Width;
			else
				lvwTrayIcons.Columns[0].Width = lvwTrayIcons.Width - 4 - lvwTrayIcons.Columns[1].Width - lvwTrayIcons.Columns[2].Width;
		}

		private void lvwTrayIcons_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The selection is briefly empty while it changes. Returning here keeps the last
			// chosen values.
			if (lvwTrayIcons.SelectedIndices.Count == 0)
				return;
			
			int selectedIndex = lvwTrayIcons.SelectedIndices[0];
			System.Windows.Forms.ListViewItem listViewItem = lvwTrayIcons.Items[selectedIndex];
			m_iconCaption = listViewItem.Text;
			m_iconClassName = listViewItem.SubItems[1].Text;
			m_iconAppExe = listViewItem.SubItems[2].Text;
			m_iconImage = imlActiveIcons.Images[listViewItem.ImageIndex];
		}

		private void lvwTrayIcons_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyValue)
			{
				case ((int)Keys.Return):
					// Enter with nothing selected does nothing, so FormState is never "submit"
					// without a chosen row.
					if (lvwTrayIcons.SelectedIndices.Count == 0)
						return;
					m_formState = "submit";
					Close();
					e.Handled = true;
					break;
				case ((int)Keys.F5):
					LoadTrayIconList();
					AdjustListViewColumns();
					break;
			}
		}

		private void lvwTrayIcons_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking empty space leaves no selection and does nothing.
			if (lvwTrayIcons.SelectedIndices.Count == 0)
				return;
			m_formState = "submit";
			Close();
		}

		private void btnSelect_Click(object sender, System.EventArgs e)
		{
			// Like Enter, Select is ignored until a row is chosen.
			if (lvwTrayIcons.SelectedIndices.Count == 0)
				return;
			m_formState = "submit";
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void chkShowHidden_CheckedChanged(object sender, System.EventArgs e)
		{
			// The setting is saved before reloading, because LoadTrayIconList reads the hidden
			// filter from AppSettings.
			if (m_firstTimeRunning)
				return;
			AppSettings.IconsShowHidden = this.chkShowHidden.Checked;
			LoadTrayIconList();
			AdjustListViewColumns();
		}

		/// <summary>
		/// This is "submit" only after a confirmed choice. Otherwise it keeps whatever the caller
		/// set, which is how a cancel is told apart.
		/// </summary>
		public string FormState
		{
			get
			{
				return (m_formState);
			}
			set
			{
				m_formState = value;
			}
		}

		public string IconCaption
		{
			get
			{
				return (m_iconCaption);
			}
			set
			{
				m_iconCaption = value;
			}
		}

		public string IconClassName
		{
			get
			{
				return (m_iconClassName);
			}
			set
			{
				m_iconClassName = value;
			}
		}

		public string IconAppExe
		{
			get
			{
				return (m_iconAppExe);
			}
			set
			{
				m_iconAppExe = value;
			}
		}

		/// <summary>
		/// This holds the image taken from the image list when the row was selected.
		/// </summary>
		public Image IconImage
		{
			get
			{
				return (m_iconImage);
			}
			set
			{
				m_iconImage = value;
			}
		}
	}
}
