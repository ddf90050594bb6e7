using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The program's name, version, registration state and addresses.
	/// </summary>
	public class AboutForm : Form
	{
		public AboutForm()
		{
			throw new NotImplementedException("issue 10: AboutForm");
		}
	}
}
