/*
 * Makes a choice through a settings page's control, or through AppSettings and Shortcuts directly,
 * then calls Restart to save the settings and load them again. Each test checks the value in
 * AppSettings and on a newly shown page. Restart clears FreshInstall before Load, so its assertion
 * proves that the saved file was found and read; the missing-file test checks the opposite case.
 * The last test presses keys on HotKeyTextBox through a subclass that can call its protected
 * OnKeyDown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using App;
using CustomControls;
using Xunit;

namespace LaBossKey.Tests
{
	/// <summary>
	/// The settings window's pages: a choice made on each page is still there after the settings
	/// are saved and loaded again, as at Exit and a new start.
	/// </summary>
	public class SettingsTests
	{
		/// <summary>
		/// Exit and a new start: the settings are saved, put back to the defaults, and loaded.
		/// </summary>
		private static void Restart()
		{
			AppSettings.Save();
			// The values are put back to the defaults between save and load, so any choice still
			// there afterwards must have come from the file.
			AppSettings.SetToDefaults();
			AppGlobal.Run.FreshInstall = false;
			// Load sets FreshInstall when the file is missing or cannot be read, as the
			// missing-file test shows; staying false means the save was read back.
			AppSettings.Load();
			Assert.False(AppGlobal.Run.FreshInstall);
		}

		[Fact]
		public void BlackListPage_HideAllSurvivesRestart()
		{
			TestProgram.SetUp();
			// The using block closes the page before Restart, so the checkbox value must reach
			// AppSettings while the page is open or as it closes.
			using (Form lForm = TestProgram.ShowPage(new BlackListForm()))
				TestProgram.Find<CheckBox>(lForm, "chkHideAll").Checked = true;
			Restart();
			using (Form lForm = TestProgram.ShowPage(new BlackListForm()))
				Assert.True(TestProgram.Find<CheckBox>(lForm, "chkHideAll").Checked);
		}

		[Fact]
		public void WhiteListPage_OnSurvivesRestart()
		{
			TestProgram.SetUp();
			using (Form lForm = TestProgram.ShowPage(new WhiteListForm()))
				TestProgram.Find<CheckBox>(lForm, "chkWhiteListEnabled").Checked = true;
			Restart();
			using (Form lForm = TestProgram.ShowPage(new WhiteListForm()))
				Assert.True(TestProgram.Find<CheckBox>(lForm, "chkWhiteListEnabled").Checked);
		}

		[Fact]
		public void TrayIconsPage_OnSurvivesRestart()
		{
			TestProgram.SetUp();
			using (Form lForm = TestProgram.ShowPage(new TrayIconsForm()))
				TestProgram.Find<CheckBox>(lForm, "chkTrayIconsEnabled").Checked = true;
			Restart();
			using (Form lForm = TestProgram.ShowPage(new TrayIconsForm()))
				Assert.True(TestProgram.Find<CheckBox>(lForm, "chkTrayIconsEnabled").Checked);
		}

		[Fact]
		public void DataCleanPage_PresetSurvivesRestart()
		{
			TestProgram.SetUp();
			using (Form lForm = TestProgram.ShowPage(new DataCleanForm()))
				TestProgram.Find<TreeView>(lForm, "tvwPreset").Nodes[0].Nodes[1].Checked = true;
			Restart();
			Assert.True(AppSettings.CleanRunHistory);
			using (Form lForm = TestProgram.ShowPage(new DataCleanForm()))
				Assert.True(TestProgram.Find<TreeView>(lForm, "tvwPreset").Nodes[0].Nodes[1].Checked);
		}

		[Fact]
		public void DesktopPage_RestoreOrderAndProgramPathSurviveRestart()
		{
			TestProgram.SetUp();
			using (Form lForm = TestProgram.ShowPage(new DesktopForm()))
			{
				ListBox lOrder = TestProgram.Find<ListBox>(lForm, "lstRestoreOrder");
				lOrder.SelectedIndex = 0;
				// Moving the first entry down swaps the first two groups, giving "White List,Black
				// List,Other Windows".
				TestProgram.Find<Button>(lForm, "btnMoveDown").PerformClick();
				// The ampersand and angle brackets must survive being written to and read from the
				// XML file.
				TestProgram.Find<TextBox>(lForm, "txtProgramPath").Text = "/usr/bin/xmessage & <co>";
			}
			Restart();
			Assert.Equal("White List,Black List,Other Windows", AppSettings.WinRestoreOrder);
			using (Form lForm = TestProgram.ShowPage(new DesktopForm()))
			{
				Assert.Equal("White List", ((ListItem)TestProgram.Find<ListBox>(lForm, "lstRestoreOrder").Items[0]).ID);
				Assert.Equal("/usr/bin/xmessage & <co>", TestProgram.Find<TextBox>(lForm, "txtProgramPath").Text);
			}
		}

		[Fact]
		public void ProgramPage_TraceAndShortcutOffSurviveRestart()
		{
			TestProgram.SetUp();
			using (Form lForm = TestProgram.ShowPage(new ProgramForm()))
			{
				TestProgram.Find<CheckBox>(lForm, "chkTraceToFile").Checked = true;
				TestProgram.Find<ListView>(lForm, "lvwShortcuts").Items[2].Checked = false;
			}
			// The new key is set on the Shortcut directly: both the display text and the virtual
			// key string must be saved.
			Shortcuts.ShortcutList[2].HotKey = "Ctrl + Alt + K";
			Shortcuts.ShortcutList[2].HotKeyVk = "17 + 18 + 75";
			Restart();
			Assert.True(AppSettings.TraceToFile);
			Assert.Equal("17 + 18 + 75", Shortcuts.ShortcutList[2].HotKeyVk);
			// The third shortcut's default action, "logout", must be read back along with the
			// changed key.
			Assert.Equal("logout", Shortcuts.ShortcutList[2].Actions[0].ActionCmd);
			// The shortcut turned off stays off when the shortcuts are turned on at start.
			Shortcuts.Enabled(true);
			Assert.False(Shortcuts.ShortcutList[2].Enabled);
			// The second shortcut was never turned off, so Enabled(true) turns it on.
			Assert.True(Shortcuts.ShortcutList[1].Enabled);
			using (Form lForm = TestProgram.ShowPage(new ProgramForm()))
			{
				ListView lList = TestProgram.Find<ListView>(lForm, "lvwShortcuts");
				Assert.False(lList.Items[2].Checked);
				Assert.Equal("Ctrl + Alt + K", lList.Items[2].SubItems[2].Text);
			}
		}

		[Fact]
		public void Load_MissingOrUnreadableFileIsFirstRunWithDefaults()
		{
			TestProgram.SetUp();
			// A value other than the default, which Load must clear when it finds no file.
			AppSettings.ShowBriefly = true;
			AppGlobal.Run.FreshInstall = false;
			AppSettings.Load();
			Assert.True(AppGlobal.Run.FreshInstall);
			Assert.False(AppSettings.ShowBriefly);

			// Cut off in the middle of an element, so Load cannot read it and must use the
			// defaults as if no file existed.
			File.WriteAllText(AppSettings.FilePath, "<settings fileVersion=\"1.0\"><ShowBriefly>yes");
			AppGlobal.Run.FreshInstall = false;
			AppSettings.Load();
			Assert.True(AppGlobal.Run.FreshInstall);
			Assert.False(AppSettings.ShowBriefly);
			// The first shortcut is back to its default of Alt (18) plus Up (38).
			Assert.Equal("18 + 38", Shortcuts.ShortcutList[0].HotKeyVk);
		}

		[Fact]
		public void Lists_KeepRowsOneToEndAndSpecialCharacters()
		{
			TestProgram.SetUp();
			AppSettings.WinBlackList[1, 0] = "a & b <c>";
			AppSettings.WinBlackList[1, 1] = "Class1";
			AppSettings.WinBlackList[2, 0] = "";
			AppSettings.WinBlackList[2, 1] = "Class2";
			// Row 3 lies past WinBlackListEnd, so it is not saved and is null after the load; rows
			// 1 to End keep empty strings as empty strings.
			AppSettings.WinBlackList[3, 1] = "past the end";
			AppSettings.WinBlackListEnd = 2;
			Restart();
			Assert.Equal(2, AppSettings.WinBlackListEnd);
			Assert.Equal("a & b <c>", AppSettings.WinBlackList[1, 0]);
			Assert.Equal("", AppSettings.WinBlackList[2, 0]);
			Assert.Equal("Class2", AppSettings.WinBlackList[2, 1]);
			Assert.Null(AppSettings.WinBlackList[3, 1]);
			// The load keeps the list's full size of 256 rows, not just End.
			Assert.Equal(256, AppSettings.WinBlackList.GetLength(0));
		}

		/// <summary>
		/// Gives the key handling of the text box to the test.
		/// </summary>
		private class TestHotKeyTextBox : HotKeyTextBox
		{
			public void Press(Keys keyData)
			{
				OnKeyDown(new KeyEventArgs(keyData));
			}
		}

		[Fact]
		public void HotKeyTextBox_RecordsTheDefaultShortcutsStrings()
		{
			TestProgram.SetUp();
			TestHotKeyTextBox lBox = new TestHotKeyTextBox();
			// Ctrl+Shift+L must give the same text and key string as the third default shortcut.
			lBox.Press(Keys.L | Keys.Control | Keys.Shift);
			Assert.Equal(Shortcuts.ShortcutList[2].HotKey, lBox.Text);
			Assert.Equal(Shortcuts.ShortcutList[2].HotKeyVk, lBox.VkHotKeyString);

			// A modifier alone records nothing; the key with it does.
			lBox.Press(Keys.Menu | Keys.Alt);
			// Still Ctrl (17), Shift (16) and L (76) from the earlier press.
			Assert.Equal("17 + 16 + 76", lBox.VkHotKeyString);
			lBox.Press(Keys.Up | Keys.Alt);
			Assert.Equal(Shortcuts.ShortcutList[0].HotKey, lBox.Text);
			Assert.Equal(Shortcuts.ShortcutList[0].HotKeyVk, lBox.VkHotKeyString);
		}
	}
}
