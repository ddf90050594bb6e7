using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using App;
using App.Modules.ChangeDisplay;
using Win32;
using Xunit;

namespace LaBossKey.Tests
{
	/// <summary>
	/// The display change and the desktop layout: the desktop page's lists of the display's modes,
	/// the "display" action, and the page's snapshot of the icon layout. The stand-in reads its data
	/// file once in a process, so a test that needs its modes or icons runs again in a test process
	/// of its own, from a copy of the folder, whose WINHOST_DATA names that data.
	/// </summary>
	public class DisplayTests
	{
		private const string m_modes =
			"[display]\n1024 | 768 | 24 | 60\n800 | 600 | 16 | 75\n1280 | 1024 | 32 | 60\n" +
			"800 | 600 | 24 | 60\n800 | 600 | 16 | 60\n800 | 600 | 24 | 75\n800 | 600 | 16 | 60\n";
		private const string m_icons = "[desktop]\nMy Computer | 16 | 16\nRecycle Bin | 16 | 96\n";

		/// <summary>
		/// True in the test's own process; else runs the test there and checks that it passed.
		/// </summary>
		private static bool InOwnProcess(string hostData, [CallerMemberName] string test = null)
		{
			if (Environment.GetEnvironmentVariable("LABOSSKEY_DISPLAYTEST") == test) return true;
			// A copy of the folder, but for the stand-in: copies of its links would be libraries of
			// their own, with a state each.
			string lFolder = TestProgram.CopyFolder();
			File.WriteAllText(Path.Combine(lFolder, "display-host.txt"), hostData);
			ProcessStartInfo lInfo = new ProcessStartInfo("mono", "xunit.console.exe LaBossKey.Tests.dll -noappdomain -method LaBossKey.Tests.DisplayTests." + test);
			lInfo.WorkingDirectory = lFolder;
			lInfo.UseShellExecute = false;
			lInfo.RedirectStandardOutput = true;
			lInfo.RedirectStandardError = true;
			lInfo.EnvironmentVariables["LABOSSKEY_DISPLAYTEST"] = test;
			lInfo.EnvironmentVariables["WINHOST_DATA"] = Path.Combine(lFolder, "display-host.txt");
			lInfo.EnvironmentVariables["LD_LIBRARY_PATH"] = TestProgram.Folder;
			using (Process lProcess = Process.Start(lInfo))
			{
				StringBuilder lLog = new StringBuilder();
				lProcess.ErrorDataReceived += (s, e) => { lock (lLog) lLog.AppendLine(e.Data); };
				lProcess.BeginErrorReadLine();
				string lOutput = lProcess.StandardOutput.ReadToEnd();
				lProcess.WaitForExit();
				Directory.Delete(lFolder, true);
				Assert.True(lProcess.ExitCode == 0, lOutput + lLog);
			}
			return false;
		}

		/// <summary>
		/// The desktop icons as "name x y" joined by ", ", as DesktopIcons reads them.
		/// </summary>
		private static string Icons()
		{
			DesktopIcons.GetIconPositions();
			return string.Join(", ", Enumerable.Range(1, DesktopIcons.CurrentIconsEnd).Select(i =>
				DesktopIcons.CurrentIcons[i, 0] + " " + DesktopIcons.CurrentIcons[i, 1] + " " + DesktopIcons.CurrentIcons[i, 2]));
		}

		/// <summary>
		/// A saved layout, used by the switch, that puts the recycle bin at 500, 400.
		/// </summary>
		private static void SaveRecycleBinLayout()
		{
			AppSettings.IncludeDesktopLayout = true;
			AppSettings.UserDesktopIcons[1, 0] = "Recycle Bin";
			AppSettings.UserDesktopIcons[1, 1] = "500";
			AppSettings.UserDesktopIcons[1, 2] = "400";
			AppSettings.UserDesktopIconsEnd = 1;
		}

		private static string CurrentMode()
		{
			Win32Struct.DEVMODE lMode = new Win32Struct.DEVMODE();
			Win32System.EnumDisplaySettings(null, Win32System.ENUM_CURRENT_SETTINGS, ref lMode);
			return lMode.dmPelsWidth + " x " + lMode.dmPelsHeight + ", " + lMode.dmBitsPerPel + ", " + lMode.dmDisplayFrequency;
		}

		[Fact]
		public void DesktopPage_ListsSizesAndTheSavedSizesFrequenciesAndDepths_SortedWithoutRepeats()
		{
			if (!InOwnProcess(m_modes)) return;
			TestProgram.SetUp();
			AppSettings.ScreenSize = "800 x 600";
			AppSettings.VideoFreq = 60;
			using (Form lForm = TestProgram.ShowPage(new DesktopForm()))
			{
				Assert.Equal(new object[] { "1024 x 768", "1280 x 1024", "800 x 600" }, TestProgram.Find<ComboBox>(lForm, "cboScreenSize").Items.Cast<object>());
				Assert.Equal(new object[] { 60, 75 }, TestProgram.Find<ComboBox>(lForm, "cboVideoFreq").Items.Cast<object>());
				Assert.Equal(new object[] { 16, 24 }, TestProgram.Find<ComboBox>(lForm, "cboVideoDepth").Items.Cast<object>());
				Assert.Equal("800 x 600", TestProgram.Find<ComboBox>(lForm, "cboScreenSize").Text);
			}
		}

