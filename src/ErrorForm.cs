/*
 * Shows a fixed-size error dialog with a read-only report box, an OK button and a support link.
 * The constructor applies the designer layout first, then SetUpForm swaps in translated texts and
 * positions the dialog. Each time the form is activated it builds a plain-text report from
 * version, platform, user, language, the caller-supplied ErrorText and the trace log. ErrorText
 * should therefore be set before the dialog is shown.
 */
namespace App
{
  using System;
  using System.Drawing;
  using System.Diagnostics;
  using System.Windows;
  using System.Windows.Forms;
  using System.ComponentModel;

  using AppGlobal;

  public class ErrorForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Label lblAppName;
    private System.Windows.Forms.LinkLabel lblSupportEmail;
    private System.Windows.Forms.Label lblMessage;
    private System.Windows.Forms.TextBox txtReport;

    public ErrorForm()
    {
      InitializeComponent();
      SetUpForm();      
    }
    
    /// <summary>
    /// Defaults to empty, so an unset ErrorText leaves a blank section under the ERROR heading
    /// rather than failing.
    /// </summary>
    private string m_errorText = "";

    private System.ComponentModel.Container components = null; 

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null) 
        {
          components.Dispose();
        }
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
      this.lblMessage = new System.Windows.Forms.Label();
      this.btnOk = new System.Windows.Forms.Button();
      this.lblAppName = new System.Windows.Forms.Label();
      this.txtReport = new System.Windows.Forms.TextBox();
      this.lblSupportEmail = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();

      this.lblMessage.BackColor = System.Drawing.SystemColors.Window;
      this.lblMessage.Location = new System.Drawing.Point(16, 32);
      this.lblMessage.Name = "lblMessage";
      this.lblMessage.Size = new System.Drawing.Size(360, 88);
      this.lblMessage.TabIndex = 0;
      this.lblMessage.Text =
          "An error has occured. This program makes use of undocumented features of the Windows operating system and this may have caused a problem. " +
          "The program will terminate when this dialog is closed. You are encouraged to send the generated error report to support. " +
          "Thank you.";
      
      this.btnOk.Location = new System.Drawing.Point(296, 264);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(80, 23);
      this.btnOk.TabIndex = 6;
      this.btnOk.Text = "OK";
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
 
      this.lblAppName.BackColor = System.Drawing.SystemColors.Window;
      this.lblAppName.Location = new System.Drawing.Point(16, 8);
      this.lblAppName.Name = "lblAppName";
      this.lblAppName.Size = new System.Drawing.Size(120, 16);
      this.lblAppName.TabIndex = 7;
      this.lblAppName.Text = "La Boss Key";
     
      this.txtReport.Location = new System.Drawing.Point(16, 128);
      this.txtReport.Multiline = true;
      this.txtReport.Name = "txtReport";
      this.txtReport.ReadOnly = true;
      this.txtReport.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.txtReport.Size = new System.Drawing.Size(360, 128);
      this.txtReport.TabIndex = 8;
      this.txtReport.Text = "";
      
      this.lblSupportEmail.BackColor = System.Drawing.Color.White;
      this.lblSupportEmail.Location = new System.Drawing.Point(248, 8);
      this.lblSupportEmail.Name = "lblSupportEmail";
      this.lblSupportEmail.Size = new System.Drawing.Size(128, 16);
      this.lblSupportEmail.TabIndex = 38;
      this.lblSupportEmail.TextAlign = System.Drawing.ContentAlignment.TopRight;
      this.lblSupportEmail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblSupportEmail_LinkClicked);

      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(394, 295);
      this.Controls.Add(this.lblSupportEmail);
      this.Controls.Add(this.txtReport);
      this.Controls.Add(this.lblAppName);
      this.Controls.Add(this.lblMessage);
      this.Controls.Add(this.btnOk);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ErrorForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
      this.Text = "Error";
      this.Activated += new System.EventHandler(this.ErrorForm_Activated);
      this.ResumeLayout(false);
    }
    #endregion

    private void SetUpForm()
    {
      this.SuspendLayout();

      // StartPosition is Manual, so these coordinates are used as given: 20 pixels right of and
      // below the stored settings-form position.
      this.Left = AppSettings.SettingsFormLeft + 20;
      this.Top = AppSettings.SettingsFormTop + 20;
      this.Text = AppLanguage.Translate("error", "error");
      this.lblAppName.BackColor = System.Drawing.SystemColors.Control;
      this.lblAppName.Text = AppLanguage.Translate("about", "laBossKey");
      this.lblSupportEmail.BackColor = System.Drawing.SystemColors.Control;
      this.lblSupportEmail.Text = "support@product.example";
      this.lblMessage.BackColor = System.Drawing.SystemColors.Control;
      this.lblMessage.Text = AppLanguage.Translate("error", "message");
      this.btnOk.Text = AppLanguage.Translate("messagebox", "ok");

      this.ResumeLayout(false);
    }

    private void ErrorForm_Activated(object sender, System.EventArgs e)
    {
      // Shows the window without activating it, then explicitly asks for it to become the
      // foreground window.
      Win32.Win32Windows.ShowWindowAsync(this.Handle, (int) Win32.Win32Windows.ShowWindowCommands.SW_SHOWNA);
      Win32.Win32Windows.SetForegroundWindow(this.Handle);

      // Rebuilt on every activation, so the text reflects the current ErrorText and trace log
      // whenever the dialog regains focus.
      string report = MakeReport();
      this.txtReport.Text = report;
      this.btnOk.Focus();
    }

    private void btnOk_Click(object sender, System.EventArgs e)
    {
      this.Close();
    }

    private void lblSupportEmail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        string url = "mailto:support@product.example?subject=ERROR REPORT - La Boss Key";
        // Hands the mailto URL to the shell; only a subject is filled in, so the report text is
        // not added to the message.
        System.Diagnostics.Process.Start(url);
      }
      catch
      {
        // Any failure to launch, such as no registered mail handler, is caught and reported here
        // instead of propagating.
        string message = AppLanguage.Translate("support", "couldNotOpenEmail");
        System.Windows.Forms.MessageBox.Show(message, "La Boss Key");
      }
    }

    public string ErrorText
    {
        set { m_errorText = value; }
        get { return m_errorText; }
    }

    private string MakeReport()
    {
      // Joins the parts as Major.Minor.Revision.Build, which puts Revision before Build.
      string version = Registration.Version.Major + "." + 
                           Registration.Version.Minor + "." + 
                           Registration.Version.Revision + "." + 
                           Registration.Version.Build;

      string report =
         "ERROR REPORT" + "\r\n" +
         "PROGRAM: La Boss Key" + "\r\n" +
         "VERSION: " + version + 
         "\r\n" +
          "OS: " + AppGlobal.Run.Platform +
         "\r\n" +
          "USER: " + Registration.UserName +
         "\r\n" +
          "LANGUAGE: " + AppLanguage.LocalLanguage +
         "\r\n" +
         "\r\n" +
         "ERROR: " + "\r\n" +
         m_errorText + 
         "\r\n" +
         "\r\n" +
         "TRACE LOG: " + "\r\n" +
         Tracing.DumpArrayToString() +
          "\r\n";
      
      // Debug.WriteLine is conditional on DEBUG, so this echo to debug output is absent from
      // release builds.
      System.Diagnostics.Debug.WriteLine(report);
      
      return report;
    }

	}
}
