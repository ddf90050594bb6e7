using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The settings window's program page: the six shortcuts and the program's own options.
	/// </summary>
	public class ProgramForm : UserControl
	{
	}
}
