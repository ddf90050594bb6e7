/*
 * Starts the program as its own process from a fresh copy of its folder, then drives it through a
 * posted message and xdotool clicks and keys on the shared display. Each test gets its own folder
 * from the field initializer. Dispose ends the processes the test started and deletes that folder
 * last. StartAndFindMainForm must come before any program window lookup, because it sets the
 * process those lookups search.
 */
using System;
using System.Diagnostics;
using System.IO;
using Win32;
using Xunit;

namespace LaBossKey.Tests
{
	/// <summary>
	/// The program's start, its settings window shown through the posted message, and its exit.
	/// </summary>
	public class StartTests : IDisposable
	{
		private readonly string m_folder = TestProgram.CopyFolder();
		private Process m_program;
		private Process m_tray;
		private Process m_restarted;

		/// <summary>
		/// The processes are waited for before the folder they were started from is deleted.
		/// </summary>
		public void Dispose()
		{
			if (m_tray != null) m_tray.Kill();
			if (m_restarted != null && !m_restarted.HasExited) m_restarted.Kill();
			m_restarted?.WaitForExit();
			if (m_program != null && !m_program.HasExited) m_program.Kill();
			m_program?.WaitForExit();
			Directory.Delete(m_folder, true);
		}

		private IntPtr StartAndFindMainForm()
		{
			m_program = TestProgram.StartAndWait(m_folder);
			// The lookup ignores visibility, so the main form is found even while hidden; the
			// result is IntPtr.Zero if it is not there yet.
			return TestProgram.FindProgramWindow("LaBossKeyMainForm", false);
		}

		/// <summary>
		/// A system tray on the display for the tray icon.
		/// </summary>
		private void StartTray()
		{
			// A tray is started only when no visible "panel" exists; otherwise m_tray stays null
			// and Dispose leaves the existing panel alone.
			if (TestProgram.FindWindow("panel", true) == IntPtr.Zero)
				m_tray = Process.Start(new ProcessStartInfo("trayer", "--edge top --align right --widthtype request --height 24") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
			Assert.True(TestProgram.WaitFor(() => TestProgram.FindWindow("panel", true) != IntPtr.Zero, 10));
		}

		[Fact]
		public void FirstRunShowsTheSettingsWindow()
		{
			StartAndFindMainForm();
			Assert.True(TestProgram.WaitFor(() => TestProgram.FindProgramWindow("La Boss Key", true) != IntPtr.Zero, 10));
		}

		[Fact]
		public void ShowSettingsMessageShowsTheSettingsWindow()
		{
			TestProgram.SaveDefaultSettings(m_folder);
			IntPtr lMainForm = StartAndFindMainForm();
			// With settings saved, the window must stay closed for two seconds on its own, so the
			// window seen afterwards comes from the posted message.
			Assert.False(TestProgram.WaitFor(() => TestProgram.FindProgramWindow("La Boss Key", true) != IntPtr.Zero, 2));

			Win32Windows.PostMessage(lMainForm, 7025, 0, 0);

			Assert.True(TestProgram.WaitFor(() => TestProgram.FindProgramWindow("La Boss Key", true) != IntPtr.Zero, 10));
		}

		[Fact]
		public void TrayMenuExitEndsTheProgram()
		{
			StartTray();
			TestProgram.SaveDefaultSettings(m_folder);
			StartAndFindMainForm();

			// The tray icon is the panel's only one: a right click on it opens the menu, whose last item is Exit.
			Win32Struct.RECT lPanel = TestProgram.Rect(TestProgram.FindWindow("panel", true));
			IntPtr lMenu = IntPtr.Zero;
			// Each outer poll clicks again and gives the menu two seconds to appear, so a lost
			// click is retried for up to 20 seconds. For a panel from x 1000 to 1024, the click
			// lands at x 1012.
			Assert.True(TestProgram.WaitFor(() =>
			{
				TestProgram.XDoTool("mousemove " + (lPanel.Left + lPanel.Right) / 2 + " " + (lPanel.Top + lPanel.Bottom) / 2 + " mousedown 3 sleep 0.05 mouseup 3");
				return TestProgram.WaitFor(() => (lMenu = TestProgram.FindWindow("Menu PopUp", true)) != IntPtr.Zero, 2);
			}, 20));
			Win32Struct.RECT lRect = TestProgram.Rect(lMenu);
			TestProgram.XDoTool("mousemove " + (lRect.Left + lRect.Right) / 2 + " " + (lRect.Bottom - 10) + " mousedown 1 sleep 0.05 mouseup 1");

			Assert.True(m_program.WaitForExit(20000));
			// The process exiting is not enough: its output must also report the hook removed.
			Assert.Contains("hook removed", TestProgram.StandInLog.ToString());
		}

		[Fact]
		public void ShowBrieflyTimerLeavesTheProgramAnswering()
		{
			StartTray();
			File.WriteAllText(Path.Combine(m_folder, "settings.xml"), "<settings fileVersion=\"1.0\"><ShowBriefly>True</ShowBriefly></settings>");
			StartAndFindMainForm();

			// The restore shows the tray icon, and its timer hides it a second later.
			TestProgram.XDoTool("key alt+Down sleep 1 key alt+Down sleep 3");

			// The three seconds after the second alt+Down let the one-second timer fire; the
			// settings window opening on alt+Up then shows the program still answers.
			Assert.True(TestProgram.HotKey("alt", "Up", () => TestProgram.FindProgramWindow("La Boss Key", true) != IntPtr.Zero, 10));
		}

		[Fact]
		public void TraceOptionRestartsTheProgramWritingTheTraceLog()
		{
			StartAndFindMainForm();
			IntPtr lSettings = IntPtr.Zero;
			Assert.True(TestProgram.WaitFor(() => (lSettings = TestProgram.FindProgramWindow("La Boss Key", true)) != IntPtr.Zero, 10));

			// A first run shows the program page, whose "Write a trace log file" box is at (24, 360).
			Win32Struct.RECT lRect = TestProgram.Rect(lSettings);
			TestProgram.XDoTool("mousemove " + (lRect.Left + 40) + " " + (lRect.Top + 370) + " mousedown 1 sleep 0.05 mouseup 1");

			// The restarted process is not m_program, so its main form is found among all windows.
			// Its id is kept in m_restarted for Dispose to end.
			Assert.True(TestProgram.WaitFor(() => m_program.HasExited, 20));
			IntPtr lMainForm = IntPtr.Zero;
			Assert.True(TestProgram.WaitFor(() => (lMainForm = TestProgram.FindWindow("LaBossKeyMainForm", false)) != IntPtr.Zero, 30));
			uint lId;
			Win32Windows.GetWindowThreadProcessId(lMainForm, out lId);
			m_restarted = Process.GetProcessById((int)lId);
			Assert.True(TestProgram.WaitFor(() => File.Exists(Path.Combine(m_folder, "tracelog.txt")), 10));
		}
	}
}
