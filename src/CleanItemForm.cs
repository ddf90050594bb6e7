using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Creates or edits a custom data clean item: name, type, path, recursive and delete top.
	/// </summary>
	public class CleanItemForm : Form
	{
		public string ItemName;
		public string ItemType;
		public string ItemPath;
		public bool Recursive;
		public bool DeleteTop;
		public string FormState;
		public string FormMode;

		public CleanItemForm()
		{
			throw new NotImplementedException("issue 9: CleanItemForm");
		}
	}
}
