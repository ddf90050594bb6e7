/*
 * Starts the application as a single instance. Main can wrap startup in a handler that shows any
 * unhandled exception in an error dialog. MainSub claims a named mutex; if another process already
 * holds it, it searches the top-level windows for that instance's main form, asks it to show its
 * settings, and exits. Otherwise it loads language, settings and tracing in order, checks
 * registration, and runs the main form until it closes.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using Win32;

namespace App
{
	public class AppMain
	{
		[STAThread]
		static void Main()
		{
			if (AppGlobal.Run.GlobalErrorHandlerOn)
			{
				Debug.WriteLine("GLOBAL ERROR HANDLER ON");

				try
				{
					// Any exception escaping startup or the message loop is shown in ErrorForm,
					// after which Main returns and the process ends.
					MainSub();
				}
				catch (Exception exc)
				{
					Debug.WriteLine("Exception caught in global error handler");

					// get exception
					string lStrExc = exc.ToString();

					// if real release then show error form for user to copy error to clipboard and then exit
					if (AppGlobal.Run.GlobalErrorHandlerOn)
					{
						ErrorForm lErrorForm = new ErrorForm();
						lErrorForm.ErrorText = lStrExc;
						lErrorForm.ShowDialog();
						lErrorForm.Dispose();
					}
					// else rethrow exception for Visual Studio handler to trap error
					else
					{
						Debug.WriteLine(lStrExc);
						throw exc;
					}
				}
			}
			else
			{
				Debug.WriteLine("GLOBAL ERROR HANDLER DISABLED");
				MainSub();
			}
		}

		private static void MainSub()
		{
			bool lCreateNew;
			// lCreateNew is false when another process already owns the "LaBossKey" mutex.
			m_mutex = new Mutex(true, "LaBossKey", out lCreateNew);

			if (lCreateNew == false)
			{
				Win32Windows.EnumCallBackDelegate CallBack = new Win32Windows.EnumCallBackDelegate(WindowsCallBack);
				// EnumWindows calls WindowsCallBack for each top-level window until it returns
				// false; if none matches, the handle stays zero and nothing is posted.
				Win32Windows.EnumWindows(CallBack, 0);

				if (m_appMainHwnd != System.IntPtr.Zero)
					Win32Windows.PostMessage(m_appMainHwnd, CustomMessages.CWM_SHOWSETTINGS, 0, 0);
				return;
			}

			GC.KeepAlive(m_mutex);

			AppGlobal.AppSetup.Setup();

			// A false result from any of these steps ends startup before the main form is created.
			if (!AppLanguage.LoadLanguage())
				return;

			if (!AppSettings.Load())
				return;

            Tracing.ToMemory = true;
            Tracing.ToDebugWindow = true;
            
			if (AppSettings.TraceToFile)
				Tracing.ToLogFile = true;
			else
				Tracing.ToLogFile = false;

			Tracing.TraceBegin();

			const string m_traceArea = "AppMain";

			Tracing.TraceAdd(m_traceArea, "check registration");

			if (!Registration.CheckRegistration())
				return;

			Tracing.TraceAdd(m_traceArea, "start main form");

			AppMainForm lForm = new AppMainForm();
			// Blocks until the main form closes.
			Application.Run(lForm);
			lForm.Close();
			lForm.Dispose();

			Tracing.TraceAdd(m_traceArea, "main form disposed");
			Tracing.TraceEnd();
		}

		private static bool WindowsCallBack(IntPtr hWnd, int lParam)
		{
			System.Text.StringBuilder lSb = new System.Text.StringBuilder(256);
			// Titles and class names longer than the 256-character buffer are truncated.
			Win32Windows.GetWindowText(hWnd, lSb, 256);
			string lStr = lSb.ToString();
			lStr = lStr.Trim();

			lSb = new System.Text.StringBuilder(256);
			Win32Windows.GetClassName(hWnd, lSb, 256);
			string lStrClass = lSb.ToString();
			lStrClass = lStrClass.Trim();

			if (lStr == "LaBossKeyMainForm")
			{
				string lStrExpected = "WindowsForms10.Window.8.app";
				if (lStrClass.IndexOf(lStrExpected) > -1)
				{
					Tracing.TraceAdd("AppMain", "second instance found");
					m_appMainHwnd = hWnd;
					// Returning false stops the enumeration at the first matching window.
					return false;
				}
			}
			return true;
		}

		private static Mutex m_mutex = null;
		private static IntPtr m_appMainHwnd = System.IntPtr.Zero;
	}
}
