using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using App;
using Xunit;

namespace LaBossKey.Tests
{
	/// <summary>
	/// The black list page: picking windows through the window list dialog and the window finder,
	/// and the rules of adding.
	/// </summary>
	public class WindowListTests : IDisposable
	{
		private readonly List<Process> m_windows = new List<Process>();

		public void Dispose()
		{
			foreach (Process lProcess in m_windows)
				if (!lProcess.HasExited) lProcess.Kill();
		}

		/// <summary>
		/// Starts an X program and waits until its window titled title is shown.
		/// </summary>
		private void StartWindow(string program, string args, string title)
		{
			m_windows.Add(Process.Start(new ProcessStartInfo(program, args) { UseShellExecute = false }));
			Assert.True(TestProgram.WaitFor(() => TestProgram.FindWindow(title, true) != IntPtr.Zero, 10));
		}

		/// <summary>
		/// Runs xdotool with args while the forms go on handling their messages.
		/// </summary>
		private static void Xdotool(string args)
		{
			Process lProcess = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false });
			while (!lProcess.HasExited) Pump(20);
			Pump(300);
		}

		private static void Pump(int milliseconds)
		{
			DateTime lEnd = DateTime.Now.AddMilliseconds(milliseconds);
			do { Application.DoEvents(); Thread.Sleep(10); } while (DateTime.Now < lEnd);
		}

		/// <summary>
		/// Runs action, and answer on the window dialog once action has opened it.
		/// </summary>
		private static void WithDialog(System.Action action, System.Action<WinSelectForm> answer)
		{
			System.Windows.Forms.Timer lTimer = new System.Windows.Forms.Timer();
			lTimer.Interval = 200;
			lTimer.Tick += (s, e) =>
			{
				WinSelectForm lDialog = Application.OpenForms.OfType<WinSelectForm>().FirstOrDefault();
				if (lDialog == null) return;
				lTimer.Stop();
				answer(lDialog);
			};
			lTimer.Start();
			action();
			lTimer.Dispose();
		}

		/// <summary>
		/// The black list page on a form of its own, away from the test windows.
		/// </summary>
		private static WindowListForm ShowBlackList()
		{
			Form lHost = new Form();
			lHost.StartPosition = FormStartPosition.Manual;
			lHost.Location = new Point(20, 20);
			lHost.ClientSize = new Size(420, 250);
			WindowListForm lList = new WindowListForm();
			lList.FormMode = "black";
			lHost.Controls.Add(lList);
			lHost.Show();
			Pump(300);
			return lList;
		}

		/// <summary>
		/// The rows of the test windows: title | class (or window count) | exe file name.
		/// </summary>
		private static string[] Rows(ListView list, int second)
		{
			return list.Items.Cast<ListViewItem>()
				.Where(i => i.Text == "Mike note" || i.Text == "Zulu clock")
				.Select(i => i.Text + "|" + i.SubItems[second].Text + "|" + Path.GetFileName(i.SubItems[2].Text))
				.ToArray();
		}

		[Fact]
		public void DialogListsWindowsSortedAndFiltered()
		{
			TestProgram.SetUp();
			StartWindow("xclock", "-title \"Zulu clock\"", "Zulu clock");
			StartWindow("xmessage", "-title \"Mike note\" mike", "Mike note");
			Windows.SetUpSharedMemory();
			WinSelectForm lForm = new WinSelectForm();
			lForm.Show();
			ListView lList = (ListView)lForm.Controls["lvwWindowList"];
			Assert.Equal(new[] { "Mike note|Xmessage|xmessage", "Zulu clock|XClock|xclock" }, Rows(lList, 1));

			((RadioButton)lForm.Controls["pnlSorting"].Controls["rdoSortByGroup"]).Checked = true;
			Assert.Equal(new[] { "Zulu clock|XClock|xclock", "Mike note|Xmessage|xmessage" }, Rows(lList, 1));

			((CheckBox)lForm.Controls["chkFilterWindows"]).Checked = true;
			Assert.Equal(new[] { "Zulu clock|1|xclock", "Mike note|1|xmessage" }, Rows(lList, 5));
			Assert.Equal(0, lList.Columns[1].Width);
			lForm.Dispose();
		}

		[Fact]
		public void GroupSortSortsEveryGroupOfAListFilledToItsEnd()
		{
			// Rows 1 to 4 with no spare row after them; the group "b" ends the list.
			string[,] lRows = { { "", "" }, { "a", "2" }, { "a", "1" }, { "b", "9" }, { "b", "3" } };
			Arrays2D.SortString2Columns(ref lRows, 4, 0, 1, "text", "asc");
			Assert.Equal(new[] { "1", "2", "3", "9" }, Enumerable.Range(1, 4).Select(i => lRows[i, 1]));
		}

		[Fact]
		public void SelectInDialogAddsWindowToBlackList()
		{
			TestProgram.SetUp();
			StartWindow("xclock", "-title \"Zulu clock\"", "Zulu clock");
			Windows.SetUpSharedMemory();
			WindowListForm lList = ShowBlackList();

			WithDialog(() => ((Button)lList.Controls["btnWindowsList"]).PerformClick(), lDialog =>
			{
				ListView lWindows = (ListView)lDialog.Controls["lvwWindowList"];
				lWindows.Items.Cast<ListViewItem>().First(i => i.Text == "Zulu clock").Selected = true;
				((Button)lDialog.Controls["btnSelect"]).PerformClick();
			});
			Assert.Equal("XClock", lList.Controls["txtWinClass"].Text);
			((Button)lList.Controls["btnAdd"]).PerformClick();

			// The list is in the settings, and stays there through a save and a new start's load.
			AppSettings.Save();
			AppSettings.Load();
			Assert.Equal(1, AppSettings.WinBlackListEnd);
			Assert.Equal("Zulu clock", AppSettings.WinBlackList[1, 0]);
			Assert.Equal("XClock", AppSettings.WinBlackList[1, 1]);
			Assert.Equal("xclock", Path.GetFileName(AppSettings.WinBlackList[1, 2]));
			lList.FindForm().Dispose();
		}

		[Fact]
		public void DraggingTargetBoxPicksWindowAndEnterAddsIt()
		{
			TestProgram.SetUp();
			StartWindow("xclock", "-title \"Zulu clock\" -geometry 120x120+600+400", "Zulu clock");
			WindowListForm lList = ShowBlackList();
			Point lFrom = lList.Controls["picTargetBox"].PointToScreen(new Point(16, 16));

			Xdotool("mousemove " + lFrom.X + " " + lFrom.Y + " mousedown 1 sleep 0.5 mousemove 650 450 sleep 0.5 mousemove 660 460 sleep 0.5 mouseup 1");
			Assert.Equal("XClock", lList.Controls["txtWinClass"].Text);
			Assert.Equal("Zulu clock", ((CustomControls.ImageTextbox)lList.Controls["txtWinTitle"]).TextString);

			// The drop leaves the focus in the title box, where Enter adds the window.
			Xdotool("key Return");
			Assert.Equal(1, AppSettings.WinBlackListEnd);
			Assert.Equal("Zulu clock", AppSettings.WinBlackList[1, 0]);
			lList.FindForm().Dispose();
		}

		[Fact]
		public void SameTitleAndClassIsRefusedAnotherTitleIsAdded()
		{
			TestProgram.SetUp();
			AppSettings.WinBlackList[1, 0] = "Zulu clock";
			AppSettings.WinBlackList[1, 1] = "XClock";
			AppSettings.WinBlackList[1, 2] = "/usr/bin/xclock";
			AppSettings.WinBlackListEnd = 1;
			WindowListForm lList = ShowBlackList();
			((ListView)lList.Controls["lvwWindowList"]).Items[0].Selected = true;

			Assert.Equal(AppLanguage.Translate("windowlist", "windowAlreadyInList"), TestProgram.MessageBoxText(() => ((Button)lList.Controls["btnAdd"]).PerformClick()));
			Assert.Equal(1, AppSettings.WinBlackListEnd);

			((CustomControls.ImageTextbox)lList.Controls["txtWinTitle"]).TextString = "Alpha clock";
			((Button)lList.Controls["btnAdd"]).PerformClick();
			Assert.Equal(2, AppSettings.WinBlackListEnd);
			Assert.Equal("Alpha clock", AppSettings.WinBlackList[2, 0]);
			Assert.Equal("XClock", AppSettings.WinBlackList[2, 1]);
			lList.FindForm().Dispose();
		}

		/// <summary>
		/// A click that the window finder does not take (here on the greyed Add button) leaves the
		/// mouse to the other controls: the list button then opens its dialog.
		/// </summary>
		[Fact]
		public void ClickOffTheFinderLeavesTheListButtonWorking()
		{
			TestProgram.SetUp();
			Windows.SetUpSharedMemory();
			WindowListForm lList = ShowBlackList();
			Control lAdd = lList.Controls["btnAdd"];
			Assert.False(lAdd.Enabled);
			bool lOpened = false;
			WithDialog(() =>
			{
				foreach (Control lButton in new[] { lAdd, lList.Controls["btnWindowsList"] })
				{
					Point lAt = lButton.PointToScreen(new Point(lButton.Width / 2, lButton.Height / 2));
					Xdotool("mousemove " + lAt.X + " " + lAt.Y + " mousedown 1 sleep 0.1 mouseup 1");
				}
			}, lDialog =>
			{
				lOpened = true;
				lDialog.Close();
			});
			Assert.True(lOpened);
			lList.FindForm().Dispose();
		}

		[Fact]
		public void TitleWithoutClassIsRefused()
		{
			TestProgram.SetUp();
			WindowListForm lList = ShowBlackList();
			CustomControls.ImageTextbox lTitle = (CustomControls.ImageTextbox)lList.Controls["txtWinTitle"];
			lTitle.TextString = "Zulu clock";
			lTitle.MoveToStart();

			Assert.Equal(AppLanguage.Translate("windowlist", "windowMustBeChosen"), TestProgram.MessageBoxText(() => Xdotool("key Return")));
			Assert.Equal(0, AppSettings.WinBlackListEnd);
			lList.FindForm().Dispose();
		}
	}
}
