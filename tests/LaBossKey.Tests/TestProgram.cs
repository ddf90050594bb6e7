using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Win32;

// The tests share one display and the program's files: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LaBossKey.Tests
{
	/// <summary>
	/// Runs the program for the tests: in this process (its setup, language and default
	/// settings), or as its own process started from a fresh copy of the program's folder.
	/// </summary>
	public static class TestProgram
	{
		private static bool m_setUp = false;
		private static Process m_program;

		/// <summary>
		/// The program's folder beside the tests.
		/// </summary>
		public static string Folder
		{
			get { return Path.GetDirectoryName(typeof(TestProgram).Assembly.Location); }
		}

		/// <summary>
		/// AppSetup, the language and the default settings, as the start does them.
		/// </summary>
		public static void SetUp()
		{
			if (!m_setUp)
			{
				AppGlobal.AppSetup.Setup();
				AppGlobal.Run.AppFileRoot = Folder;
				if (!App.AppLanguage.LoadLanguage())
					throw new InvalidOperationException("language not loaded");
				m_setUp = true;
			}
			File.Delete(App.AppSettings.FilePath);
			App.AppSettings.SetToDefaults();
		}

		/// <summary>
		/// Copies the program's folder to a new temporary folder (no settings in it: a first run). The
		/// stand-in's libraries stay where they are: their names are links to one library.
		/// </summary>
		public static string CopyFolder()
		{
			string lTarget = Path.Combine(Path.GetTempPath(), "labosskey-" + Guid.NewGuid().ToString("N"));
			foreach (string lDir in Directory.GetDirectories(Folder, "*", SearchOption.AllDirectories))
				Directory.CreateDirectory(lDir.Replace(Folder, lTarget));
			Directory.CreateDirectory(lTarget);
			foreach (string lFile in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories))
				if (!lFile.EndsWith("settings.xml") && !lFile.EndsWith(".so"))
					File.Copy(lFile, lFile.Replace(Folder, lTarget));
			return lTarget;
		}

		/// <summary>
		/// Starts LaBossKey.exe from folder under Mono, as the README's start command does.
		/// </summary>
		public static Process Start(string folder)
		{
			ProcessStartInfo lInfo = new ProcessStartInfo("mono", "LaBossKey.exe");
			lInfo.WorkingDirectory = folder;
			lInfo.UseShellExecute = false;
			lInfo.RedirectStandardError = true;
			lInfo.RedirectStandardOutput = true;
			lInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
			lInfo.EnvironmentVariables["LD_LIBRARY_PATH"] = Folder;
			lock (StandInLog) StandInLog.Clear();
			Process lProcess = m_program = Process.Start(lInfo);
			lProcess.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (StandInLog) StandInLog.AppendLine(e.Data); };
			lProcess.OutputDataReceived += (s, e) => { if (e.Data != null) lock (StandInLog) StandInLog.AppendLine(e.Data); };
			lProcess.BeginErrorReadLine();
			lProcess.BeginOutputReadLine();
			return lProcess;
		}

		/// <summary>
		/// Writes the default settings into folder, so that a start there is not a first run.
		/// </summary>
		public static void SaveDefaultSettings(string folder)
		{
			SetUp();
			AppGlobal.Run.AppFileRoot = folder;
			App.AppSettings.Save();
			AppGlobal.Run.AppFileRoot = Folder;
		}

		/// <summary>
		/// Runs an xdotool command on the display (clicks are held, so the hook's polling sees them).
		/// </summary>
		public static void XDoTool(string arguments)
		{
			Process lProcess = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false });
			lProcess.WaitForExit();
		}

		/// <summary>
		/// The screen rectangle of a window.
		/// </summary>
		public static Win32Struct.RECT Rect(IntPtr hWnd)
		{
			Win32Struct.RECT lRect = new Win32Struct.RECT();
			Win32Windows.GetWindowRect(hWnd, ref lRect);
			return lRect;
		}

		/// <summary>
		/// Starts the program from folder and waits until its hook is installed, the end of its start.
		/// </summary>
		public static Process StartAndWait(string folder)
		{
			Process lProcess = Start(folder);
			if (!WaitFor(() => { lock (StandInLog) return StandInLog.ToString().Contains("hook installed"); }, 30))
				throw new TimeoutException("the program did not start: " + StandInLog);
			return lProcess;
		}

		/// <summary>
		/// What the program started last and its stand-in printed on stdout and stderr.
		/// </summary>
		public static readonly StringBuilder StandInLog = new StringBuilder();

		/// <summary>
		/// The first top-level window whose title is title and, when visible is set, that is shown.
		/// </summary>
		public static IntPtr FindWindow(string title, bool visible)
		{
			return FindWindow(title, visible, 0);
		}

		/// <summary>
		/// The same among the windows of the program started last.
		/// </summary>
		public static IntPtr FindProgramWindow(string title, bool visible)
		{
			return FindWindow(title, visible, (uint)m_program.Id);
		}

		private static IntPtr FindWindow(string title, bool visible, uint processId)
		{
			IntPtr lFound = IntPtr.Zero;
			Win32Windows.EnumWindows((hWnd, lParam) =>
			{
				StringBuilder lSb = new StringBuilder(256);
				Win32Windows.GetWindowText(hWnd, lSb, 256);
				uint lProcessId;
				Win32Windows.GetWindowThreadProcessId(hWnd, out lProcessId);
				if (lSb.ToString() == title && (!visible || Win32Windows.IsWindowVisible(hWnd))
					&& (processId == 0 || lProcessId == processId))
				{
					lFound = hWnd;
					return false;
				}
				return true;
			}, 0);
			return lFound;
		}

		/// <summary>
		/// Shows a settings page on a form of its own, so that its Load runs and its handlers work.
		/// </summary>
		public static Form ShowPage(UserControl page)
		{
			Form lForm = new Form();
			lForm.Controls.Add(page);
			lForm.Show();
			Application.DoEvents();
			return lForm;
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// Runs action and closes the message box that it shows; returns the box's text, or null.
		/// </summary>
		public static string MessageBoxText(System.Action action)
		{
			string lText = null;
			System.Windows.Forms.Timer lTimer = new System.Windows.Forms.Timer();
			lTimer.Interval = 100;
			lTimer.Tick += (s, e) =>
			{
				foreach (Form lForm in new ArrayList(Application.OpenForms))
					if (lForm.GetType().Name == "MessageBoxForm")
					{
						// Mono's message box keeps its text in this field.
						lText = (string)lForm.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic
							| System.Reflection.BindingFlags.Instance).GetValue(lForm);
						lTimer.Stop();
						lForm.Close();
					}
			};
			lTimer.Start();
			action();
			lTimer.Dispose();
			return lText;
		}

		/// <summary>
		/// Waits up to seconds for condition to hold.
		/// </summary>
		public static bool WaitFor(Func<bool> condition, int seconds)
		{
			DateTime lEnd = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < lEnd)
			{
				if (condition()) return true;
				Thread.Sleep(100);
			}
			return condition();
		}

		/// <summary>
		/// Presses key with the modifiers held until condition holds or seconds pass, and returns
		/// whether it held: the program reads the modifiers (GetKeyState) when it handles the key,
		/// which a busy program does after a plain xdotool chord has let them go.
		/// </summary>
		public static bool HotKey(string modifiers, string key, Func<bool> condition, int seconds)
		{
			XDoTool("keydown " + modifiers + " key " + key);
			try { return WaitFor(condition, seconds); }
			finally { XDoTool("keyup " + modifiers); }
		}
	}
}
