using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The cookies that the data clean keeps.
	/// </summary>
	public class SavedCookiesForm : Form
	{
		public SavedCookiesForm()
		{
			throw new NotImplementedException("issue 9: SavedCookiesForm");
		}
	}
}
