/*
 * A settings panel for the white list: it places a WindowListForm in "white" mode inside a panel,
 * plus two check boxes tied to AppSettings. The constructor builds the controls, then SetUpForm
 * fills in translated captions and loads the stored settings into the boxes. On first Load,
 * bring-to-top is enabled only while the white list is on. Toggling on/off saves the setting, then
 * refreshes this control and the window list.
 */
namespace App {
  using System ;
  using System.Drawing ;
  using System.Windows.Forms ;

  public class WhiteListForm : System.Windows.Forms.UserControl {
    private System.Windows.Forms.Label  lblTitle;
    private System.Windows.Forms.Panel  pnlWinList;
    private System.Windows.Forms.GroupBox grpWhiteList;
    private System.Windows.Forms.CheckBox  chkWhiteListEnabled;
    private System.Windows.Forms.CheckBox  chkBringWinToTop;
    /// <summary>
    /// Holds "firsttime" until the first Load and "normal" after it, so the Load handler refreshes
    /// control state once.
    /// </summary>
    private String m_runState = "firsttime";
    private WindowListForm windowList = new WindowListForm();

    //--------------------------------------------------- 
    public WhiteListForm() {
  //--------------------------------------------------- 

      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      this.UpdateStyles();       

      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // Must run after InitializeComponent, because it uses the controls and event handlers
      // created there.
      SetUpForm();
    }

    //--------------------------------------------- 
    protected override void Dispose( bool disposing ) {
    //--------------------------------------------- 
      if ( disposing) {
      }
      base.Dispose(disposing);
    }

    //----------------------------------------------- 
    private void InitializeComponent() {
    //----------------------------------------------- 

      this.lblTitle = new System.Windows.Forms.Label();
      this.pnlWinList = new System.Windows.Forms.Panel();
      this.grpWhiteList = new System.Windows.Forms.GroupBox();
      this.chkWhiteListEnabled = new System.Windows.Forms.CheckBox();
      this.chkBringWinToTop = new System.Windows.Forms.CheckBox();
      this.grpWhiteList.SuspendLayout();
      this.SuspendLayout();

      // 
      // lblTitle
      // 
      this.lblTitle.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(94)),((System.Byte)(94)),((System.Byte)(94)));
      this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, (System.Drawing.FontStyle)(FontStyle.Bold), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.lblTitle.ForeColor = System.Drawing.Color.White;
      this.lblTitle.Location = new System.Drawing.Point(8, 0);
      this.lblTitle.Name = "lblTitle";
      this.lblTitle.Size = new System.Drawing.Size(392, 23);
      this.lblTitle.TabIndex = 63;
      this.lblTitle.Text = "White List";
      this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

      // 
      // pnlWinList
      // 
      this.pnlWinList.BackColor = System.Drawing.SystemColors.Control;
      this.pnlWinList.Location = new System.Drawing.Point(0, 32);
      this.pnlWinList.Name = "pnlWinList";
      this.pnlWinList.Size = new System.Drawing.Size(408, 232);
      this.pnlWinList.TabIndex = 77;

      // 
      // grpWhiteList
      // 
      this.grpWhiteList.Controls.Add(this.chkWhiteListEnabled);
      this.grpWhiteList.Controls.Add(this.chkBringWinToTop);
      this.grpWhiteList.Location = new System.Drawing.Point(8, 264);
      this.grpWhiteList.Name = "grpWhiteList";
      this.grpWhiteList.Size = new System.Drawing.Size(392, 88);
      this.grpWhiteList.TabIndex = 78;
      this.grpWhiteList.TabStop = false;

