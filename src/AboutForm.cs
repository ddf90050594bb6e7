/*
 * Shows a fixed-size about dialog. The constructor builds the controls, then SetUpForm places the
 * form next to the settings window and replaces the designer texts with translated captions, the
 * version, a registration line and the homepage and support addresses. Each link hands an address
 * to the shell and reports any failure in a message box. OK, Enter and Escape all run the same
 * close handler, because the OK button is both the accept and the cancel button.
 */
using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The program's name, version, registration state and addresses.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAppName;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblRegistration;
		private System.Windows.Forms.LinkLabel lblHomepage;
		private System.Windows.Forms.LinkLabel lblSupportEmail;
		private System.Windows.Forms.Button btnOk;

		/// <summary>
		/// InitializeComponent never creates this container, so it stays null and Dispose's null
		/// check skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
			InitializeComponent();
			// Must run after InitializeComponent, because it writes to the controls that call
			// creates.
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
			this.lblAppName = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblRegistration = new System.Windows.Forms.Label();
			this.lblHomepage = new System.Windows.Forms.LinkLabel();
			this.lblSupportEmail = new System.Windows.Forms.LinkLabel();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();

			// lblAppName
			this.lblAppName.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.lblAppName.Location = new System.Drawing.Point(16, 16);
			this.lblAppName.Name = "lblAppName";
			this.lblAppName.Size = new System.Drawing.Size(264, 20);
			this.lblAppName.TabIndex = 1;
			this.lblAppName.Text = "La Boss Key";

			// lblVersion
			this.lblVersion.Location = new System.Drawing.Point(16, 40);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(264, 16);
			this.lblVersion.TabIndex = 2;

			// lblRegistration
			this.lblRegistration.Location = new System.Drawing.Point(16, 60);
			this.lblRegistration.Name = "lblRegistration";
			this.lblRegistration.Size = new System.Drawing.Size(264, 16);
			this.lblRegistration.TabIndex = 3;

			// lblHomepage
			this.lblHomepage.Location = new System.Drawing.Point(16, 88);
			this.lblHomepage.Name = "lblHomepage";
			this.lblHomepage.Size = new System.Drawing.Size(264, 16);
			this.lblHomepage.TabIndex = 4;
			this.lblHomepage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblHomepage_LinkClicked);

			// lblSupportEmail
			this.lblSupportEmail.Location = new System.Drawing.Point(16, 108);
			this.lblSupportEmail.Name = "lblSupportEmail";
			this.lblSupportEmail.Size = new System.Drawing.Size(264, 16);
			this.lblSupportEmail.TabIndex = 5;
			this.lblSupportEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblSupportEmail_LinkClicked);

			// btnOk
			this.btnOk.Location = new System.Drawing.Point(200, 136);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(80, 23);
			this.btnOk.TabIndex = 0;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

			// AboutForm
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(296, 171);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblSupportEmail);
			this.Controls.Add(this.lblHomepage);
			this.Controls.Add(this.lblRegistration);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblAppName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion

		private void SetUpForm()
		{
			this.SuspendLayout();
			// Opens 20 pixels below and right of the settings form, as the error form does.
			this.Left = AppSettings.SettingsFormLeft + 20;
			// These coordinates are kept because StartPosition is Manual.
			this.Top = AppSettings.SettingsFormTop + 20;
			this.Text = AppLanguage.Translate("about", "about");
			this.lblAppName.Text = AppLanguage.Translate("about", "laBossKey");
			this.lblVersion.Text = AppLanguage.Translate("about", "version") + " " + Registration.Version.ToString();
			// Only the exact value "REG" shows the user name; any other value, null included,
			// shows the unregistered text.
			if (Registration.RegistrationType == "REG")
				this.lblRegistration.Text = AppLanguage.Translate("about", "registeredTo") + " " + Registration.UserName;
			else
				this.lblRegistration.Text = AppLanguage.Translate("about", "unregistered");
			this.lblHomepage.Text = AppGlobal.About.HomepageUrl;
			this.lblSupportEmail.Text = AppGlobal.About.SupportEmail;
			this.btnOk.Text = AppLanguage.Translate("messagebox", "ok");
			this.ResumeLayout(false);
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void lblHomepage_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Any exception from starting the address is caught and reported, so a failed link
				// never closes the dialog.
				System.Diagnostics.Process.Start(AppGlobal.About.HomepageUrl);
			}
			catch
			{
				MessageBox.Show(AppLanguage.Translate("about", "couldNotOpenHomepage"), "La Boss Key");
			}
		}

		private void lblSupportEmail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The label shows SupportEmail, but the click starts SupportEmailCmd, so the text
				// and the command are separate values.
				System.Diagnostics.Process.Start(AppGlobal.About.SupportEmailCmd);
			}
			catch
			{
				MessageBox.Show(AppLanguage.Translate("support", "couldNotOpenEmail"), "La Boss Key");
			}
		}
	}
}
