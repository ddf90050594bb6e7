using System;
using System.Windows.Forms;

namespace CustomControls
{
	/// <summary>
	/// A text box that records the pressed key combination: its text as the user reads it
	/// ("Ctrl + Shift + L") and VkHotKeyString as Shortcut.HotKeyProcess compares it
	/// ("17 + 16 + 76").
	/// </summary>
	public class HotKeyTextBox : TextBox
	{
		private string m_vkHotKeyString;

		public string VkHotKeyString
		{
			get { return m_vkHotKeyString; }
			set { m_vkHotKeyString = value; }
		}
	}
}
