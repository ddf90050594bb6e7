/*
 * Checks how TrayIcons reads, hides, restores, identifies and sorts the notification area's icons
 * against the settings' icon list. Also checks how the TrayIconsForm page and the IconSelectForm
 * dialog edit that list. Most tests run in this process on the host data named by WINHOST_DATA and
 * share the static AppSettings and IconLists. So each one starts from SetUpTray or SetToDefaults,
 * and tests that hide icons restore them. The palette test instead starts the program from a
 * copied folder with host data of its own.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using App;
using Xunit;

namespace LaBossKey.Tests
{
	public class TrayIconsTests
	{
		/// <summary>
		/// The example host data (stubs/winhost.txt) holds four icons, the last one hidden.
		/// </summary>
		private static void SetUpTray()
		{
			// An existing WINHOST_DATA is kept; otherwise the example data is reached five folders
			// above the test binaries.
			if (Environment.GetEnvironmentVariable("WINHOST_DATA") == null)
				Environment.SetEnvironmentVariable("WINHOST_DATA", Path.GetFullPath(Path.Combine(TestProgram.Folder, "../../../../../stubs/winhost.txt")));
			// SetUp deletes the settings file and resets the settings on every call, so the icon
			// list starts empty: one added row makes TrayIconsListEnd 1.
			TestProgram.SetUp();
			TrayIcons.SetUpDummyIcons();
			TrayIcons.SetUpSharedMemory();
		}

		[Fact]
		public void GetSysTrayIcons_ReadsEveryIconOfTheNotificationArea()
		{
			SetUpTray();
			// Icons are filled from index 1 up to lEnd, so lIcons[3] is the third icon and
			// lIcons[4] the fourth, hidden one.
			TrayIcon[] lIcons = new TrayIcon[101];
			int lEnd = 0;
			TrayIcons.GetSysTrayIcons(ref lIcons, ref lEnd);

			Assert.Equal(4, lEnd);
			Assert.Equal("Mail: 3 unread", lIcons[3].Caption);
			Assert.Equal("MailNotifyWnd", lIcons[3].ClassName);
			Assert.Equal(@"C:\Program Files\Mail\mail.exe", lIcons[3].AppExe);
			Assert.Equal(16, lIcons[3].SmallIcon.Width);
			Assert.False(lIcons[3].IsHidden);
			Assert.True(lIcons[4].IsHidden);
		}

		[Fact]
		public void HideIcons_HidesTheIconListedHide_RestoreIconsShowsItAgain()
		{
			SetUpTray();
			// Local Area Connection is the second icon, and its row's show state is False.
			// HideIcons hides icon 2 while icon 4 stays hidden from the host data, giving "False
			// True False True". RestoreIcons then shows only icon 2 again.
			AddListRow("Local Area Connection", TrayIconCheckState.False, false, "ConnectionsTray", @"C:\Windows\System32\netshell.exe");

			TrayIcons.HideIcons();
			Assert.Equal("False True False True", HiddenStates());
			TrayIcons.RestoreIcons();
			Assert.Equal("False False False True", HiddenStates());
		}

		[Fact]
		public void TrayIconsForm_AddsTheIconPickedInIconSelectForm()
		{
			SetUpTray();
			AppSettings.TrayIconsEnabled = true;
			Directory.CreateDirectory(AppGlobal.Run.TrayIconsFolder);
			Form lForm = new Form();
			lForm.Controls.Add(new TrayIconsForm());
			lForm.Show();
			string lListed = "";
			// The assertions after the Add click expect the dialog to have been used and closed,
			// so a 200 ms timer on this thread finds the visible IconSelectForm and makes the
			// pick.
			Timer lTimer = new Timer();
			lTimer.Interval = 200;
			lTimer.Tick += (s, e) =>
			{
				foreach (Form lOpen in Application.OpenForms)
				{
					if (!(lOpen is IconSelectForm) || !lOpen.Visible) continue;
					// its first activation selects the first row, so the pick waits for it
					ListView lList = (ListView)lOpen.Controls["lvwTrayIcons"];
					// Returning without stopping the timer polls again until the first row is
					// selected, so the pick is not overridden by the activation's own selection.
					if (lList.SelectedIndices.Count == 0) return;
					lTimer.Stop();
					foreach (ListViewItem lItem in lList.Items)
						lListed += lItem.Text + "|" + lItem.SubItems[1].Text + "|" + lItem.SubItems[2].Text + "|" + lItem.ImageIndex + ";";
					// The dialog lists the three shown icons, so row 2 is "Mail: 3 unread".
					lList.Items[2].Selected = true;
					((Button)lOpen.Controls["btnSelect"]).PerformClick();
					return;
				}
			};
			lTimer.Start();
			((Button)lForm.Controls[0].Controls["btnAdd"]).PerformClick();

			Assert.Equal(@"Volume|VolumeTrayWnd|C:\Windows\System32\sndvol32.exe|0;"
				+ @"Local Area Connection|ConnectionsTray|C:\Windows\System32\netshell.exe|1;"
				+ @"Mail: 3 unread|MailNotifyWnd|C:\Program Files\Mail\mail.exe|2;", lListed);
			// The pick becomes row 1 of the list, with "1" in the show column and special False.
			Assert.Equal(1, AppSettings.TrayIconsListEnd);
			Assert.Equal("Mail: 3 unread|1|False|MailNotifyWnd", AppSettings.TrayIconsList[1, 0] + "|" + AppSettings.TrayIconsList[1, 1] + "|" + AppSettings.TrayIconsList[1, 2] + "|" + AppSettings.TrayIconsList[1, 3]);
			// Column 5 names the PNG file holding the icon's image in the tray icons folder.
			Assert.True(File.Exists(AppGlobal.Run.TrayIconsFolder + "\\" + AppSettings.TrayIconsList[1, 5] + ".png"));
			lForm.Close();

			// After a restart the page shows the icon from the saved settings.
			AppSettings.Save();
			// After Save, the reset and Load can bring the row back only from the saved file, and
			// the new page lists it first.
			AppSettings.SetToDefaults();
			AppSettings.Load();
			ListView lPageList = (ListView)new TrayIconsForm().Controls["lvwTrayIcons"];
			Assert.Equal("Mail: 3 unread", lPageList.Items[0].Text);
		}

		/// <summary>
		/// With every icon hidden the dialog opens empty; its show-hidden box then lists them and
		/// keeps the choice.
		/// </summary>
		[Fact]
		public void IconSelectForm_ShowHiddenListsTheIconsWhenNoneIsVisible()
		{
			SetUpTray();
			AppSettings.HideAllIcons = true;
			// With HideAllIcons set, every icon is hidden, so the dialog opens empty.
			TrayIcons.HideIcons();
			try
			{
				using (IconSelectForm lForm = new IconSelectForm())
				{
					bool lActivated = false;
					lForm.Activated += (s, e) => lActivated = true;
					lForm.Show();
					// DoEvents inside the wait delivers the messages that raise Activated on this
					// thread.
					Assert.True(TestProgram.WaitFor(() => { Application.DoEvents(); return lActivated; }, 10));
					ListView lList = TestProgram.Find<ListView>(lForm, "lvwTrayIcons");
					Assert.Equal(0, lList.Items.Count);

					// Checking the box sets IconsShowHidden and lists all four icons, including
					// the one hidden by the host data.
					TestProgram.Find<CheckBox>(lForm, "chkShowHidden").Checked = true;

					Assert.True(AppSettings.IconsShowHidden);
					Assert.Equal(4, lList.Items.Count);
				}
			}
			finally
			{
				// Restoring in finally leaves the icons shown for later tests even when an
				// assertion fails.
				TrayIcons.RestoreIcons();
			}
		}

		[Fact]
		public void KeyOneOnARow_IsSaved_SoTheHideFollowsIt()
		{
			SetUpTray();
			AppSettings.TrayIconsEnabled = true;
			Directory.CreateDirectory(AppGlobal.Run.TrayIconsFolder);
			AddListRow("Local Area Connection", TrayIconCheckState.Indeterminate, false, "ConnectionsTray", @"C:\Windows\System32\netshell.exe");
			using (Form lForm = TestProgram.ShowPage(new TrayIconsForm()))
			{
				CustomControls.ListViewEx lList = TestProgram.Find<CustomControls.ListViewEx>(lForm, "lvwTrayIcons");
				// Column 1 of row 0 holds the embedded check box for the row's show state.
				CheckBox lShow = (CheckBox)lList.GetEmbeddedControl(1, 0);
				lList.Items[0].Selected = true;
				lList.Focus();
				// "1" turns the show box from off (indeterminate) to hide (unchecked).
				TestProgram.XDoTool("key 1");
				// The key travels through the display to the focused list and arrives only while
				// DoEvents runs.
				Assert.True(TestProgram.WaitFor(() => { Application.DoEvents(); return lShow.CheckState == CheckState.Unchecked; }, 5));
			}

			// The saved row now hides its icon: the same trace as the test above, icon 2 hidden
			// and icon 4 hidden by the host data.
			TrayIcons.HideIcons();
			Assert.Equal("False True False True", HiddenStates());
			TrayIcons.RestoreIcons();
		}

		/// <summary>
		/// An icon whose image file is an indexed-colour PNG: the started program hides and shows
		/// it, and goes on running.
		/// </summary>
		[Fact]
		public void PaletteImage_IsHiddenAndShownByTheRunningProgram()
		{
			string lFolder = TestProgram.CopyFolder();
			string lImage = Path.Combine(lFolder, "palette.png");
			// A 16×16 indexed bitmap; the reload below checks that the saved PNG kept that format,
			// so the program really meets a palette image.
			using (Bitmap lBitmap = new Bitmap(16, 16, PixelFormat.Format8bppIndexed))
				lBitmap.Save(lImage, ImageFormat.Png);
			using (Bitmap lSaved = new Bitmap(lImage))
				Assert.Equal(PixelFormat.Format8bppIndexed, lSaved.PixelFormat);
			// The host data lists one icon whose image is palette.png; the settings list it in row
			// 1 with show state 0 and special False.
			File.WriteAllText(Path.Combine(lFolder, "host.txt"), "[tray]\nPaletteTray | C:\\palette.exe | Palette | palette.png\n");
			File.WriteAllText(Path.Combine(lFolder, "settings.xml"), "<settings fileVersion=\"1.0\"><TrayIconsEnabled>True</TrayIconsEnabled>"
				+ "<TrayIconsListEnd>1</TrayIconsListEnd><TrayIconsList><Row><C>Palette</C><C>0</C><C>False</C><C>PaletteTray</C>"
				+ "<C>C:\\palette.exe</C><C>1</C></Row></TrayIconsList></settings>");
			string lData = Environment.GetEnvironmentVariable("WINHOST_DATA");
			// The started program inherits this process's environment and so reads this host data;
			// the old value is put back in finally.
			Environment.SetEnvironmentVariable("WINHOST_DATA", Path.Combine(lFolder, "host.txt"));
			// The log is read under its lock because the output handlers append to it from other
			// threads.
			Func<string> lLog = () => { lock (TestProgram.StandInLog) return TestProgram.StandInLog.ToString(); };
			Process lProgram = null;
			try
			{
				lProgram = TestProgram.StartAndWait(lFolder);
				// The first alt+Down must log the icon hidden and the second must log it shown,
				// each within ten seconds; the log becomes the failure message.
				Assert.True(TestProgram.HotKey("alt", "Down", () => lLog().Contains("tray icon \"Palette\" (PaletteTray) hidden"), 10), lLog());
				Assert.True(TestProgram.HotKey("alt", "Down", () => lLog().Contains("tray icon \"Palette\" (PaletteTray) shown"), 10), lLog());
				Assert.False(lProgram.HasExited, lLog());
			}
			finally
			{
				Environment.SetEnvironmentVariable("WINHOST_DATA", lData);
				if (lProgram != null && !lProgram.HasExited) lProgram.Kill();
				lProgram?.WaitForExit();
				Directory.Delete(lFolder, true);
			}
		}

		/// <summary>
		/// Reads the icons afresh and joins the IsHidden values of icons 1 to lEnd with spaces, as
		/// in "False True False True".
		/// </summary>
		private static string HiddenStates()
		{
			TrayIcon[] lIcons = new TrayIcon[101];
			int lEnd = 0;
			TrayIcons.GetSysTrayIcons(ref lIcons, ref lEnd);
			string lStates = "";
			for (int i = 1; i <= lEnd; i++)
				lStates += (i > 1 ? " " : "") + lIcons[i].IsHidden;
			return lStates;
		}

		[Fact]
		public void GetIconIdentifier_SpecialLeavesOutTheCaption()
		{
			// With "special" the caption is left out, so two captions give one identifier, while
			// "full" tells them apart. "a"/"bc" against "ab"/"c" shows that caption and class are
			// not simply joined, and "special" still separates two exes.
			Assert.Equal(TrayIcons.GetIconIdentifier("Mail (3 new)", "MailTray", "mail.exe", "special"), TrayIcons.GetIconIdentifier("Mail (5 new)", "MailTray", "mail.exe", "special"));
			Assert.NotEqual(TrayIcons.GetIconIdentifier("Mail (3 new)", "MailTray", "mail.exe", "full"), TrayIcons.GetIconIdentifier("Mail (5 new)", "MailTray", "mail.exe", "full"));
			Assert.NotEqual(TrayIcons.GetIconIdentifier("a", "bc", "x.exe", "full"), TrayIcons.GetIconIdentifier("ab", "c", "x.exe", "full"));
			Assert.NotEqual(TrayIcons.GetIconIdentifier("a", "Tray", "x.exe", "special"), TrayIcons.GetIconIdentifier("a", "Tray", "y.exe", "special"));
		}

		/// <summary>
		/// Icons listed show, hide (special, with another caption) and off, one not listed, one
		/// hidden and the program's own: what SortIcons records for each visible one.
		/// </summary>
		[Theory]
		[InlineData(false, false, "show hide show show")]
		[InlineData(true, false, "show hide hide hide")]
		[InlineData(false, true, "hide hide hide hide")]
		public void SortIcons_FollowsTheShowBoxAndTheOptions(bool hideUnlisted, bool hideAll, string expected)
		{
			AppSettings.SetToDefaults();
			AddListRow("Volume", TrayIconCheckState.True, false, "VolumeTray", "sndvol.exe");
			AddListRow("Mail (3 new)", TrayIconCheckState.False, true, "MailTray", "mail.exe");
			AddListRow("Network", TrayIconCheckState.Indeterminate, false, "NetTray", "net.exe");
			AddListRow("Hidden", TrayIconCheckState.True, false, "HiddenTray", "hidden.exe");
			AppSettings.HideUnlistedIcons = hideUnlisted;
			AppSettings.HideAllIcons = hideAll;
			IconLists.TrayIconsEnd = 0;
			AddIcon("Volume", "VolumeTray", "sndvol.exe", false);
			AddIcon("Mail (5 new)", "MailTray", "mail.exe", false);
			AddIcon("Network", "NetTray", "net.exe", false);
			AddIcon("Printer", "PrintTray", "print.exe", false);
			AddIcon("Hidden", "HiddenTray", "hidden.exe", true);
			// Six icons yield four actions: neither Hidden nor the program's own icon is among the
			// visible ones. Mail matches its special row despite the changed caption.
			AddIcon("La Boss Key", "WindowsForms10", "LaBossKey.exe", false);

			TrayIcons.SortIcons();

			string actions = "";
			for (int i = 1; i <= IconLists.VisibleIconsEnd; i++)
				actions += (i > 1 ? " " : "") + IconLists.VisibleIcons[i, 5];
			// By default, Network (off) and Printer (unlisted) stay shown. HideUnlistedIcons hides
			// both of them, and HideAllIcons hides every visible icon.
			Assert.Equal(expected, actions);
			Assert.Equal("Volume", IconLists.ListedShowIcons[IconLists.ListedShowIconsEnd, 0]);
			Assert.Equal("Mail (5 new)", IconLists.ListedHideIcons[IconLists.ListedHideIconsEnd, 0]);
			Assert.Equal("Network", IconLists.ListedOffIcons[IconLists.ListedOffIconsEnd, 0]);
			Assert.Equal("Printer", IconLists.NonListedIcons[IconLists.NonListedIconsEnd, 0]);
			// Printer is the only unlisted icon recorded, so neither the hidden icon nor the
			// program's own counts as unlisted.
			Assert.Equal(1, IconLists.NonListedIconsEnd);
		}

		private static void AddListRow(string caption, int show, bool special, string className, string appExe)
		{
			// Rows are numbered from 1: the end is raised before the row is filled.
			int i = ++AppSettings.TrayIconsListEnd;
			AppSettings.TrayIconsList[i, 0] = caption;
			// The check state is stored as its number in text; column 5 is always "1".
			AppSettings.TrayIconsList[i, 1] = show.ToString();
			AppSettings.TrayIconsList[i, 2] = special.ToString();
			AppSettings.TrayIconsList[i, 3] = className;
			AppSettings.TrayIconsList[i, 4] = appExe;
			AppSettings.TrayIconsList[i, 5] = "1";
		}

		private static void AddIcon(string caption, string className, string appExe, bool hidden)
		{
			TrayIcon lIcon = new TrayIcon();
			lIcon.Caption = caption;
			lIcon.ClassName = className;
			lIcon.AppExe = appExe;
			lIcon.IsHidden = hidden;
			// ButtonId takes the count before the increment, so the icon at index 1 gets id 0.
			lIcon.ButtonId = IconLists.TrayIconsEnd;
			IconLists.TrayIcons[++IconLists.TrayIconsEnd] = lIcon;
		}
	}
}
