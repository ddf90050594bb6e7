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
		private const int VK_CONTROL = 0x11;
		private const int VK_SHIFT = 0x10;
		private const int VK_MENU = 0x12;
		private const int VK_LWIN = 0x5B;
		private const int VK_RWIN = 0x5C;

		private string m_vkHotKeyString;

		public string VkHotKeyString
		{
			get { return m_vkHotKeyString; }
			set { m_vkHotKeyString = value; }
		}

		/// <summary>
		/// Every key, Tab and the arrows included, is a key to record.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			return true;
		}

		/// <summary>
		/// A modifier alone records nothing; the first other key completes the combination, with
		/// the held modifiers in the fixed order Ctrl, Shift, Alt, Win.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			e.Handled = true;
			e.SuppressKeyPress = true;

			switch (e.KeyCode)
			{
				case Keys.None:
				case Keys.LWin:
				case Keys.RWin:
				case Keys.ControlKey:
				case Keys.ShiftKey:
				case Keys.Menu:
				case Keys.LControlKey:
				case Keys.RControlKey:
				case Keys.LShiftKey:
				case Keys.RShiftKey:
				case Keys.LMenu:
				case Keys.RMenu:
					return;
			}

			string lText = "";
			string lVk = "";
			if (e.Control) { lText += "Ctrl + "; lVk += VK_CONTROL + " + "; }
			if (e.Shift) { lText += "Shift + "; lVk += VK_SHIFT + " + "; }
			if (e.Alt) { lText += "Alt + "; lVk += VK_MENU + " + "; }
			// Keys has no Win modifier, so the Win keys are read as HotKeyProcess reads them.
			if ((Win32.Win32Keyboard.GetKeyState(VK_LWIN) & 0x8000) != 0
				|| (Win32.Win32Keyboard.GetKeyState(VK_RWIN) & 0x8000) != 0) { lText += "Win + "; lVk += VK_LWIN + " + "; }

			// The digit keys read as "1" rather than "D1".
			string lKey = e.KeyCode.ToString();
			if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9) lKey = lKey.Substring(1);

			m_vkHotKeyString = lVk + (int)e.KeyCode;
			Text = lText + lKey;
		}

		/// <summary>
		/// Typed characters never reach the text.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			e.Handled = true;
			base.OnKeyPress(e);
		}
	}
}
