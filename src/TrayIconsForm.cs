/*
 * Shows and edits a list of tray icons. Each row has a picture, a caption, a three-state Show box
 * and a Special box, and buttons add, delete and reorder rows, while three switches are backed by
 * AppSettings. Rows are loaded from the 1-based string table AppSettings.TrayIconsList, with each
 * picture read from a PNG in the tray icons folder. Edits write the whole list back through
 * SaveTrayIconsList, which rewrites both the table and the PNG files. A second image list of
 * grayed copies, kept index-aligned with the normal one, is swapped in when UpdateControlState
 * disables the list. The m_runState flag stops checkbox events raised during setup from writing
 * settings until Form_Load has run once.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using Win32;
using CustomControls;

namespace App
{
	public class TrayIconsForm : UserControl
	{
		// Controls
		private Label lblTitle;
		private Button btnDelete;
		private Button btnAdd;
		private ListViewEx lvwTrayIcons;
		private GroupBox grpTrayIcons;
		private Button btnMoveDown;
		private Button btnMoveUp;
		private CheckBox chkHideAllIcons;
		private CheckBox chkHideUnlistedIcons;
		private CheckBox chkTrayIconsEnabled;
		private PictureBox picDisabled;
		private PictureBox picInfinity;

		/// <summary>
		/// Normal and grayed icon images, kept index-for-index so a row's ImageIndex points to the
		/// same icon in either list; ListEnabled picks which one the list view shows.
		/// </summary>
		private ImageList m_enabledImages = new ImageList();
		private ImageList m_disabledImages = new ImageList();
		/// <summary>
		/// Stays "firsttime" until Form_Load's first run; the checkbox handlers return early while
		/// it does, so the Checked values set in SetUpForm do not write back to AppSettings or save
		/// the list.
		/// </summary>
		private string m_runState = "firsttime";

		/// <summary>
		/// Details of the icon picked in IconSelectForm, set by btnAdd_Click just before
		/// AddIconToList reads them.
		/// </summary>
		private string m_iconCaption = null;
		private string m_iconClassName = null;
		private string m_iconAppExe = null;
		private Image m_iconImage = null;

		// Designer
		private Container components = null;

		public TrayIconsForm()
		{
			// Double buffering with all painting done in WM_PAINT reduces flicker when the list
			// and its embedded checkboxes redraw.
			SetStyle (ControlStyles.DoubleBuffer,true);
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint, true);
			UpdateStyles();

			// InitializeComponent must run first because SetUpForm fills and styles the controls
			// it creates.
			InitializeComponent();
			SetUpForm();
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing)
				if(components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		// Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnMoveDown = new System.Windows.Forms.Button();
			this.btnMoveUp = new System.Windows.Forms.Button();
			this.lvwTrayIcons = new CustomControls.ListViewEx();
			this.grpTrayIcons = new System.Windows.Forms.GroupBox();
			this.chkHideAllIcons = new System.Windows.Forms.CheckBox();
			this.chkHideUnlistedIcons = new System.Windows.Forms.CheckBox();
			this.chkTrayIconsEnabled = new System.Windows.Forms.CheckBox();
			this.picDisabled = new System.Windows.Forms.PictureBox();
			this.picInfinity = new System.Windows.Forms.PictureBox();
			this.grpTrayIcons.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.Color.FromArgb(((byte)(94)), ((byte)(94)), ((byte)(94)));
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitle.ForeColor = System.Drawing.Color.White;
			this.lblTitle.Location = new System.Drawing.Point(8, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(392, 23);
			this.lblTitle.TabIndex = 62;
			this.lblTitle.Text = "Tray Icons";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(368, 64);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(32, 23);
			this.btnDelete.TabIndex = 2;
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(368, 40);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(32, 23);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnMoveDown
			// 
			this.btnMoveDown.Location = new System.Drawing.Point(368, 232);
			this.btnMoveDown.Name = "btnMoveDown";
			this.btnMoveDown.Size = new System.Drawing.Size(32, 23);
			this.btnMoveDown.TabIndex = 4;
			this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
			// 
			// btnMoveUp
			// 
			this.btnMoveUp.Location = new System.Drawing.Point(368, 208);
			this.btnMoveUp.Name = "btnMoveUp";
			this.btnMoveUp.Size = new System.Drawing.Size(32, 23);
			this.btnMoveUp.TabIndex = 3;
			this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
			// 
			// lvwTrayIcons
			// 
			this.lvwTrayIcons.Location = new System.Drawing.Point(8, 40);
			this.lvwTrayIcons.Name = "lvwTrayIcons";
			this.lvwTrayIcons.Size = new System.Drawing.Size(352, 216);
			this.lvwTrayIcons.TabIndex = 0;
			this.lvwTrayIcons.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvwTrayIcons_KeyDown);
			// 
			// grpTrayIcons
			// 
			this.grpTrayIcons.Controls.Add(this.chkHideAllIcons);
			this.grpTrayIcons.Controls.Add(this.chkHideUnlistedIcons);
			this.grpTrayIcons.Controls.Add(this.chkTrayIconsEnabled);
			this.grpTrayIcons.Location = new System.Drawing.Point(8, 264);
			this.grpTrayIcons.Name = "grpTrayIcons";
			this.grpTrayIcons.Size = new System.Drawing.Size(392, 88);
			this.grpTrayIcons.TabIndex = 223;
			this.grpTrayIcons.TabStop = false;
			// 
			// chkHideAllIcons
			// 
			this.chkHideAllIcons.BackColor = System.Drawing.SystemColors.Control;
			this.chkHideAllIcons.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideAllIcons.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHideAllIcons.Location = new System.Drawing.Point(208, 48);
			this.chkHideAllIcons.Name = "chkHideAllIcons";
			this.chkHideAllIcons.Size = new System.Drawing.Size(168, 32);
			this.chkHideAllIcons.TabIndex = 2;
			this.chkHideAllIcons.Text = "Hide all icons";
			this.chkHideAllIcons.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideAllIcons.CheckedChanged += new System.EventHandler(this.chkHideAllIcons_CheckedChanged);
			// 
			// chkHideUnlistedIcons
			// 
			this.chkHideUnlistedIcons.BackColor = System.Drawing.SystemColors.Control;
			this.chkHideUnlistedIcons.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideUnlistedIcons.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkHideUnlistedIcons.Location = new System.Drawing.Point(208, 16);
			this.chkHideUnlistedIcons.Name = "chkHideUnlistedIcons";
			this.chkHideUnlistedIcons.Size = new System.Drawing.Size(168, 32);
			this.chkHideUnlistedIcons.TabIndex = 1;
			this.chkHideUnlistedIcons.Text = "Hide nonlisted icons";
			this.chkHideUnlistedIcons.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkHideUnlistedIcons.CheckedChanged += new System.EventHandler(this.chkHideUnlistedIcons_CheckedChanged);
			// 
			// chkTrayIconsEnabled
			// 
			this.chkTrayIconsEnabled.BackColor = System.Drawing.SystemColors.Control;
			this.chkTrayIconsEnabled.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkTrayIconsEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkTrayIconsEnabled.Location = new System.Drawing.Point(16, 16);
			this.chkTrayIconsEnabled.Name = "chkTrayIconsEnabled";
			this.chkTrayIconsEnabled.Size = new System.Drawing.Size(168, 32);
			this.chkTrayIconsEnabled.TabIndex = 0;
			this.chkTrayIconsEnabled.Text = "On/Off";
			this.chkTrayIconsEnabled.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.chkTrayIconsEnabled.CheckedChanged += new System.EventHandler(this.chkTrayIconsEnabled_CheckedChanged);
			// 
			// picDisabled
			// 
			this.picDisabled.Location = new System.Drawing.Point(160, 112);
			this.picDisabled.Name = "picDisabled";
			this.picDisabled.Size = new System.Drawing.Size(64, 64);
			this.picDisabled.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picDisabled.TabIndex = 224;
			this.picDisabled.TabStop = false;
			// 
			// picInfinity
			// 
			this.picInfinity.BackColor = System.Drawing.Color.FromArgb(((byte)(224)), ((byte)(224)), ((byte)(224)));
			this.picInfinity.Location = new System.Drawing.Point(160, 120);
			this.picInfinity.Name = "picInfinity";
			this.picInfinity.Size = new System.Drawing.Size(64, 48);
			this.picInfinity.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picInfinity.TabIndex = 225;
			this.picInfinity.TabStop = false;
			// 
			// TrayIconsForm
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.picInfinity);
			this.Controls.Add(this.picDisabled);
			this.Controls.Add(this.grpTrayIcons);
			this.Controls.Add(this.lvwTrayIcons);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnMoveDown);
			this.Controls.Add(this.btnMoveUp);
			this.Controls.Add(this.lblTitle);
			this.Name = "TrayIconsForm";
			this.Size = new System.Drawing.Size(688, 368);
			this.Load += new System.EventHandler(this.Form_Load);
			this.grpTrayIcons.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Fills texts, images and list rows, then sets the three switches from AppSettings;
		/// setting Checked here raises CheckedChanged, which the handlers ignore while m_runState
		/// is still "firsttime".
		/// </summary>
		private void SetUpForm()
		{
			SuspendLayout();

            lblTitle.Text = AppLanguage.Translate("trayicons", "trayicons");
			// Columns must exist before LoadTrayIconList adds rows and embeds checkboxes into
			// columns 1 and 2.
			SetupTrayIconList();
			LoadTrayIconList();
            picDisabled.BackColor = SystemColors.Control;
            picDisabled.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/disabled_64_256.bmp");
            picInfinity.BackColor = SystemColors.Control;
            picInfinity.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/infinity_64_256.bmp");

            btnAdd.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/icons_16_256.ico");
            btnDelete.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/minussign_16_256.ico");
            btnMoveUp.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/arrowup_16_256.ico");
            btnMoveDown.Image = new Bitmap(AppGlobal.Run.ImagesFolder + "/arrowdown_16_256.ico");
            chkTrayIconsEnabled.Text = AppLanguage.Translate("trayicons", "onoff");
            chkTrayIconsEnabled.BackColor = SystemColors.Control;
            chkTrayIconsEnabled.Checked = AppSettings.TrayIconsEnabled;
            chkHideUnlistedIcons.Text = AppLanguage.Translate("trayicons", "hideNonlistedIcons");
            chkHideUnlistedIcons.BackColor = SystemColors.Control;
            chkHideUnlistedIcons.Checked = AppSettings.HideUnlistedIcons;
            chkHideAllIcons.Text = AppLanguage.Translate("trayicons", "hideAllIcons");
            chkHideAllIcons.BackColor = SystemColors.Control;
            chkHideAllIcons.Checked = AppSettings.HideAllIcons;

			ResumeLayout(false);
		}

		private void SetupTrayIconList()
		{
			lvwTrayIcons.AllowColumnReorder = false;
			lvwTrayIcons.CheckBoxes = false;
			lvwTrayIcons.FullRowSelect = true;
			lvwTrayIcons.GridLines = true;
			lvwTrayIcons.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvwTrayIcons.HideSelection = true;
			lvwTrayIcons.LabelEdit = false;
			lvwTrayIcons.LabelWrap = false;
			lvwTrayIcons.MultiSelect = false;
			lvwTrayIcons.SmallImageList = m_enabledImages;
			lvwTrayIcons.Sorting = SortOrder.None;
			lvwTrayIcons.View = View.Details;

			string captionText = AppLanguage.Translate("trayicons", "caption");
			string showCaption = AppLanguage.Translate("trayicons", "show");
			string specialCaption = AppLanguage.Translate("trayicons", "special");

			// Columns 1 and 2 hold no text; each row's Show and Special checkboxes are embedded
			// there.
			lvwTrayIcons.Columns.Add(captionText,200,HorizontalAlignment.Left);
			lvwTrayIcons.Columns.Add(showCaption,80,HorizontalAlignment.Left);
			lvwTrayIcons.Columns.Add(specialCaption,80,HorizontalAlignment.Left);
			// Zero-width columns 3 to 5 keep class name, executable and image name on each row as
			// SubItems[3] to [5], which saving, swapping and the duplicate check read.
			lvwTrayIcons.Columns.Add("ClassName",0,HorizontalAlignment.Left);
			lvwTrayIcons.Columns.Add("AppExe",0,HorizontalAlignment.Left);
			lvwTrayIcons.Columns.Add("ImageName",0,HorizontalAlignment.Left);

			lvwTrayIcons.Items.Clear();
		}

		/// <summary>
		/// Runs UpdateControlState only on the first Load, then switches m_runState to "normal",
		/// which turns the checkbox handlers on.
		/// </summary>
		private void Form_Load(object sender, System.EventArgs e)
		{
			if ( m_runState == "firsttime")
			{
				UpdateControlState();
				m_runState = "normal";
			}
		}

        /// <summary>
        /// Sizes the caption column to fill the width left by the two 80-pixel checkbox columns,
        /// subtracting a larger margin when the list has a vertical scrollbar. With the 352-pixel
        /// list on "XP" and a scrollbar, column 0 becomes 352 - 22 - 80 - 80 = 170; without one it
        /// becomes 352 - 4 - 160 = 188. Platform values other than "2000", "XP" and "2003" leave
        /// the width unchanged.
        /// </summary>
        private void AdjustListViewColumns()
        {
            if ((Win32Windows.GetWindowLong(lvwTrayIcons.Handle, Win32.Winuser.GWL_STYLE) & Win32.Winuser.WS_VSCROLL) != 0)
            {
                switch (AppGlobal.Run.Platform)
                {
                    case "2000":
                        lvwTrayIcons.Columns[0].Width = lvwTrayIcons.Width - 20 - lvwTrayIcons.Columns[1].Width - lvwTrayIcons.Columns[2].Width;
                        break;
                    case "XP":
                    case "2003":
                        lvwTrayIcons.Columns[0].Width = lvwTrayIcons.Width - 22 - lvwTrayIcons.Columns[1].Width - lvwTrayIcons.Columns[2].Width;
                        break;
                }
            }
            else
            {
                switch (AppGlobal.Run.Platform)
                {
                    case "2000":
                        lvwTrayIcons.Columns[0].Width = lvwTrayIcons.Width - 4 - lvwTrayIcons.Columns[1].Width - lvwTrayIcons.Columns[2].Width;
                        break;
                    case "XP":
                    case "2003":
                        lvwTrayIcons.Columns[0].Width = lvwTrayIcons.Width - 4 - lvwTrayIcons.Columns[1].Width - lvwTrayIcons.Columns[2].Width;
                        break;
                }
            }
        }

		/// <summary>
		/// Derives the controls' enabled and visible state from AppSettings with three outcomes.
		/// Off disables everything and shows picDisabled. On with HideAllIcons grays the list,
		/// disables every button and the hide-unlisted switch and shows picInfinity. On otherwise
		/// enables the list and Add, and enables Delete and the move buttons only when rows exist.
		/// </summary>
		private void UpdateControlState()
		{
			if ( AppSettings.TrayIconsEnabled )
			{
				if ( AppSettings.HideAllIcons )
					ListEnabled ( false );
				else
					ListEnabled ( true );

				btnAdd.Enabled = true;

				chkHideUnlistedIcons.Enabled = true;
				chkHideAllIcons.Enabled = true;
				picDisabled.Visible = false;

				if ( lvwTrayIcons.Items.Count > 0 )
				{
					btnDelete.Enabled = true;
					btnMoveUp.Enabled = true;
					btnMoveDown.Enabled = true;
				}
				else
				{
					btnDelete.Enabled = false;
					btnMoveUp.Enabled = false;
					btnMoveDown.Enabled = false;
				}

				// This block runs after the row-count check so that hiding all icons overrides the
				// buttons enabled there.
				if ( AppSettings.HideAllIcons )
				{
					btnAdd.Enabled = false;
					btnDelete.Enabled = false;
					btnMoveUp.Enabled = false;
					btnMoveDown.Enabled = false;
					chkHideUnlistedIcons.Enabled = false;
					picInfinity.Visible = true;
				}
				else
				{
					chkHideUnlistedIcons.Enabled = true;
					picInfinity.Visible = false;
				}
			}
			else
			{
				ListEnabled(false);
				btnAdd.Enabled = false;
				btnDelete.Enabled = false;
				btnMoveUp.Enabled = false;
				btnMoveDown.Enabled = false;
				chkHideUnlistedIcons.Enabled = false;
				chkHideAllIcons.Enabled = false;
				picInfinity.Visible = false;
				picDisabled.Visible = true;
			}
		}

		/// <summary>
		/// Switches the list between its normal look and a grayed, non-scrollable one by swapping
		/// the image list and text color and enabling or disabling both embedded checkboxes of each
		/// row.
		/// </summary>
		private void ListEnabled ( bool mode )
		{
			if ( mode )
			{
				lvwTrayIcons.Scrollable = true;
				lvwTrayIcons.ForeColor = SystemColors.WindowText;
				lvwTrayIcons.SmallImageList = m_enabledImages;
				lvwTrayIcons.Refresh();

				if ( lvwTrayIcons.Items.Count > 0 )
				{
					for ( int i = 0; i < lvwTrayIcons.Items.Count; i++)
					{
						CheckBox chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, i));
						chkShow.Enabled = true;
						chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, i));
						chkShow.Enabled = true;
					}
				}
			}
			else
			{
				lvwTrayIcons.Scrollable = false;

				// With MultiSelect off there is at most one selected row, so deselecting the first
				// selected index clears the selection.
				if ( lvwTrayIcons.SelectedIndices.Count > 0 )
					lvwTrayIcons.Items[ lvwTrayIcons.SelectedIndices[0] ].Selected = false;

				lvwTrayIcons.ForeColor = SystemColors.GrayText;
				lvwTrayIcons.SmallImageList = m_disabledImages;
				lvwTrayIcons.Refresh();

				if ( lvwTrayIcons.Items.Count > 0 )
				{
					for ( int i = 0; i < lvwTrayIcons.Items.Count; i++)
					{
						CheckBox chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, i));
						chkShow.Enabled = false;
						chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, i));
						chkShow.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds m_disabledImages as grayed copies of the images the list currently shows, in
		/// the same order, so ImageIndex values stay valid after ListEnabled swaps lists. Each copy
		/// is drawn normally onto a new bitmap of the same size and then overdrawn with
		/// ControlPaint.DrawImageDisabled. With no rows it returns without touching either list.
		/// </summary>
		public void UpdateListviewImages()
		{
			// Create grayed icons for ImageList
			if ( lvwTrayIcons.Items.Count == 0 ) return;
			
			m_enabledImages = lvwTrayIcons.SmallImageList;
			m_disabledImages = new ImageList();

			for ( int i = 0; i < lvwTrayIcons.SmallImageList.Images.Count; i++) 
			{
				Image orgImage = lvwTrayIcons.SmallImageList.Images[i];
				Bitmap bitmap = new Bitmap(orgImage);
				Bitmap grayBitmap = new Bitmap(bitmap.Width,bitmap.Height);

				Graphics graphics = Graphics.FromImage(grayBitmap);
				graphics.DrawImage(bitmap,0,0);
				ControlPaint.DrawImageDisabled(graphics,bitmap,0,0,Color.Empty);

				graphics.Dispose();
				bitmap.Dispose();
				m_disabledImages.Images.Add(grayBitmap);
			}
		}

		/// <summary>
		/// Rebuilds all rows from AppSettings.TrayIconsList, whose rows run from 1 to
		/// TrayIconsListEnd inclusive; for listEnd 3 the loop reads rows 1, 2 and 3. Each row's
		/// picture is added to m_enabledImages, and the row's ImageIndex is that picture's
		/// position.
		/// </summary>
		private void LoadTrayIconList()
		{
			string[,] list = null;
			int listEnd = 0;
			list = AppSettings.TrayIconsList;
			listEnd = AppSettings.TrayIconsListEnd;

			lvwTrayIcons.Items.Clear();
			m_enabledImages.Images.Clear();

			if ( listEnd > 0 )
			{
				for ( int i = 1; i < listEnd+1; i++ ) 
				{
					string caption = list[i,IconList.Caption];
					// Show holds a CheckState number and Special a bool string, matching what
					// SaveTrayIconsList writes with int and bool ToString.
					int show = System.Convert.ToInt32(list[i,IconList.Show]);
					bool special = System.Convert.ToBoolean(list[i,IconList.Special]);
					string className = list[i,IconList.ClassName];
					string appExe = list[i,IconList.AppExe];
					string imageName = list[i,IconList.ImageName];
					Image img;
					try
					{
						// An image that is missing or unreadable falls back to the question-mark
						// icon. If that fallback fails too, the exception is not caught.
						// The stream is closed also when the file is no image.
						using ( FileStream fs = new FileStream( AppGlobal.Run.TrayIconsFolder+"\\"+imageName+".png", FileMode.Open ) )
							img = Image.FromStream(fs);
					}
					catch
					{
						FileStream fs = new FileStream( AppGlobal.Run.ImagesFolder+"\\question_16_256.ico", FileMode.Open );
						img = Image.FromStream(fs);
						fs.Close();
					}

					ListViewItem newLvwItem = new ListViewItem(caption);
					// Empty subitems for columns 1 and 2 keep the hidden values at SubItems[3] to
					// [5].
					newLvwItem.SubItems.Add("");
					newLvwItem.SubItems.Add("");
					newLvwItem.SubItems.Add(className);
					newLvwItem.SubItems.Add(appExe);
					newLvwItem.SubItems.Add(imageName);

					m_enabledImages.Images.Add(img);
					newLvwItem.ImageIndex = m_enabledImages.Images.Count - 1;
					lvwTrayIcons.Items.Add(newLvwItem);

					CheckBox chkShow = new CheckBox();
					chkShow.Width = 12;
					chkShow.Height = 12;
					// ThreeState lets a stored value of 2 (Indeterminate) be shown alongside 0 and
					// 1.
					chkShow.ThreeState = true;
					chkShow.CheckState = (CheckState)show;
					chkShow.Click += new System.EventHandler(this.chkShow_Click);
					lvwTrayIcons.AddEmbeddedControl(chkShow,1,newLvwItem.Index);

					CheckBox chkSpecial = new CheckBox();
					chkSpecial.Width = 12;
					chkSpecial.Height = 12;
					chkSpecial.Checked = special;
					chkSpecial.Click += new System.EventHandler(this.chkSpecial_Click);
					lvwTrayIcons.AddEmbeddedControl(chkSpecial,2,newLvwItem.Index);
				}
			}
			// The caption column width depends on whether the rows need a scrollbar, and the gray
			// list must match the images just loaded.
			AdjustListViewColumns();
			UpdateListviewImages();
		}

		/// <summary>
		/// Writes the visible rows back into AppSettings in list order, starting at row 1, and
		/// rewrites the icon folder. Every file in it is deleted, then one PNG per row is saved
		/// under that row's image name from m_enabledImages. Rows beyond the new listEnd stay in
		/// the array; LoadTrayIconList reads only up to TrayIconsListEnd.
		/// </summary>
		private void SaveTrayIconsList()
		{
			string[,] list = null;
			int listEnd = 0;
			list = AppSettings.TrayIconsList;

			// Delete folders icons
			string[] lst = Directory.GetFiles( AppGlobal.Run.TrayIconsFolder );
			foreach ( string s in lst )
				File.Delete(s);

			if ( lvwTrayIcons.Items.Count > 0 )
			{
				for (int i = 0; i < lvwTrayIcons.Items.Count; i++) 
				{
					System.Diagnostics.Debug.WriteLine("imlEnabledIcons, Count: "+i);
					ListViewItem lvwItem = lvwTrayIcons.Items[i];

					string caption = lvwItem.Text;
					string className = lvwItem.SubItems[3].Text;
					string appExe = lvwItem.SubItems[4].Text;
					string imageName = lvwItem.SubItems[5].Text;
					Image img = m_enabledImages.Images[lvwItem.ImageIndex];

					CheckBox chkShow = null;
					chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, i));
					// CheckState is stored as its number: 0 unchecked, 1 checked, 2 indeterminate.
					int show = (int)chkShow.CheckState;
					chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, i));
					bool special = chkShow.Checked;
				
					// Incremented before use, so the first row lands at index 1.
					listEnd++;
					list[listEnd,IconList.Caption] = caption;
					list[listEnd,IconList.Show] = show.ToString() ;
					list[listEnd,IconList.Special] = special.ToString();
					list[listEnd,IconList.ClassName] = className;
					list[listEnd,IconList.AppExe] = appExe;
					list[listEnd,IconList.ImageName] = imageName;

					// Write icons to folder
					using ( FileStream fs = new FileStream(AppGlobal.Run.TrayIconsFolder+"\\"+imageName+".png" ,FileMode.Create) )
						img.Save(fs, ImageFormat.Png);
				}
			}

			AppSettings.TrayIconsList = list;
			AppSettings.TrayIconsListEnd = listEnd;
		}

		/// <summary>
		/// Advances the selected row's Show box through 0, 1, 2 and back to 0; for example
		/// Indeterminate (2) becomes 3 and wraps to Unchecked (0).
		/// </summary>
		private void SetShowCheckBox()
		{	
			if ( lvwTrayIcons.SelectedIndices.Count == 0 ) return;

			ListViewItem lvwItem = lvwTrayIcons.Items[ lvwTrayIcons.SelectedIndices[0] ];

			CheckBox chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, lvwItem.Index));
			int state = (int)chkShow.CheckState;
			System.Diagnostics.Debug.WriteLine("state: "+state);

			// Toggle states
			state++;
			if ( state > 2 ) state = 0;
			chkShow.CheckState = (CheckState)state;
		}

		/// <summary>
		/// Flips the selected row's Special box; the key handler saves the list afterwards.
		/// </summary>
		private void SetSpecialCheckBox()
		{	
			if ( lvwTrayIcons.SelectedIndices.Count == 0 ) return;

			ListViewItem lvwItem = lvwTrayIcons.Items[ lvwTrayIcons.SelectedIndices[0] ];

			CheckBox chkSpecial = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, lvwItem.Index));
			bool state = chkSpecial.Checked;
			System.Diagnostics.Debug.WriteLine("state: "+state);

			// Toggle states
			if ( state == true )
				state = false;
			else
				state = true;

			chkSpecial.Checked = state;
		}

		/// <summary>
		/// Adds the icon held in the m_icon fields unless it matches an existing row. It then gives
		/// the icon a random image name, adds its picture to both image lists, embeds its
		/// checkboxes, saves, and selects the new last row.
		/// </summary>
		private void AddIconToList ()
		{
			int count = lvwTrayIcons.Items.Count;

			if ( count > 0 )
			{
				bool found = false;
				for (int i = 0; i < count; i++ )
				{
					string caption = lvwTrayIcons.Items[i].Text;
					string className = lvwTrayIcons.Items[i].SubItems[3].Text;
					string appExe = lvwTrayIcons.Items[i].SubItems[4].Text;

					CheckBox chkRowSpecial = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, i));
					bool special = chkRowSpecial.Checked;

					string iconId1;
					string iconId2;
					// The match rule follows the existing row's Special box: both identifiers are
					// built in "special" mode for special rows and "full" mode otherwise, so each
					// compared pair uses the same mode.
					if ( special )
					{
						iconId1 = TrayIcons.GetIconIdentifier(m_iconCaption,m_iconClassName,m_iconAppExe,"special");
						iconId2 = TrayIcons.GetIconIdentifier(caption,className,appExe,"special");
					}
					else
					{
						iconId1 = TrayIcons.GetIconIdentifier(m_iconCaption,m_iconClassName,m_iconAppExe,"full");
						iconId2 = TrayIcons.GetIconIdentifier(caption,className,appExe,"full");
					}
					if ( iconId2 == iconId1 ) 
					{
						found = true;
						break;
					}
				}
				if ( found )
				{
					MessageBox.Show("Tray icon already added to list.");
					return;
				}
			}

			ListViewItem newLvwItem = new ListViewItem(m_iconCaption);
			newLvwItem.SubItems.Add("");
			newLvwItem.SubItems.Add("");
			newLvwItem.SubItems.Add(m_iconClassName);
			newLvwItem.SubItems.Add(m_iconAppExe);

			Random rand = new Random();
			// This number, from 1 to 999999, becomes the PNG file name under which
			// SaveTrayIconsList stores the picture.
			string imageName = rand.Next(1,1000000).ToString();
			newLvwItem.SubItems.Add(imageName);

			m_enabledImages.Images.Add(m_iconImage);
			newLvwItem.ImageIndex = m_enabledImages.Images.Count - 1;
			lvwTrayIcons.Items.Add(newLvwItem);
			// The gray list gets the new icon too, for when the list is disabled.
			UpdateListviewImages();

			CheckBox chkShow = new CheckBox();
			chkShow.Width = 12;
			chkShow.Height = 12;
			chkShow.ThreeState = true;
			chkShow.CheckState = CheckState.Checked;
			chkShow.Click += new System.EventHandler(this.chkShow_Click);
			lvwTrayIcons.AddEmbeddedControl(chkShow,1,newLvwItem.Index);

			CheckBox chkSpecial = new CheckBox();
			chkSpecial.Width = 12;
			chkSpecial.Height = 12;
			// A new row with this caption text starts with Special checked, so later duplicate
			// checks against it use the "special" identifier mode.
			if ( m_iconCaption == "[caption unavailable]" ) chkSpecial.Checked = true;
			chkSpecial.Click += new System.EventHandler(this.chkSpecial_Click);
			lvwTrayIcons.AddEmbeddedControl(chkSpecial,2,newLvwItem.Index);

			lvwTrayIcons.Refresh();

			SaveTrayIconsList();
			
			// Select item
			int index = lvwTrayIcons.Items.Count - 1;
			// The new row is last, so it is selected and scrolled into view.
			lvwTrayIcons.Items[index].Selected = true;
			lvwTrayIcons.Items[index].EnsureVisible();

			AdjustListViewColumns();
		}

		/// <summary>
		/// Removes the selected row with its two embedded checkboxes, then moves the checkboxes of
		/// each later row up by one so control rows match item indexes. Deleting row 1 of 4 leaves
		/// count 3, and the loop moves rows 2 and 3 to 1 and 2. Selection then goes to the row now
		/// at the same index, or to the new last row when the last row was deleted.
		/// </summary>
		private void DeleteIconFromList()
		{
			if ( lvwTrayIcons.SelectedIndices.Count == 0 ) return;

			int index = lvwTrayIcons.SelectedIndices[0];

			CheckBox chkShown = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, index));
			lvwTrayIcons.RemoveEmbeddedControl(chkShown);
			chkShown = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, index));
			lvwTrayIcons.RemoveEmbeddedControl(chkShown);
			lvwTrayIcons.Items[index].Remove();

			// Adjust embedded controls offset
			int count = lvwTrayIcons.Items.Count;
			for (int i = index+1; i < count+1; i++)
			{
				chkShown = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, i));
				lvwTrayIcons.UpdateEmbeddedControlRow(chkShown, i-1);

				chkShown = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, i));
				lvwTrayIcons.UpdateEmbeddedControlRow(chkShown, i-1);
			}

			// Select item
			if ( count > 0 )
			{
				if ( index >= count )
				{
					if ( (index-1) < 0 )
						return;
					else
						lvwTrayIcons.Items[index-1].Selected = true;
				}
				else
					lvwTrayIcons.Items[index].Selected = true;
			}
			SaveTrayIconsList();
			AdjustListViewColumns();
		}

		/// <summary>
		/// Swaps the selected row with the one above ("up") or below ("down") by exchanging text,
		/// hidden subitems, ImageIndex and both checkbox states, rather than moving items, so the
		/// embedded checkboxes stay on their rows. Only focus changes when no row is selected,
		/// fewer than two rows exist or the row is already at the edge.
		/// </summary>
		private void SwapListViewItems(string direction)
		{
			if ( lvwTrayIcons.SelectedIndices.Count == 0 )
			{
				lvwTrayIcons.Focus();
				return;
			}

			if ( lvwTrayIcons.Items.Count < 2 )
			{
				lvwTrayIcons.Focus();
				return;
			}

			// Move selected item
			int Index1, Index2 = 0;
			Index1 = lvwTrayIcons.SelectedIndices[0];

			ListViewItem lvwItem1 = lvwTrayIcons.Items[Index1];
			string text = lvwItem1.Text;
			string class1 = lvwItem1.SubItems[3].Text;
			string app1 = lvwItem1.SubItems[4].Text;
			string img1 = lvwItem1.SubItems[5].Text;
			int image = lvwItem1.ImageIndex;

			CheckBox chkShow = null;
			chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, Index1));
			int show1 = (int)chkShow.CheckState;
			chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, Index1));
			bool spec1 = chkShow.Checked;

			// determine Index2
			switch (direction)
			{
				case "up":
					if (Index1 == 0)
					{
						lvwTrayIcons.Focus();
						return;
					}
					Index2 = Index1 - 1;
					break;
				case "down":
					if (Index1 == lvwTrayIcons.Items.Count-1)
					{
						lvwTrayIcons.Focus();
						return;
					}
					Index2 = Index1 + 1;
					break;
			}

			// get item Index2
			ListViewItem lvwItem2 = lvwTrayIcons.Items[Index2];
			string text2 = lvwItem2.Text;
			string class2 = lvwItem2.SubItems[3].Text;
			string app2 = lvwItem2.SubItems[4].Text;
			string img2 = lvwItem2.SubItems[5].Text;
			int image2 = lvwItem2.ImageIndex;

			chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, Index2));
			int show2 = (int)chkShow.CheckState;
			chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, Index2));
			bool spec2 = chkShow.Checked;			

			// move item Index2 to item Index1 
			lvwItem1.Text = text2;
			lvwItem1.SubItems[3].Text = class2;
			lvwItem1.SubItems[4].Text = app2;
			lvwItem1.SubItems[5].Text = img2;
			lvwItem1.ImageIndex = image2;

			chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, Index1));
			chkShow.CheckState = (CheckState)show2;
			chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, Index1));
			chkShow.Checked = spec2;

			// move item Index1 to item Index2 
			lvwItem2.Text = text;
			lvwItem2.SubItems[3].Text = class1;
			lvwItem2.SubItems[4].Text = app1;
			lvwItem2.SubItems[5].Text = img1;
			lvwItem2.ImageIndex = image;

			chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(1, Index2));
			chkShow.CheckState = (CheckState)show1;
			chkShow = (CheckBox)(lvwTrayIcons.GetEmbeddedControl(2, Index2));
			chkShow.Checked = spec1;

			// Selection follows the moved content to Index2.
			lvwTrayIcons.Items[Index2].Selected = true;
			lvwTrayIcons.Items[Index2].EnsureVisible();
			lvwTrayIcons.Refresh();
			lvwTrayIcons.Focus();

			switch (direction)
			{
				case "up":
					System.Windows.Forms.SendKeys.Send("{UP}");
					break;
				case "down":
					System.Windows.Forms.SendKeys.Send("{DOWN}");
					break;
			}

			SaveTrayIconsList();
		}

		/// <summary>
		/// Left and right move the selected row, 1 cycles its Show box, 2 toggles Special and
		/// Delete removes it; Handled is set for left and right so the list does not also treat
		/// them as its own keys.
		/// </summary>
		private void lvwTrayIcons_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyValue)
			{
				case 37: // LEFT
					e.Handled = true;
					SwapListViewItems("up");
					break;
				case 39: // RIGHT
					e.Handled = true;
					SwapListViewItems("down");
					break;
				case 49: // 1
					SetShowCheckBox();
					SaveTrayIconsList();
					break;
				case 50: // 2
					SetSpecialCheckBox();
					SaveTrayIconsList();
					break;
				case 46: // delete
					DeleteIconFromList();
					break;
			}
		}

		/// <summary>
		/// Saves the list after a Show click, then sets the app's own tray icon: hidden when
		/// ShowTrayIcon is off or ShowBriefly is on, shown otherwise.
		/// </summary>
		private void chkShow_Click(object sender, System.EventArgs e)
		{
			if ( m_runState == "firsttime" ) return;

			lvwTrayIcons.Focus();
			SaveTrayIconsList();

			if ( AppSettings.ShowTrayIcon )
			{
				if ( AppSettings.ShowBriefly )
					AppTrayIcon.Visible(false);
				else
					AppTrayIcon.Visible(true);
			}
			else
				AppTrayIcon.Visible(false);
		}

		private void chkSpecial_Click(object sender, System.EventArgs e)
		{
			if ( m_runState == "firsttime" ) return;

			lvwTrayIcons.Focus();
			SaveTrayIconsList();
		}

		/// <summary>
		/// Shortcuts are turned off while the icon picker is open. The dialog starts as "default",
		/// and only a "submit" result adds a row. The picked details go into the m_icon fields
		/// first because AddIconToList reads them from there, and UpdateControlState then refreshes
		/// the buttons for the new row count.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			Shortcuts.Enabled(false);

			IconSelectForm frm = new IconSelectForm();
			frm.FormState = "default";
			frm.ShowDialog();

			Shortcuts.Enabled(true);

			switch ( frm.FormState )
			{
				case "default":
					frm.Dispose();
					return;

				case "submit":
					m_iconCaption = frm.IconCaption;
					m_iconClassName = frm.IconClassName;
					m_iconAppExe = frm.IconAppExe;
					m_iconImage = frm.IconImage;

					AddIconToList();
					UpdateControlState();
					frm.Dispose();
					break;
			}

			frm.Dispose();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			DeleteIconFromList();
		}

		private void btnMoveUp_Click(object sender, System.EventArgs e)
		{
			SwapListViewItems("up");
		}

		private void btnMoveDown_Click(object sender, System.EventArgs e)
		{
			SwapListViewItems("down");
		}

		/// <summary>
		/// Each switch stores its value in AppSettings and reruns UpdateControlState, since
		/// TrayIconsEnabled and HideAllIcons decide which other controls are enabled.
		/// </summary>
		private void chkTrayIconsEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( m_runState == "firsttime" ) return;

			AppSettings.TrayIconsEnabled = chkTrayIconsEnabled.Checked;
			UpdateControlState();
		}

		private void chkHideUnlistedIcons_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( m_runState == "firsttime" ) return;

			AppSettings.HideUnlistedIcons = chkHideUnlistedIcons.Checked;
			UpdateControlState();
		}

		private void chkHideAllIcons_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( m_runState == "firsttime" ) return;

			AppSettings.HideAllIcons = chkHideAllIcons.Checked;
			UpdateControlState();
		}
	}
}
