using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
	/// <summary>
	/// A text box that shows an icon before its text.
	/// </summary>
	public class ImageTextbox : UserControl
	{
		private PictureBox picIcon;
		private TextBox txtText;

		public ImageTextbox()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.picIcon = new System.Windows.Forms.PictureBox();
			this.txtText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// picIcon
			// 
			this.picIcon.Location = new System.Drawing.Point(1, 1);
			this.picIcon.Name = "picIcon";
			this.picIcon.Size = new System.Drawing.Size(16, 16);
			this.picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.picIcon.TabStop = false;
			// 
			// txtText
			// 
			this.txtText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtText.Location = new System.Drawing.Point(20, 2);
			this.txtText.Name = "txtText";
			this.txtText.TabIndex = 0;
			this.txtText.Text = "";
			this.txtText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtText_KeyDown);
			// 
			// ImageTextbox
			// 
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Controls.Add(this.txtText);
			this.Controls.Add(this.picIcon);
			this.Name = "ImageTextbox";
			this.Size = new System.Drawing.Size(240, 20);
			this.ResumeLayout(false);
		}

		public string TextString
		{
			get { return txtText.Text; }
			set { txtText.Text = (value == null) ? "" : value; }
		}

		/// <summary>
		/// The icon before the text; null shows none.
		/// </summary>
		public Image Icon
		{
			get { return picIcon.Image; }
			set { picIcon.Image = value; }
		}

		public void Enable()
		{
			txtText.Enabled = true;
			BackColor = SystemColors.ControlLightLight;
		}

		public void Disable()
		{
			txtText.Enabled = false;
			BackColor = SystemColors.Control;
		}

		/// <summary>
		/// Focuses the text with the caret at its start, so a long title shows its beginning.
		/// </summary>
		public void MoveToStart()
		{
			txtText.Focus();
			txtText.SelectionStart = 0;
			txtText.SelectionLength = 0;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			picIcon.BackColor = BackColor;
			txtText.BackColor = BackColor;
		}

		/// <summary>
		/// The text box fills the width after the icon.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			txtText.Width = Math.Max(0, ClientSize.Width - txtText.Left - 1);
		}

		/// <summary>
		/// The keys typed in the text are the control's own, so its KeyDown handlers see them.
		/// </summary>
		private void txtText_KeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
		}
	}
}
