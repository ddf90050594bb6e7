/*
 * Starts real xmessage and xclock windows, adds their titles or classes as rows of the black or
 * white list in AppSettings, then calls HideRestore.Hide and Restore and checks each window's
 * visibility. Each test instance runs TestProgram.SetUp, the tray icon setup (once per process)
 * and the hide timer setup in its constructor. Dispose restores a state left hidden and kills
 * every process the test started. The last two tests run a copy of the program with its own
 * settings.xml, drive it by hot key and posted window messages, and read its printed log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using App;
using Win32;
using Xunit;

namespace LaBossKey.Tests
{
	/// <summary>
	/// The "hide" action: HideRestore.Hide and Restore in this process, as the action and the main
	/// form call them, on xmessage and xclock windows of the test's own; and the program's exit
	/// and session end while hidden.
	/// </summary>
	public class HideRestoreTests : IDisposable
	{
		/// <summary>
		/// Static because xunit builds a new instance for each test: AppTrayIcon.SetUp runs only
		/// for the first test in the process.
		/// </summary>
		private static bool m_trayIconSetUp = false;
		private readonly List<Process> m_processes = new List<Process>();
		/// <summary>
		/// Eight hex characters of a new GUID, put into every window title, so that windows from
		/// other tests or runs never match this test's list rows; for example "hr-black-" + m_id.
		/// </summary>
		private readonly string m_id = Guid.NewGuid().ToString("N").Substring(0, 8);

		public HideRestoreTests()
		{
			TestProgram.SetUp();
			if (!m_trayIconSetUp) AppTrayIcon.SetUp();
			m_trayIconSetUp = true;
			HideRestore.SetUpTimer();
		}

		public void Dispose()
		{
			// Only while HideMode is still "hide", so that a test which failed between Hide and
			// Restore leaves no window or desktop part hidden; this runs before the kills, while
			// the windows still exist.
			if (AppGlobal.Run.HideMode == "hide") HideRestore.Restore();
			foreach (Process lProcess in m_processes)
			{
				if (!lProcess.HasExited) lProcess.Kill();
				lProcess.Dispose();
			}
		}

		/// <summary>
		/// Starts xmessage or xclock with the title name (made unique) and returns the title.
		/// </summary>
		private string Start(string program, string name)
		{
			string lTitle = "hr-" + name + "-" + m_id;
			// xmessage gets the title twice, as its -title option and as its message text; xclock
			// gets only the option. For example, Start("xmessage", "black") runs "xmessage -title
			// hr-black-<id> hr-black-<id>".
			ProcessStartInfo lInfo = new ProcessStartInfo(program, "-title " + lTitle + (program == "xmessage" ? " " + lTitle : ""));
			lInfo.UseShellExecute = false;
			m_processes.Add(Process.Start(lInfo));
			return lTitle;
		}

		private IntPtr Open(string program, string name)
		{
			string lTitle = Start(program, name);
			IntPtr lHwnd = IntPtr.Zero;
			// Polls until the new window can be found by its title; the lambda stores the handle
			// it finds, and the title is the failure message.
			Assert.True(TestProgram.WaitFor(() => (lHwnd = TestProgram.FindWindow(lTitle, true)) != IntPtr.Zero, 10), lTitle);
			return lHwnd;
		}

		private static void AddRow(string[,] list, ref int end, string title, string className)
		{
			// Rows start at 1: end is raised first, so the first row goes to index 1 and end is
			// left at the last row written. The exe path column is left empty, so a row holds only
			// a title and a class.
			end++;
			list[end, ListedWindows.Title] = title;
			list[end, ListedWindows.ClassName] = className;
			list[end, ListedWindows.ExePath] = "";
		}

		private static bool Visible(IntPtr hWnd)
		{
			return Win32Windows.IsWindowVisible(hWnd);
		}

		/// <summary>
		/// What the started program and its stand-in have printed so far.
		/// </summary>
		private static string Log()
		{
			// Read under the same lock that the test's other readers of StandInLog take.
			lock (TestProgram.StandInLog) return TestProgram.StandInLog.ToString();
		}

		/// <summary>
		/// A shown X window is mapped by the stand-in's window manager a moment later.
		/// </summary>
		private static bool Shown(IntPtr hWnd)
		{
			// The first check after Restore polls for up to 5 instead of reading once, because the
			// window is mapped a moment later; checks after Hide read Visible once.
			return TestProgram.WaitFor(() => Visible(hWnd), 5);
		}

		[Fact]
		public void BlackList_HidesItsWindows_AndRestoreShowsThem()
		{
			IntPtr lBlack = Open("xmessage", "black");
			IntPtr lOther = Open("xclock", "other");
			// One row that matches the xmessage window by its title and class; the clock is not
			// listed, so it must stay visible.
			AddRow(AppSettings.WinBlackList, ref AppSettings.WinBlackListEnd, "hr-black-" + m_id, "Xmessage");

			HideRestore.Hide();
			Assert.Equal("hide", AppGlobal.Run.HideMode);
			Assert.False(Visible(lBlack));
			Assert.True(Visible(lOther));

			HideRestore.Restore();
			Assert.Equal("show", AppGlobal.Run.HideMode);
			Assert.True(Shown(lBlack));
		}

		[Fact]
		public void WhiteList_HidesEveryOtherWindow_AndRestoreShowsThem()
		{
			IntPtr lOther = Open("xmessage", "other");
			IntPtr lWhite = Open("xclock", "white");
			// With the black list off and the white list on, the one row (any title, class XClock)
			// keeps the clock and hides every other window.
			AppSettings.BlackListEnabled = false;
			AppSettings.WhiteListEnabled = true;
			AddRow(AppSettings.WinWhiteList, ref AppSettings.WinWhiteListEnd, "", "XClock");

			HideRestore.Hide();
			Assert.False(Visible(lOther));
			Assert.True(Visible(lWhite));

			HideRestore.Restore();
			Assert.True(Shown(lOther));
		}

		[Fact]
		public void HideNewWindows_HidesAWindowOpenedWhileHidden()
		{
			// A black list row with an empty title matches every xmessage window, including the
			// one started only after Hide.
			AppSettings.HideNewWindows = true;
			AddRow(AppSettings.WinBlackList, ref AppSettings.WinBlackListEnd, "", "Xmessage");
			HideRestore.Hide();

			string lTitle = Start("xmessage", "new");
			IntPtr lNew = IntPtr.Zero;
			// the timer ticks in this thread's message loop
			Assert.True(TestProgram.WaitFor(() =>
			{
				// The condition needs the window to exist and be invisible, so a window found
				// before a timer tick has hidden it keeps the loop polling.
				Application.DoEvents();
				lNew = TestProgram.FindWindow(lTitle, false);
				return lNew != IntPtr.Zero && !Visible(lNew);
			}, 10));

			HideRestore.Restore();
			Assert.True(Shown(lNew));
		}

		[Fact]
		public void DesktopParts_AreHiddenAndRestored()
		{
			AppSettings.HideTaskbar = true;
			AppSettings.HideDesktopIcons = true;
			AppSettings.SetSoundVolume = true;
			AppSettings.VolumeLevel = 5;
			IntPtr lTaskbar = Win32Windows.FindWindow("Shell_TrayWnd", null);
			// Progman, then SHELLDLL_DefView, then SysListView32: the list view that holds the
			// desktop icons.
			IntPtr lIcons = Win32Windows.FindWindowEx(Win32Windows.FindWindowEx(Win32Windows.FindWindow("Progman", null), IntPtr.Zero, "SHELLDLL_DefView", null), IntPtr.Zero, "SysListView32", null);
			// The level before Hide; Restore must put back this exact value.
			int lVolume = Audio.GetVolume();

			HideRestore.Hide();
			Assert.False(Visible(lTaskbar));
			Assert.False(Visible(lIcons));
			// With VolumeLevel 5, the level read after Hide must be 16383.
			Assert.Equal(16383, Audio.GetVolume());

			HideRestore.Restore();
			Assert.True(Visible(lTaskbar));
			Assert.True(Visible(lIcons));
			Assert.Equal(lVolume, Audio.GetVolume());
		}

		[Fact]
		public void Clock_IsHiddenAndRestored()
		{
			AppSettings.HideClock = true;
			TrayIcons.SetUpDummyIcons();
			// Shell_TrayWnd, then TrayNotifyWnd, then TrayClockWClass: the clock inside the
			// taskbar's notification area.
			IntPtr lClock = Win32Windows.FindWindowEx(Win32Windows.FindWindowEx(Win32Windows.FindWindow("Shell_TrayWnd", null), IntPtr.Zero, "TrayNotifyWnd", null), IntPtr.Zero, "TrayClockWClass", null);

			HideRestore.Hide();
			Assert.False(Visible(lClock));

			HideRestore.Restore();
			Assert.True(Visible(lClock));
		}

		[Fact]
		public void ListRow_MatchesClass_AndTitleUnlessEmpty()
		{
			IntPtr lAnyTitle = Open("xclock", "any");
			IntPtr lTitled = Open("xmessage", "titled");
			IntPtr lOtherTitle = Open("xmessage", "othertitle");
			// Three rows: an empty title with class XClock matches the clock; title and class
			// Xmessage match the "titled" window; the "othertitle" row names XClock, so the
			// xmessage window of that title must stay visible, because the class must match too.
			AddRow(AppSettings.WinBlackList, ref AppSettings.WinBlackListEnd, "", "XClock");
			AddRow(AppSettings.WinBlackList, ref AppSettings.WinBlackListEnd, "hr-titled-" + m_id, "Xmessage");
			AddRow(AppSettings.WinBlackList, ref AppSettings.WinBlackListEnd, "hr-othertitle-" + m_id, "XClock");

			HideRestore.Hide();
			Assert.False(Visible(lAnyTitle));
			Assert.False(Visible(lTitled));
			Assert.True(Visible(lOtherTitle));
		}

		[Fact]
		public void HideAllActiveWins_HidesUnlistedWindows_ButNotWhiteListedOnesWhileTheWhiteListIsOn()
		{
			IntPtr lOther = Open("xmessage", "other");
			IntPtr lWhite = Open("xclock", "white");
			// HideAllActiveWins hides unlisted windows. While the white list is off, its XClock
			// row counts for nothing and the clock is hidden. After the white list is turned on,
			// the same row keeps the clock shown.
			AppSettings.HideAllActiveWins = true;
			AddRow(AppSettings.WinWhiteList, ref AppSettings.WinWhiteListEnd, "", "XClock");

			HideRestore.Hide();
			Assert.False(Visible(lOther));
			Assert.False(Visible(lWhite));
			HideRestore.Restore();
			Assert.True(Shown(lOther) && Shown(lWhite));

			AppSettings.WhiteListEnabled = true;
			HideRestore.Hide();
			Assert.False(Visible(lOther));
			Assert.True(Visible(lWhite));
		}

		[Fact]
		public void Restore_ShowsTheGroupsInTheOrderOfWinRestoreOrder()
		{
			Open("xmessage", "black");
			Open("xclock", "white");
			Open("xmessage", "other");
			AppSettings.HideAllActiveWins = true;
			// The restore order names the three groups, separated by commas; here the unlisted
			// windows come first and the white list last.
			AppSettings.WinRestoreOrder = "Other Windows,Black List,White List";
			AddRow(AppSettings.WinBlackList, ref AppSettings.WinBlackListEnd, "hr-black-" + m_id, "Xmessage");
			AddRow(AppSettings.WinWhiteList, ref AppSettings.WinWhiteListEnd, "", "XClock");
			// Keeps the trace in memory, where DumpArrayToString can read it back.
			Tracing.ToMemory = true;

			HideRestore.Hide();
			HideRestore.Restore();
			string lTrace = Tracing.DumpArrayToString();
			// Cut at the last "Restore()" so that only the lines written by Restore are searched;
			// Hide's lines name the same titles.
			lTrace = lTrace.Substring(lTrace.LastIndexOf("Restore()"));
			int lOther = lTrace.IndexOf("hr-other-" + m_id);
			int lBlack = lTrace.IndexOf("hr-black-" + m_id);
			int lWhite = lTrace.IndexOf("hr-white-" + m_id);
			// lOther > 0 also fails when the title is missing, because IndexOf then gives -1.
			Assert.True(lOther > 0 && lOther < lBlack && lBlack < lWhite, lTrace);
		}

		[Fact]
		public void Exit_WhileHidden_RestoresEverything()
		{
			IntPtr lBlack = Open("xmessage", "black");
			string lFolder = TestProgram.CopyFolder();
			// Each row holds three C columns in AddRow's order: title, class and an empty exe
			// path.
			File.WriteAllText(Path.Combine(lFolder, "settings.xml"), "<settings fileVersion=\"1.0\">"
				+ "<HideTaskbar>True</HideTaskbar><HideDesktopIcons>True</HideDesktopIcons><HideWallpaper>True</HideWallpaper>"
				+ "<SetSoundVolume>True</SetSoundVolume><VolumeLevel>5</VolumeLevel><WinBlackListEnd>1</WinBlackListEnd>"
				+ "<WinBlackList><Row><C>hr-black-" + m_id + "</C><C>Xmessage</C><C></C></Row></WinBlackList></settings>");
			// the wallpaper that the hide reads from the registry and the restore puts back
			using (Microsoft.Win32.RegistryKey lKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop"))
			{
				lKey.SetValue("Wallpaper", "/tmp/hr-wallpaper.bmp");
				// Written to the store before the program is started, so the hide reads this path.
				lKey.Flush();
			}
			try
			{
				Process lProgram = TestProgram.Start(lFolder);
				m_processes.Add(lProgram);
				// The hot key is sent only after the program has printed that its hook is
				// installed.
				Assert.True(TestProgram.WaitFor(() => Log().Contains("hook installed"), 30), Log());

				// the volume is the last part that the hide changes
				Assert.True(TestProgram.HotKey("alt", "Down", () => Log().Contains(" -> 16383"), 10), Log());
				Assert.False(Visible(lBlack));
				Assert.Contains("ShowWindow Shell_TrayWnd hide", Log());
				Assert.Contains("wallpaper set to \"\"", Log());

				// Exit is tested by closing the main form while everything is hidden; each line
				// checked below must come from the restore that runs before the process ends.
				Win32Windows.PostMessage(TestProgram.FindProgramWindow("LaBossKeyMainForm", false), 0x0010, 0, 0);  // WM_CLOSE
				Assert.True(lProgram.WaitForExit(20000), Log());
				Assert.True(Shown(lBlack));
				Assert.Contains("ShowWindow Shell_TrayWnd show", Log());
				Assert.Contains("ShowWindow SysListView32 show", Log());
				// The volume must be set back from the hidden level of 16383.
				Assert.Contains("volume 16383 -> ", Log());
				Assert.Contains("wallpaper set to \"/tmp/hr-wallpaper.bmp\"", Log());
			}
			finally
			{
				// Runs even on failure: DeleteValue with false does not throw when the value is
				// missing, and the copied folder is removed.
				using (Microsoft.Win32.RegistryKey lKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop"))
					lKey.DeleteValue("Wallpaper", false);
				Directory.Delete(lFolder, true);
			}
		}

		[Fact]
		public void SessionEnd_WhileHidden_RestoresAndEndsTheProgram()
		{
			IntPtr lBlack = Open("xmessage", "black");
			string lFolder = TestProgram.CopyFolder();
			File.WriteAllText(Path.Combine(lFolder, "settings.xml"), "<settings fileVersion=\"1.0\"><WinBlackListEnd>1</WinBlackListEnd>"
				+ "<WinBlackList><Row><C>hr-black-" + m_id + "</C><C>Xmessage</C><C></C></Row></WinBlackList></settings>");
			try
			{
				Process lProgram = TestProgram.StartAndWait(lFolder);
				m_processes.Add(lProgram);
				// Alt+Down triggers the hide; it waits until the listed window is gone.
				Assert.True(TestProgram.HotKey("alt", "Down", () => !Visible(lBlack), 10), Log());

				Win32Windows.PostMessage(TestProgram.FindProgramWindow("LaBossKeyMainForm", false), 0x0011, 0, 0);  // WM_QUERYENDSESSION
				Assert.True(lProgram.WaitForExit(20000), Log());
				// The timed wait can return before the asynchronous output handlers finish; the
				// untimed one waits for them, so that the log checked below is complete.
				lProgram.WaitForExit();  // the rest of its output
				Assert.True(Shown(lBlack));
				Assert.Equal(0, lProgram.ExitCode);
				// The session end must restore the windows and exit with code 0, with no exception
				// printed on the way.
				Assert.DoesNotContain("Exception", Log());
			}
			finally
			{
				Directory.Delete(lFolder, true);
			}
		}
	}
}
