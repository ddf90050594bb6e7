/*
 * Lets the user choose which cookies the data clean keeps. SetUpForm fills a checkbox list with
 * the rows of AppSettings.SavedCookiesList, ticked, and then with the cookies from
 * DataClean.GetCookies, unticked. AddCookie drops any url and name pair already shown. OK writes
 * the ticked rows back over the settings list. Cancel closes through its DialogResult and leaves
 * the settings unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The cookies that the data clean keeps. The list shows the kept cookies (ticked) and the
	/// other cookies of the Firefox and Internet Explorer stores; OK saves the ticked ones in
	/// AppSettings.SavedCookiesList by url and name.
	/// </summary>
	public class SavedCookiesForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lvwCookies;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		public SavedCookiesForm()
		{
			ShowInTaskbar = false;
			InitializeComponent();
			SetUpForm();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lvwCookies = new System.Windows.Forms.ListView();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lvwCookies
			// 
			this.lvwCookies.Location = new System.Drawing.Point(0, 0);
			this.lvwCookies.Name = "lvwCookies";
			this.lvwCookies.Size = new System.Drawing.Size(400, 200);
			this.lvwCookies.TabIndex = 0;
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(236, 208);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(316, 208);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// SavedCookiesForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(400, 240);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lvwCookies);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SavedCookiesForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Cookies";
			this.ResumeLayout(false);
		}
		#endregion

		private void SetUpForm()
		{
			SuspendLayout();
			this.Location = new Point(AppSettings.SettingsFormLeft + 60, AppSettings.SettingsFormTop + 40);
			this.Icon = new Icon(AppGlobal.Run.ImagesFolder + @"\keeps_16_256.ico");
			this.Text = AppLanguage.Translate("savedCookies", "savedCookies");
			btnOk.Text = AppLanguage.Translate("savedCookies", "ok");
			btnCancel.Text = AppLanguage.Translate("savedCookies", "cancel");

			lvwCookies.CheckBoxes = true;
			lvwCookies.FullRowSelect = true;
			lvwCookies.GridLines = true;
			lvwCookies.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			lvwCookies.MultiSelect = false;
			lvwCookies.View = View.Details;
			lvwCookies.Columns.Add(AppLanguage.Translate("savedCookies", "url"), 250, HorizontalAlignment.Left);
			lvwCookies.Columns.Add(AppLanguage.Translate("savedCookies", "name"), 146, HorizontalAlignment.Left);

			// The kept cookies first, then the other cookies now in the stores.
			for (int i = 1; i < AppSettings.SavedCookiesListEnd + 1; i++)
				AddCookie(AppSettings.SavedCookiesList[i, SavedCookies.Url], AppSettings.SavedCookiesList[i, SavedCookies.Name], true);
			// A cookie in a store that is already kept meets its ticked row in AddCookie and is
			// not added again, so it shows once and stays ticked.
			foreach (string[] lCookie in DataClean.GetCookies())
				AddCookie(lCookie[SavedCookies.Url], lCookie[SavedCookies.Name], false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Matches on url and name together, so a cookie name shared by two urls gets two rows; the
		/// first row added for a pair decides its tick.
		/// </summary>
		private void AddCookie(string url, string name, bool kept)
		{
			foreach (ListViewItem lItem in lvwCookies.Items)
				if (lItem.Text == url && lItem.SubItems[1].Text == name)
					return;
			ListViewItem lvwItem = new ListViewItem(url);
			lvwItem.SubItems.Add(name);
			lvwItem.Checked = kept;
			lvwCookies.Items.Add(lvwItem);
		}

		/// <summary>
		/// Refills the list from index 1 in row order; for example, with three rows and the first
		/// and third ticked, they become rows 1 and 2 and the end is 2.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Rows are counted from 1, as every list of AppSettings.
			int lEnd = 0;
			foreach (ListViewItem lItem in lvwCookies.Items)
			{
				if (!lItem.Checked)
					continue;
				lEnd++;
				AppSettings.SavedCookiesList[lEnd, SavedCookies.Url] = lItem.Text;
				AppSettings.SavedCookiesList[lEnd, SavedCookies.Name] = lItem.SubItems[1].Text;
			}
			AppSettings.SavedCookiesListEnd = lEnd;
			this.Close();
		}
	}
}
