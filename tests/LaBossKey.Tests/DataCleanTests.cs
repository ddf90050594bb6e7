/*
 * Runs DataClean.Clean and the data clean forms in this process against a fresh temporary folder
 * and a test registry key under HKEY_CURRENT_USER. The constructor points the program at the build
 * folder, loads the language, resets settings and redirects XDG_CONFIG_HOME to the temporary
 * folder; Dispose undoes each of these. Each test adds rows to AppSettings or clicks a form's OK
 * button, then checks the files, the registry and cleanlog.txt. Tests read the log through Log,
 * which rereads the file on every access.
 */
using System;
using System.IO;
using System.Windows.Forms;
using App;
using Microsoft.Win32;
using Xunit;

namespace LaBossKey.Tests
{
	/// <summary>
	/// The data clean in this process, on folders, registry values and a Firefox cookie store made
	/// under a temporary folder (ApplicationData is $XDG_CONFIG_HOME under Mono).
	/// </summary>
	public class DataCleanTests : IDisposable
	{
		/// <summary>
		/// The "N" format gives 32 hex digits without dashes, so each test's folder name is unique.
		/// </summary>
		private readonly string m_dir = Path.Combine(Path.GetTempPath(), "dataclean-" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// The earlier value is kept so Dispose can restore it; if the variable was unset this is
		/// null, and setting null removes the variable again.
		/// </summary>
		private readonly string m_configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		private const string m_key = @"Software\LaBossKeyTests";

		public DataCleanTests()
		{
			// TestProgram.SetUp runs AppSetup.Setup, which needs an entry assembly that xunit's
			// app domain does not have, and TestProgram.Folder is xunit's shadow copy, without the
			// program's files: the folder is taken from where the tests were built.
			AppGlobal.Run.AppFileRoot = Path.GetDirectoryName(new Uri(typeof(DataCleanTests).Assembly.CodeBase).LocalPath);
			// AppFileRoot is set before LoadLanguage, which reads the language from under it.
			AppGlobal.Run.ImagesFolder = AppGlobal.Run.AppFileRoot + "/Images";
			LoadLanguage();
			AppSettings.SetToDefaults();
			Directory.CreateDirectory(m_dir);
			// From here on, cleans that look under ApplicationData land in the temporary folder.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_dir);
		}

		/// <summary>
		/// Apart, so that AppLanguage's path fields take AppFileRoot when Mono compiles this.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void LoadLanguage()
		{
			Assert.True(AppLanguage.LoadLanguage());
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_configHome);
			Directory.Delete(m_dir, true);
			// Passing false lets tests that never made the key finish without an exception.
			Registry.CurrentUser.DeleteSubKeyTree(m_key, false);
		}

		/// <summary>
		/// A custom row in the columns that DataCleanForm.SaveCustomList writes.
		/// </summary>
		private static void AddItem(string type, string path, bool recursive, bool deleteTop, bool ticked)
		{
			// The pre-increment keeps row 0 unused: the first call writes row 1 and leaves End at
			// 1.
			int i = ++AppSettings.CustomCleanItemsEnd;
			// Booleans are stored as "True" or "False", the form that bool.ToString gives.
			string[] lRow = { "item " + i, type, path, recursive.ToString(), deleteTop.ToString(), ticked.ToString() };
			for (int j = 0; j < lRow.Length; j++)
				AppSettings.CustomCleanItems[i, j] = lRow[j];
		}

		/// <summary>
		/// A folder holding a.txt and sub/b.txt.
		/// </summary>
		private string MakeFolder(string name)
		{
			string lFolder = Path.Combine(m_dir, name);
			Directory.CreateDirectory(Path.Combine(lFolder, "sub"));
			File.WriteAllText(Path.Combine(lFolder, "a.txt"), "a");
			File.WriteAllText(Path.Combine(lFolder, "sub", "b.txt"), "b");
			return lFolder;
		}

		private string MakeCookieStore()
		{
			// This mirrors a Firefox profile under ApplicationData, which now resolves to m_dir.
			string lProfile = Path.Combine(m_dir, "Mozilla", "Firefox", "Profiles", "test.default");
			Directory.CreateDirectory(lProfile);
			string lStore = Path.Combine(lProfile, "cookies.txt");
			// The lines are tab-separated: domain, subdomain flag, path, secure, expiry, name and
			// value. The three cookies are example.com's sid and track and other.org's sid.
			File.WriteAllLines(lStore, new[] {
				"# HTTP Cookie File",
				".example.com\tTRUE\t/\tFALSE\t2000000000\tsid\tkeep",
				".example.com\tTRUE\t/\tFALSE\t2000000000\ttrack\tgo",
				"other.org\tFALSE\t/a/\tFALSE\t2000000000\tsid\tgo" });
			// The saved entry is the domain without its leading dot, plus the path. It matches
			// only the first cookie: track differs by name, and other.org's sid differs by url.
			AppSettings.SavedCookiesList[1, SavedCookies.Url] = "example.com/";
			AppSettings.SavedCookiesList[1, SavedCookies.Name] = "sid";
			AppSettings.SavedCookiesListEnd = 1;
			return lStore;
		}

