using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls
{
	/// <summary>
	/// A list view that keeps controls embedded in its cells, by column and row.
	/// </summary>
	public class ListViewEx : ListView
	{
		private const int WM_PAINT = 0x000F;

		/// <summary>
		/// One embedded control and the cell it sits in.
		/// </summary>
		private class EmbeddedControl
		{
			public Control Control;
			public int Column;
			public int Row;
		}

		private ArrayList m_embeddedControls = new ArrayList();
		/// <summary>
		/// Where the first row was when the controls were last placed.
		/// </summary>
		private Point m_lastOrigin = Point.Empty;

		public void AddEmbeddedControl(Control control, int column, int row)
		{
			if (control == null)
				throw new ArgumentNullException("control");
			if (column < 0 || column >= Columns.Count)
				throw new ArgumentOutOfRangeException("column");
			if (row < 0 || row >= Items.Count)
				throw new ArgumentOutOfRangeException("row");

			EmbeddedControl lEmbedded = new EmbeddedControl();
			lEmbedded.Control = control;
			lEmbedded.Column = column;
			lEmbedded.Row = row;
			m_embeddedControls.Add(lEmbedded);

			Controls.Add(control);
			control.BringToFront();
			PositionEmbeddedControls();
		}

		/// <summary>
		/// The control in the cell, or null when the cell has none.
		/// </summary>
		public Control GetEmbeddedControl(int column, int row)
		{
			foreach (EmbeddedControl lEmbedded in m_embeddedControls)
				if (lEmbedded.Column == column && lEmbedded.Row == row)
					return lEmbedded.Control;
			return null;
		}

		public void RemoveEmbeddedControl(Control control)
		{
			if (control == null)
				throw new ArgumentNullException("control");

			for (int i = 0; i < m_embeddedControls.Count; i++)
			{
				EmbeddedControl lEmbedded = (EmbeddedControl)m_embeddedControls[i];
				if (lEmbedded.Control == control)
				{
					Controls.Remove(control);
					m_embeddedControls.RemoveAt(i);
					return;
				}
			}
			throw new ArgumentException("control is not embedded", "control");
		}

		/// <summary>
		/// Moves the control to another row of its column, after rows above it were removed.
		/// </summary>
		public void UpdateEmbeddedControlRow(Control control, int row)
		{
			foreach (EmbeddedControl lEmbedded in m_embeddedControls)
				if (lEmbedded.Control == control)
				{
					lEmbedded.Row = row;
					PositionEmbeddedControls();
					return;
				}
			throw new ArgumentException("control is not embedded", "control");
		}

		/// <summary>
		/// Each control is centred in its cell. A control whose row is gone, or whose cell is
		/// scrolled out of sight or under the header, is put out of sight.
		/// </summary>
		private void PositionEmbeddedControls()
		{
			// Until the list view has its window the controls stay as added (shown), so that
			// their windows are made inside it; they are placed on its first paint.
			if (!IsHandleCreated) return;
			if (Items.Count > 0) m_lastOrigin = Items[0].Bounds.Location;
			foreach (EmbeddedControl lEmbedded in m_embeddedControls)
			{
				if (View != View.Details || lEmbedded.Row >= Items.Count || lEmbedded.Column >= Columns.Count)
				{
					ParkEmbeddedControl(lEmbedded.Control);
					continue;
				}

				Rectangle lCell = Items[lEmbedded.Row].SubItems.Count > lEmbedded.Column
					? Items[lEmbedded.Row].SubItems[lEmbedded.Column].Bounds
					: Rectangle.Empty;
				// The first sub-item's bounds are the whole row's; its cell is the first column.
				if (lEmbedded.Column == 0)
					lCell.Width = Columns[0].Width;

				Rectangle lTop = Items.Count > 0 ? Items[TopItem == null ? 0 : TopItem.Index].Bounds : Rectangle.Empty;
				if (lCell.Width <= 0 || lCell.Top < lTop.Top || lCell.Bottom > ClientRectangle.Bottom)
				{
					ParkEmbeddedControl(lEmbedded.Control);
					continue;
				}

				lEmbedded.Control.Location = new Point(
					lCell.Left + (lCell.Width - lEmbedded.Control.Width) / 2,
					lCell.Top + (lCell.Height - lEmbedded.Control.Height) / 2);
			}
		}

		/// <summary>
		/// A control out of sight is moved outside the list view rather than hidden: on Mono a
		/// control shown again goes behind the rows, which are drawn by a child of the list view.
		/// </summary>
		private void ParkEmbeddedControl(Control control)
		{
			control.Location = new Point(-control.Width - 8, -control.Height - 8);
		}

		protected override void WndProc(ref Message m)
		{
			// Every repaint, on scrolling too, puts the controls back over their cells.
			if (m.Msg == WM_PAINT)
				PositionEmbeddedControls();
			base.WndProc(ref m);
		}

		/// <summary>
		/// Where scrolling repaints only the rows and not the list view itself (Mono), the
		/// controls follow once the scroll is done, when the application goes idle.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			if (m_embeddedControls.Count > 0 && Items.Count > 0 && Items[0].Bounds.Location != m_lastOrigin)
				PositionEmbeddedControls();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			Application.Idle += new EventHandler(Application_Idle);
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			Application.Idle -= new EventHandler(Application_Idle);
			base.OnHandleDestroyed(e);
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			base.OnColumnWidthChanged(e);
			PositionEmbeddedControls();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			PositionEmbeddedControls();
		}
	}
}