		[Fact]
		public void DisplayAction_SwitchesToTheSavedModeAndBack()
		{
			if (!InOwnProcess(m_modes + m_icons)) return;
			TestProgram.SetUp();
			DesktopIcons.SetUpSharedMemory();
			AppSettings.ScreenSize = "800 x 600";
			AppSettings.VideoFreq = 75;
			AppSettings.VideoDepth = 16;
			VideoMode.ToggleDisplay();
			Assert.Equal("on", AppGlobal.Run.DisplayMode);
			Assert.Equal("800 x 600, 16, 75", CurrentMode());
			VideoMode.ToggleDisplay();
			Assert.Equal("off", AppGlobal.Run.DisplayMode);
			Assert.Equal("1024 x 768, 24, 60", CurrentMode());
			Assert.Equal("My Computer 16 16, Recycle Bin 16 96", Icons());
		}

		[Fact]
		public void Snapshot_TakenWhileOn_IsSavedAndUsedByTheNextSwitchAndUndoneByTheOneAfter()
		{
			if (!InOwnProcess(m_modes + m_icons)) return;
			TestProgram.SetUp();
			DesktopIcons.SetUpSharedMemory();
			AppSettings.IncludeDesktopLayout = true;
			VideoMode.ToggleDisplay();
			// The user moves the recycle bin while the display is changed, and takes the snapshot.
			IntPtr lView = Win32Windows.FindWindowEx(Win32Windows.FindWindowEx(Win32Windows.FindWindow("Progman", null), IntPtr.Zero, "SHELLDLL_DefView", null), IntPtr.Zero, "SysListView32", null);
			Win32Windows.SendMessage(lView, Win32Const.LVM_SETITEMPOSITION, (IntPtr)1, (IntPtr)((200 << 16) | 300));
			using (Form lForm = TestProgram.ShowPage(new DesktopForm()))
				Assert.Equal(AppLanguage.Translate("changeDisplay", "desktopLayoutSaved"), TestProgram.MessageBoxText(() => TestProgram.Find<Button>(lForm, "btnSaveDesktop").PerformClick()));
			VideoMode.ToggleDisplay();
			Assert.Equal("My Computer 16 16, Recycle Bin 16 96", Icons());
			AppSettings.SetToDefaults();
			AppSettings.Load();
			VideoMode.ToggleDisplay();
			Assert.Equal("My Computer 16 16, Recycle Bin 300 200", Icons());
			VideoMode.ToggleDisplay();
			Assert.Equal("My Computer 16 16, Recycle Bin 16 96", Icons());
		}

		[Fact]
		public void SavedLayout_WithoutAutoArrange_TurnsTheUsersAutoArrangeOffAndBackOn()
		{
			if (!InOwnProcess(m_modes + m_icons + "autoarrange=1\n")) return;
			TestProgram.SetUp();
			DesktopIcons.SetUpSharedMemory();
			SaveRecycleBinLayout();
			VideoMode.ToggleDisplay();
			Assert.False(DesktopIcons.IsAutoArrange());
			Assert.Equal("My Computer 16 16, Recycle Bin 500 400", Icons());
			VideoMode.ToggleDisplay();
			Assert.True(DesktopIcons.IsAutoArrange());
			Assert.Equal("My Computer 16 16, Recycle Bin 16 96", Icons());
		}

		[Fact]
		public void RefusedMode_LeavesTheLayoutAndDisplayModeAsTheyWere()
		{
			if (!InOwnProcess(m_modes + m_icons)) return;
			TestProgram.SetUp();
			DesktopIcons.SetUpSharedMemory();
			// The frequency saved for another size: the host has no 1280 x 1024 at 75 Hz.
			AppSettings.ScreenSize = "1280 x 1024";
			AppSettings.VideoFreq = 75;
			SaveRecycleBinLayout();
			VideoMode.ToggleDisplay();
			Assert.Equal("off", AppGlobal.Run.DisplayMode);
			Assert.Equal("1024 x 768, 24, 60", CurrentMode());
			Assert.Equal("My Computer 16 16, Recycle Bin 16 96", Icons());
		}

		[Fact]
		public void Snapshot_WhileOff_ShowsItsMessageAndSavesNothing()
		{
			if (!InOwnProcess(m_icons)) return;
			TestProgram.SetUp();
			DesktopIcons.SetUpSharedMemory();
			AppSettings.IncludeDesktopLayout = true;
			using (Form lForm = TestProgram.ShowPage(new DesktopForm()))
				Assert.Equal(AppLanguage.Translate("changeDisplay", "captureOnlyWorks"), TestProgram.MessageBoxText(() => TestProgram.Find<Button>(lForm, "btnSaveDesktop").PerformClick()));
			Assert.Equal(0, AppSettings.UserDesktopIconsEnd);
			Assert.False(File.Exists(AppSettings.FilePath));
		}
	}
}