		private static string Log
		{
			get { return File.ReadAllText(Path.Combine(AppGlobal.Run.AppFileRoot, "cleanlog.txt")); }
		}

		[Fact]
		public void CleanDeletesTickedItemsOnlyAndLogsThem()
		{
			string lTicked = MakeFolder("ticked");
			string lUnticked = MakeFolder("unticked");
			RegistryKey lKey = Registry.CurrentUser.CreateSubKey(m_key);
			lKey.SetValue("gone", "x");
			lKey.SetValue("stays", "y");
			lKey.Close();
			AddItem("folder", lTicked, true, true, true);
			AddItem("folder", lUnticked, true, true, false);
			// A value item is given as hive, key and value name joined by backslashes.
			AddItem("value", @"HKEY_CURRENT_USER\" + m_key + @"\gone", false, false, true);

			DataClean.Clean();

			Assert.False(Directory.Exists(lTicked));
			Assert.True(File.Exists(Path.Combine(lUnticked, "sub", "b.txt")));
			lKey = Registry.CurrentUser.OpenSubKey(m_key);
			Assert.Equal(new[] { "stays" }, lKey.GetValueNames());
			lKey.Close();
			Assert.Contains("Deleted folder: " + lTicked, Log);
			Assert.Contains(@"Deleted registry value: HKEY_CURRENT_USER\" + m_key + @"\gone", Log);
			// The unticked folder must not even appear in the log, not just survive.
			Assert.DoesNotContain(lUnticked, Log);
		}

		/// <summary>
		/// a.txt goes in every case; sub/b.txt goes only when recursive; the top folder goes only
		/// when both recursive and deleteTop are true.
		/// </summary>
		[Theory]
		[InlineData(false, false, true, true)]
		[InlineData(false, true, true, true)]
		[InlineData(true, false, false, true)]
		[InlineData(true, true, false, false)]
		public void FolderItemFollowsRecursiveAndDeleteTop(bool recursive, bool deleteTop, bool subStays, bool topStays)
		{
			string lFolder = MakeFolder("folder");
			AddItem("folder", lFolder, recursive, deleteTop, true);

			DataClean.Clean();

			Assert.False(File.Exists(Path.Combine(lFolder, "a.txt")));
			Assert.Equal(subStays, File.Exists(Path.Combine(lFolder, "sub", "b.txt")));
			Assert.Equal(topStays, Directory.Exists(lFolder));
		}

		[Fact]
		public void FirefoxCookiesCleanKeepsSavedCookies()
		{
			string lStore = MakeCookieStore();
			AppSettings.FirefoxCookies = true;

			DataClean.Clean();

			// Only the header and the saved sid cookie remain, and the log names cookies as url
			// and name, such as "other.org/a/ sid".
			Assert.Equal(new[] { "# HTTP Cookie File", ".example.com\tTRUE\t/\tFALSE\t2000000000\tsid\tkeep" }, File.ReadAllLines(lStore));
			Assert.Contains("Kept cookie: example.com/ sid", Log);
			Assert.Contains("Deleted cookie: other.org/a/ sid", Log);
		}

		[Fact]
		public void CleanItemFormSubmitsOnOkOnlyAndFlagsOnlyForFolders()
		{
			CleanItemForm lForm = new CleanItemForm();
			lForm.ItemName = "run";
			lForm.ItemType = "value";
			lForm.ItemPath = @"HKEY_CURRENT_USER\Software\X\v";
			lForm.Recursive = true;
			lForm.FormState = "default";
			lForm.FormMode = "edit";
			lForm.Show();
			// With type "value" the recursive box is disabled, and FormState stays "default" until
			// OK is clicked.
			Assert.False(TestProgram.Find<CheckBox>(lForm, "chkRecursive").Enabled);
			Assert.Equal("default", lForm.FormState);

			TestProgram.Find<Button>(lForm, "btnOk").PerformClick();

			Assert.Equal("submit", lForm.FormState);
			Assert.Equal("value", lForm.ItemType);
			// Submitting a non-folder item clears Recursive even though it was set to true.
			Assert.False(lForm.Recursive);
		}

		/// <summary>
		/// The registry viewer opened at a value that is not the key's first: that value is
		/// selected, and the tree stays on its key.
		/// </summary>
		[Fact]
		public void RegistryViewerOpensAtTheValueOfThePath()
		{
			TestProgram.SetUp();
			RegistryKey lKey = Registry.CurrentUser.CreateSubKey(m_key);
			foreach (string lName in new[] { "alpha", "bravo", "charlie", "delta" })
				lKey.SetValue(lName, "x");
			lKey.Close();
			// Mono's registry gives the key names in lower case.
			string lKeyPath = @"HKEY_CURRENT_USER\" + m_key.ToLower();
			string lShown = null;
			using (RegistryViewerForm lForm = new RegistryViewerForm())
			{
				lForm.FormMode = "value";
				lForm.RegistryPath = lKeyPath + @"\delta";
				ListView lValues = TestProgram.Find<ListView>(lForm, "lvwValues");
				bool lActivated = false;
				int lTicks = 0;
				// The activation selects the value; what it leaves is read on the next tick.
				lForm.Activated += (s, e) => lActivated = true;
				// The timer polls every 200 ms. It reads once activation has happened, or after 50
				// ticks (about 10 s), then closes the form so ShowDialog returns.
				Timer lTimer = new Timer();
				lTimer.Interval = 200;
				lTimer.Tick += (s, e) =>
				{
					if (!lActivated && ++lTicks < 50) return;
					lTimer.Stop();
					lShown = TestProgram.Find<TreeView>(lForm, "tvwKeys").SelectedNode.FullPath + "|"
						+ (lValues.SelectedItems.Count > 0 ? lValues.SelectedItems[0].Text : "");
					lForm.Close();
				};
				lTimer.Start();
				lForm.ShowDialog();
				lTimer.Dispose();
			}
			// FullPath joins the tree's nodes with a backslash, giving the same form as lKeyPath.
			Assert.Equal(lKeyPath + "|delta", lShown);
		}

		[Fact]
		public void SavedCookiesFormListsStoreAndKeepsTickedCookies()
		{
			MakeCookieStore();
			SavedCookiesForm lForm = new SavedCookiesForm();
			lForm.Show();
			ListView lList = TestProgram.Find<ListView>(lForm, "lvwCookies");
			// The form lists every cookie in the store; the first is ticked because it is saved.
			Assert.Equal(3, lList.Items.Count);
			Assert.True(lList.Items[0].Checked);
			lList.Items[2].Checked = true;

			TestProgram.Find<Button>(lForm, "btnOk").PerformClick();

			// OK appends the newly ticked other.org cookie as saved row 2.
			Assert.Equal(2, AppSettings.SavedCookiesListEnd);
			Assert.Equal("other.org/a/", AppSettings.SavedCookiesList[2, SavedCookies.Url]);
		}

		[Fact]
		public void CleanOptionsAppendLogKeepsEarlierCleans()
		{
			CleanOptionsForm lForm = new CleanOptionsForm();
			lForm.Show();
			TestProgram.Find<CheckBox>(lForm, "chkAppendLog").Checked = true;
			TestProgram.Find<Button>(lForm, "btnOk").PerformClick();
			// The log is deleted only after the option is saved, so the two cleans below are the
			// only ones it can hold.
			File.Delete(Path.Combine(AppGlobal.Run.AppFileRoot, "cleanlog.txt"));

			DataClean.Clean();
			DataClean.Clean();

			Assert.Equal("submit", lForm.FormState);
			// Two occurrences of the marker split the text into three pieces, and 3 - 1 = 2.
			Assert.Equal(2, Log.Split(new[] { "Data clean done" }, StringSplitOptions.None).Length - 1);
		}

		[Fact]
		public void ViewLogOpensTheLogThroughXdgOpen()
		{
			// The desktop's viewer for text/plain, made here, writes down the file that it is given.
			string lOpened = Path.Combine(m_dir, "opened");
			File.WriteAllText(Path.Combine(m_dir, "viewer.sh"), "echo \"$1\" > " + lOpened);
			Directory.CreateDirectory(Path.Combine(m_dir, "applications"));
			File.WriteAllText(Path.Combine(m_dir, "applications", "viewer.desktop"),
				"[Desktop Entry]\nType=Application\nName=Viewer\nExec=sh " + Path.Combine(m_dir, "viewer.sh") + " %f\n");
			// mimeapps.list is found because XDG_CONFIG_HOME already points at m_dir; the .desktop
			// file is found through XDG_DATA_HOME, which is set below.
			File.WriteAllText(Path.Combine(m_dir, "mimeapps.list"), "[Default Applications]\ntext/plain=viewer.desktop\n");
			string lLog = Path.Combine(AppGlobal.Run.AppFileRoot, "cleanlog.txt");
			File.WriteAllText(lLog, "Data clean done\n");
			string lDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_dir);
			try
			{
				using (Form lForm = TestProgram.ShowPage(new DataCleanForm()))
					TestProgram.Find<Button>(lForm, "btnViewLog").PerformClick();
				// echo adds a newline, so the file holds the log path followed by "\n".
				Assert.True(TestProgram.WaitFor(() => File.Exists(lOpened) && File.ReadAllText(lOpened) == lLog + "\n", 10));
			}
			finally
			{
				// The finally restores XDG_DATA_HOME even when the wait fails.
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", lDataHome);
			}
		}
	}
}
