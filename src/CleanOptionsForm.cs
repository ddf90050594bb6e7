/*
 * Shows a single check box, loaded from AppSettings.CleanAppendLog when the form is built. Only OK
 * copies the box back, and then only into memory; AppSettings.Save is what writes it to the file.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The options of the data clean: whether each clean adds to cleanlog.txt or starts it anew.
	/// OK stores them in AppSettings and sets FormState "submit"; Cancel leaves both alone.
	/// </summary>
	public class CleanOptionsForm : System.Windows.Forms.Form
	{
		private string m_formState;

		private System.Windows.Forms.CheckBox chkAppendLog;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		public CleanOptionsForm()
		{
			ShowInTaskbar = false;
			InitializeComponent();
			SetUpForm();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.chkAppendLog = new System.Windows.Forms.CheckBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// chkAppendLog
			// 
			this.chkAppendLog.Location = new System.Drawing.Point(8, 8);
			this.chkAppendLog.Name = "chkAppendLog";
			this.chkAppendLog.Size = new System.Drawing.Size(312, 20);
			this.chkAppendLog.TabIndex = 0;
			this.chkAppendLog.Text = "Append log";
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(160, 40);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 24);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(240, 40);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// CleanOptionsForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(328, 72);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.chkAppendLog);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CleanOptionsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Options";
			this.ResumeLayout(false);
		}
		#endregion

		private void SetUpForm()
		{
			SuspendLayout();
			// Uses the same offset from the settings window as the clean item dialog.
			this.Location = new Point(AppSettings.SettingsFormLeft + 60, AppSettings.SettingsFormTop + 40);
			this.Icon = new Icon(AppGlobal.Run.ImagesFolder + @"\options_16_256.ico");
			this.Text = AppLanguage.Translate("cleanOptions", "cleanOptions");
			chkAppendLog.Text = AppLanguage.Translate("cleanOptions", "appendLog");
			// Read once at construction, so a form object shown again shows the value from when it
			// was built.
			chkAppendLog.Checked = AppSettings.CleanAppendLog;
			btnOk.Text = AppLanguage.Translate("cleanOptions", "ok");
			btnCancel.Text = AppLanguage.Translate("cleanOptions", "cancel");
			ResumeLayout(false);
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			AppSettings.CleanAppendLog = chkAppendLog.Checked;
			// OK sets no DialogResult, so callers tell OK from Cancel by this value.
			m_formState = "submit";
			this.Close();
		}

		/// <summary>
		/// As the caller set it, or "submit" after OK.
		/// </summary>
		public string FormState
		{
			get { return m_formState; }
			set { m_formState = value; }
		}
	}
}
