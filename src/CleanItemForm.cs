/*
 * Edits one custom clean item in a modal dialog. The constructor places the dialog, translates its
 * texts and fills the type list. Form_Load then copies the caller's values into the controls and
 * selects the matching type. The browse button opens a folder, file or registry picker, chosen by
 * the selected type. OK checks the input and writes the values back; Cancel closes without
 * touching the properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Creates or edits a custom data clean item: name, type, path, recursive and delete top.
	/// The caller sets the Item* properties, FormState "default" and FormMode "create" or "edit";
	/// FormState is "submit" only after OK, and the Item* properties then hold the item.
	/// </summary>
	public class CleanItemForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// With nothing set by the caller, a new item starts as an unnamed folder with both flags
		/// off.
		/// </summary>
		private string m_itemName = "";
		private string m_itemType = "folder";
		private string m_itemPath = "";
		private bool m_recursive = false;
		private bool m_deleteTop = false;
		/// <summary>
		/// Null until the caller sets it.
		/// </summary>
		private string m_formState;
		private string m_formMode;

		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.ComboBox cboType;
		private System.Windows.Forms.Label lblPath;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.CheckBox chkRecursive;
		private System.Windows.Forms.CheckBox chkDeleteTop;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		public CleanItemForm()
		{
			ShowInTaskbar = false;
			InitializeComponent();
			SetUpForm();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblType = new System.Windows.Forms.Label();
			this.cboType = new System.Windows.Forms.ComboBox();
			this.lblPath = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.chkRecursive = new System.Windows.Forms.CheckBox();
			this.chkDeleteTop = new System.Windows.Forms.CheckBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 12);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(64, 16);
			this.lblName.TabIndex = 10;
			this.lblName.Text = "Name";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(72, 8);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(200, 20);
			this.txtName.TabIndex = 0;
			// 
			// lblType
			// 
			this.lblType.Location = new System.Drawing.Point(8, 40);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(64, 16);
			this.lblType.TabIndex = 11;
			this.lblType.Text = "Type";
			// 
			// cboType
			// 
			this.cboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboType.Location = new System.Drawing.Point(72, 36);
			this.cboType.Name = "cboType";
			this.cboType.Size = new System.Drawing.Size(200, 21);
			this.cboType.TabIndex = 1;
			this.cboType.SelectedIndexChanged += new System.EventHandler(this.cboType_SelectedIndexChanged);
			// 
			// lblPath
			// 
			this.lblPath.Location = new System.Drawing.Point(8, 68);
			this.lblPath.Name = "lblPath";
			this.lblPath.Size = new System.Drawing.Size(64, 16);
			this.lblPath.TabIndex = 12;
			this.lblPath.Text = "Path";
			// 
			// txtPath
			// 
			this.txtPath.Location = new System.Drawing.Point(72, 64);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(288, 20);
			this.txtPath.TabIndex = 2;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(364, 62);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(32, 24);
			this.btnBrowse.TabIndex = 3;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// chkRecursive
			// 
			this.chkRecursive.Location = new System.Drawing.Point(72, 92);
			this.chkRecursive.Name = "chkRecursive";
			this.chkRecursive.Size = new System.Drawing.Size(288, 20);
			this.chkRecursive.TabIndex = 4;
			this.chkRecursive.Text = "Recursive";
			// 
			// chkDeleteTop
			// 
			this.chkDeleteTop.Location = new System.Drawing.Point(72, 116);
			this.chkDeleteTop.Name = "chkDeleteTop";
			this.chkDeleteTop.Size = new System.Drawing.Size(288, 20);
			this.chkDeleteTop.TabIndex = 5;
			this.chkDeleteTop.Text = "Delete top";
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(236, 148);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(316, 148);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			// 
			// CleanItemForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(404, 180);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.chkDeleteTop);
			this.Controls.Add(this.chkRecursive);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.txtPath);
			this.Controls.Add(this.lblPath);
			this.Controls.Add(this.cboType);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.lblName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CleanItemForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Clean Item";
			this.Load += new System.EventHandler(this.Form_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void SetUpForm()
		{
			SuspendLayout();
			// Offset from the settings window, as the other dialogs of the settings pages.
			this.Location = new Point(AppSettings.SettingsFormLeft + 60, AppSettings.SettingsFormTop + 40);
			this.Icon = new Icon(AppGlobal.Run.ImagesFolder + @"\dataclean_16_256.ico");
			lblName.Text = AppLanguage.Translate("cleanItem", "name");
			lblType.Text = AppLanguage.Translate("cleanItem", "type");
			lblPath.Text = AppLanguage.Translate("cleanItem", "path");
			chkRecursive.Text = AppLanguage.Translate("cleanItem", "recursive");
			chkDeleteTop.Text = AppLanguage.Translate("cleanItem", "deleteTop");
			btnOk.Text = AppLanguage.Translate("cleanItem", "ok");
			btnCancel.Text = AppLanguage.Translate("cleanItem", "cancel");
			btnBrowse.Image = new Bitmap(AppGlobal.Run.ImagesFolder + @"/openfolder_16_256.ico");
			// The IDs are the types that DataCleanForm and the clean store.
			cboType.Items.Add(new ComboItem(AppLanguage.Translate("cleanItem", "folder"), "folder"));
			cboType.Items.Add(new ComboItem(AppLanguage.Translate("cleanItem", "file"), "file"));
			cboType.Items.Add(new ComboItem(AppLanguage.Translate("cleanItem", "key"), "key"));
			cboType.Items.Add(new ComboItem(AppLanguage.Translate("cleanItem", "value"), "value"));
			ResumeLayout(false);
		}

		private void Form_Load(object sender, System.EventArgs e)
		{
			// The properties are set between the constructor and ShowDialog, so they are shown here.
			if (m_formMode == "edit")
				this.Text = AppLanguage.Translate("cleanItem", "editItem");
			else
				this.Text = AppLanguage.Translate("cleanItem", "addItem");
			// The check boxes are filled before the type is chosen, so the type change below can
			// still disable them while they keep their checked state.
			txtName.Text = m_itemName;
			txtPath.Text = m_itemPath;
			chkRecursive.Checked = m_recursive;
			chkDeleteTop.Checked = m_deleteTop;
			// Index 0 comes first so a type with no matching ID falls back to the first entry. For
			// ItemType "key", the index goes from -1 to 0 and then to 2, and each change runs
			// cboType_SelectedIndexChanged, leaving both boxes disabled.
			cboType.SelectedIndex = 0;
			for (int i = 0; i < cboType.Items.Count; i++)
				if (((ComboItem)cboType.Items[i]).ID == m_itemType)
					cboType.SelectedIndex = i;
		}

		private void cboType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Recursive and delete top only apply to a folder.
			bool lFolder = SelectedType == "folder";
			chkRecursive.Enabled = lFolder;
			chkDeleteTop.Enabled = lFolder;
		}

		private string SelectedType
		{
			// Valid only once an entry is selected, which Form_Load ensures before any handler
			// that reads it can run.
			get { return ((ComboItem)cboType.SelectedItem).ID; }
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// Each picker starts from the current text and changes it only when the user confirms.
			switch (SelectedType)
			{
				case "folder":
					FolderBrowserDialog lFolderDialog = new FolderBrowserDialog();
					lFolderDialog.SelectedPath = txtPath.Text;
					if (lFolderDialog.ShowDialog(this) == DialogResult.OK)
						txtPath.Text = lFolderDialog.SelectedPath;
					lFolderDialog.Dispose();
					break;
				case "file":
					OpenFileDialog lFileDialog = new OpenFileDialog();
					lFileDialog.FileName = txtPath.Text;
					// Only an existing file can be chosen.
					lFileDialog.CheckFileExists = true;
					if (lFileDialog.ShowDialog(this) == DialogResult.OK)
						txtPath.Text = lFileDialog.FileName;
					lFileDialog.Dispose();
					break;
				case "key":
				case "value":
					// The viewer's mode is the item type; it opens at the current path.
					RegistryViewerForm lViewer = new RegistryViewerForm();
					lViewer.FormMode = SelectedType;
					lViewer.RegistryPath = txtPath.Text;
					lViewer.ShowDialog(this);
					// Only a submitted viewer changes the path; closing it any other way keeps the
					// old text.
					if (lViewer.FormState == "submit")
						txtPath.Text = lViewer.RegistryPath;
					lViewer.Dispose();
					break;
			}
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// An item needs a name and a path; the dialog stays open until both are given.
			if (txtName.Text.Trim().Length == 0)
			{
				MessageBox.Show(AppLanguage.Translate("cleanItem", "nameRequired"), "La Boss Key");
				txtName.Focus();
				return;
			}
			if (txtPath.Text.Trim().Length == 0)
			{
				MessageBox.Show(AppLanguage.Translate("cleanItem", "pathRequired"), "La Boss Key");
				txtPath.Focus();
				return;
			}
			// Values are stored trimmed, so " Temp " becomes "Temp".
			m_itemName = txtName.Text.Trim();
			m_itemType = SelectedType;
			m_itemPath = txtPath.Text.Trim();
			// A disabled box can still hold a loaded check, so the type test is what clears it.
			// For example, a folder item with Recursive on, switched to "file", is stored with
			// Recursive false.
			m_recursive = chkRecursive.Checked && m_itemType == "folder";
			m_deleteTop = chkDeleteTop.Checked && m_itemType == "folder";
			m_formState = "submit";
			// OK sets no DialogResult, so callers tell OK from Cancel by FormState.
			this.Close();
		}

		#region Properties
		public string ItemName
		{
			get { return m_itemName; }
			set { m_itemName = value; }
		}

		/// <summary>
		/// "folder", "file", "key" or "value".
		/// </summary>
		public string ItemType
		{
			get { return m_itemType; }
			set { m_itemType = value; }
		}

		/// <summary>
		/// A folder or file path, or a registry key or value path beginning with the hive name.
		/// </summary>
		public string ItemPath
		{
			get { return m_itemPath; }
			set { m_itemPath = value; }
		}

		public bool Recursive
		{
			get { return m_recursive; }
			set { m_recursive = value; }
		}

		public bool DeleteTop
		{
			get { return m_deleteTop; }
			set { m_deleteTop = value; }
		}

		/// <summary>
		/// As the caller set it, or "submit" after OK.
		/// </summary>
		public string FormState
		{
			get { return m_formState; }
			set { m_formState = value; }
		}

		/// <summary>
		/// "create" or "edit".
		/// </summary>
		public string FormMode
		{
			get { return m_formMode; }
			set { m_formMode = value; }
		}
		#endregion
	}
}
