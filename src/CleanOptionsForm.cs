using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The options of the data clean.
	/// </summary>
	public class CleanOptionsForm : Form
	{
		public string FormState;

		public CleanOptionsForm()
		{
			throw new NotImplementedException("issue 9: CleanOptionsForm");
		}
	}
}
