using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Asks for the registration details and checks them with Registration.
	/// </summary>
	public class RegisterForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// "success" when a valid code was stored, "failed" when the code did not pass the check,
		/// empty when the form was cancelled. Settings turns it into its message.
		/// </summary>
		public string RegisterState = "";

		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.Label lblCode;
		private System.Windows.Forms.TextBox txtCode;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;

		private System.ComponentModel.Container components = null;

		public RegisterForm()
		{
			InitializeComponent();
			SetUpForm();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblUserName = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblCode = new System.Windows.Forms.Label();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();

			// lblUserName
			this.lblUserName.Location = new System.Drawing.Point(16, 16);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(344, 16);
			this.lblUserName.TabIndex = 0;
			this.lblUserName.Text = "User name";

			// txtUserName
			this.txtUserName.Location = new System.Drawing.Point(16, 32);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(344, 20);
			this.txtUserName.TabIndex = 1;
			this.txtUserName.Text = "";

			// lblCode
			this.lblCode.Location = new System.Drawing.Point(16, 64);
			this.lblCode.Name = "lblCode";
			this.lblCode.Size = new System.Drawing.Size(344, 16);
			this.lblCode.TabIndex = 2;
			this.lblCode.Text = "Registration code";

			// txtCode
			this.txtCode.Location = new System.Drawing.Point(16, 80);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(344, 20);
			this.txtCode.TabIndex = 3;
			this.txtCode.Text = "";

			// btnOk
			this.btnOk.Location = new System.Drawing.Point(200, 116);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 23);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

			// btnCancel
			this.btnCancel.Location = new System.Drawing.Point(280, 116);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

			// RegisterForm
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(376, 151);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.lblCode);
			this.Controls.Add(this.txtUserName);
			this.Controls.Add(this.lblUserName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegisterForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Registration";
			this.ResumeLayout(false);
		}
		#endregion

		private void SetUpForm()
		{
			this.SuspendLayout();
			// Opens 20 pixels below and right of the settings form, as the error form does.
			this.Left = AppSettings.SettingsFormLeft + 20;
			this.Top = AppSettings.SettingsFormTop + 20;
			this.Text = AppLanguage.Translate("registration", "registration");
			this.lblUserName.Text = AppLanguage.Translate("registration", "userName");
			this.lblCode.Text = AppLanguage.Translate("registration", "registrationCode");
			this.btnOk.Text = AppLanguage.Translate("messagebox", "ok");
			this.btnCancel.Text = AppLanguage.Translate("registration", "cancel");
			this.ResumeLayout(false);
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			string lUserName = txtUserName.Text.Trim();
			string lCode = txtCode.Text.Trim();

			// An empty field keeps the form open with its message.
			if (lUserName == "")
			{
				MessageBox.Show(AppLanguage.Translate("registration", "enterUserName"), "La Boss Key");
				txtUserName.Focus();
				return;
			}
			if (lCode == "")
			{
				MessageBox.Show(AppLanguage.Translate("registration", "enterCode"), "La Boss Key");
				txtCode.Focus();
				return;
			}

			// Only a code that passes the check is stored.
			if (Registration.IsValidCode(lUserName, lCode))
			{
				Registration.SaveRegistration(lUserName, lCode);
				RegisterState = "success";
			}
			else
				RegisterState = "failed";

			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
