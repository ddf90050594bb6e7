using System;
using System.Collections;
using System.Windows.Forms;

namespace CustomControls
{
	/// <summary>
	/// A list view that keeps controls embedded in its cells, by column and row.
	/// </summary>
	public class ListViewEx : ListView
	{
		public void AddEmbeddedControl(Control control, int column, int row)
		{
			throw new NotImplementedException("issue 3: ListViewEx.AddEmbeddedControl");
		}

		public Control GetEmbeddedControl(int column, int row)
		{
			throw new NotImplementedException("issue 3: ListViewEx.GetEmbeddedControl");
		}

		public void RemoveEmbeddedControl(Control control)
		{
			throw new NotImplementedException("issue 3: ListViewEx.RemoveEmbeddedControl");
		}

		public void UpdateEmbeddedControlRow(Control control, int row)
		{
			throw new NotImplementedException("issue 3: ListViewEx.UpdateEmbeddedControlRow");
		}
	}
}
