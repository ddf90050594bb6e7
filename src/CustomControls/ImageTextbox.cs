using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
	/// <summary>
	/// A read-only text box that shows an icon before its text.
	/// </summary>
	public class ImageTextbox : UserControl
	{
		private string m_textString = "";
		private Image m_icon;

		public string TextString
		{
			get { return m_textString; }
			set { m_textString = value; }
		}

		public Image Icon
		{
			get { return m_icon; }
			set { m_icon = value; }
		}

		public void Enable()
		{
			throw new NotImplementedException("issue 3: ImageTextbox.Enable");
		}

		public void Disable()
		{
			throw new NotImplementedException("issue 3: ImageTextbox.Disable");
		}

		public void MoveToStart()
		{
			throw new NotImplementedException("issue 3: ImageTextbox.MoveToStart");
		}
	}
}