      // 
      // chkWhiteListEnabled
      // 
      this.chkWhiteListEnabled.BackColor = System.Drawing.SystemColors.Control;
      this.chkWhiteListEnabled.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.chkWhiteListEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkWhiteListEnabled.Location = new System.Drawing.Point(16, 16);
      this.chkWhiteListEnabled.Name = "chkWhiteListEnabled";
      this.chkWhiteListEnabled.Size = new System.Drawing.Size(176, 24);
      this.chkWhiteListEnabled.TabIndex = 0;
      this.chkWhiteListEnabled.Text = "On/Off";
      this.chkWhiteListEnabled.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this.chkWhiteListEnabled.CheckedChanged += new System.EventHandler(this.chkWhiteListEnabled_CheckedChanged);

      // 
      // chkBringWinToTop
      // 
      this.chkBringWinToTop.BackColor = System.Drawing.SystemColors.Control;
      this.chkBringWinToTop.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
      this.chkBringWinToTop.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkBringWinToTop.Location = new System.Drawing.Point(16, 48);
      this.chkBringWinToTop.Name = "chkBringWinToTop";
      this.chkBringWinToTop.Size = new System.Drawing.Size(176, 32);
      this.chkBringWinToTop.TabIndex = 1;
      this.chkBringWinToTop.Text = "Bring first window to top";
      this.chkBringWinToTop.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this.chkBringWinToTop.CheckedChanged += new System.EventHandler(this.chkBringWinToTop_CheckedChanged);

      // 
      // WhiteListForm
      //   
      this.Controls.Add(this.grpWhiteList);
      this.Controls.Add(this.pnlWinList);
      this.Controls.Add(this.lblTitle);
      this.Cursor = System.Windows.Forms.Cursors.Default;
      this.Name = "WhiteListForm";
      this.Size = new System.Drawing.Size(672, 368);
      this.Load += new System.EventHandler(this.Form_Load);
      this.grpWhiteList.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    //----------------------------------------------- 
    private void SetUpForm() {
    //----------------------------------------------- 

      this.SuspendLayout();

      lblTitle.Text = AppLanguage.Translate("whitelist","whitelist");

      windowList.FormMode = "white";
      pnlWinList.BackColor = System.Drawing.SystemColors.Control;
      pnlWinList.Controls.Add(windowList);

      chkWhiteListEnabled.Text = AppLanguage.Translate("whitelist","onoff");
      chkWhiteListEnabled.BackColor = System.Drawing.SystemColors.Control;
      // When the stored value is true, this fires chkWhiteListEnabled_CheckedChanged, which writes
      // the same value back and refreshes both controls.
      chkWhiteListEnabled.Checked = AppSettings.WhiteListEnabled;

      chkBringWinToTop.Text = AppLanguage.Translate("whitelist","bringFirstWindowToTop");
      chkBringWinToTop.BackColor = System.Drawing.SystemColors.Control;
      chkBringWinToTop.Checked = AppSettings.BringWinToTop;

      this.ResumeLayout(false);
    }

    //------------------------------------------------------
    private void Form_Load(Object sender, System.EventArgs e) {
    //------------------------------------------------------

      if ( m_runState == "firsttime" ) {
        m_runState = "normal";
        // By this point the check boxes already hold the stored settings from SetUpForm.
        UpdateControlState();
      }
    }

    //--------------------------------------- 
    private void UpdateControlState() {
    //--------------------------------------- 
      if ( AppSettings.WhiteListEnabled ) chkBringWinToTop.Enabled = true;
      else chkBringWinToTop.Enabled = false;
    }

    //---------------------------------------------------------- 
    private void chkWhiteListEnabled_CheckedChanged(object sender, System.EventArgs e) {
    //---------------------------------------------------------- 
      AppSettings.WhiteListEnabled = chkWhiteListEnabled.Checked;
      // The setting is saved first because UpdateControlState reads AppSettings.WhiteListEnabled,
      // not the check box.
      UpdateControlState();
      windowList.UpdateControlState();
    }

    //------------------------------------------------------- 
    private void chkBringWinToTop_CheckedChanged(object sender, System.EventArgs e) {
    //------------------------------------------------------- 
      AppSettings.BringWinToTop = chkBringWinToTop.Checked;
    }

  }
}
