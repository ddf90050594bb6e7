using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using App;
using Xunit;

namespace LaBossKey.Tests
{
	/// <summary>
	/// The settings window's Register, Info and Help buttons, and the error report.
	/// </summary>
	public class RegisterAboutErrorTests
	{
		/// <summary>
		/// Runs action; a RegisterForm it opens gets userName and code and OK, and each message box
		/// it opens is closed. Returns the text of the last message box, or null when none opened.
		/// </summary>
		private static string Answer(System.Action action, string userName, string code)
		{
			string lMessage = null;
			bool lFilled = false;
			Timer lTimer = new Timer();
			lTimer.Interval = 200;
			lTimer.Tick += (s, e) =>
			{
				foreach (Form lForm in Application.OpenForms)
				{
					if (lForm is RegisterForm && lForm.Visible && !lFilled)
					{
						lFilled = true;
						lForm.Controls["txtUserName"].Text = userName;
						lForm.Controls["txtCode"].Text = code;
						((Button)lForm.Controls["btnOk"]).PerformClick();
						break;
					}
					if (lForm.GetType().Name == "MessageBoxForm")
					{
						// Mono's message box keeps its text in this field.
						lMessage = (string)lForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lForm);
						lForm.Close();
						break;
					}
				}
			};
			lTimer.Start();
			action();
			lTimer.Stop();
			lTimer.Dispose();
			return lMessage;
		}

		private static Settings ShowSettings()
		{
			TestProgram.SetUp();
			File.Delete(Registration.FilePath);
			Registration.LoadRegistration();
			Registration.CheckRegistration();
			Settings lForm = new Settings();
			lForm.Show();
			return lForm;
		}

		[Fact]
		public void RegisterWithMadeUpCodeShowsInvalidCodeAndButtonStays()
		{
			Settings lForm = ShowSettings();
			string lMessage = Answer(() => ((Button)lForm.Controls["btnRegister"]).PerformClick(), "Test User", "bWFkZS11cCBjb2Rl");
			Assert.Equal(AppLanguage.Translate("registration", "invalidCode"), lMessage);
			Assert.True(lForm.Controls["btnRegister"].Visible);
			Assert.False(File.Exists(Registration.FilePath));
			lForm.Dispose();
		}

		[Fact]
		public void RegisterWithEmptyCodeShowsItsMessageAndStaysOpen()
		{
			TestProgram.SetUp();
			RegisterForm lForm = new RegisterForm();
			lForm.Show();
			lForm.Controls["txtUserName"].Text = "Test User";
			string lMessage = Answer(() => ((Button)lForm.Controls["btnOk"]).PerformClick(), null, null);
			Assert.Equal(AppLanguage.Translate("registration", "enterCode"), lMessage);
			Assert.Equal("", lForm.RegisterState);
			Assert.True(lForm.Visible);
			lForm.Dispose();
		}

		[Fact]
		public void StoredRegistrationWithoutCodeShowsInvalidCode()
		{
			TestProgram.SetUp();
			File.WriteAllText(Registration.FilePath, "Test User\n");
			Registration.LoadRegistration();
			bool lValid = true;
			string lMessage;
			try
			{
				lMessage = TestProgram.MessageBoxText(() => lValid = Registration.CheckRegistration());
			}
			finally
			{
				// A file left beside the exe would end every later start.
				File.Delete(Registration.FilePath);
			}
			Assert.False(lValid);
			Assert.Equal(AppLanguage.Translate("registration", "invalidCode"), lMessage);
		}

		[Fact]
		public void AboutShowsVersionAndAddresses()
		{
			TestProgram.SetUp();
			AboutForm lForm = new AboutForm();
			string lTexts = "";
			foreach (Control lControl in lForm.Controls)
				lTexts += lControl.Text + "\n";
			Assert.Contains(AppGlobal.About.VersionMajor + "." + AppGlobal.About.VersionMinor + "."
				+ AppGlobal.About.VersionBuild + "." + AppGlobal.About.VersionRevision, lTexts);
			Assert.Contains("Unregistered", lTexts);
			Assert.Contains(AppGlobal.About.HomepageUrl, lTexts);
			Assert.Contains(AppGlobal.About.SupportEmail, lTexts);
			lForm.Dispose();
		}

		[Fact]
		public void HelpWithoutBrowserShowsItsMessage()
		{
			Settings lForm = ShowSettings();
			string lMessage = Answer(() => ((Button)lForm.Controls["btnHelp"]).PerformClick(), null, null);
			Assert.Equal(AppLanguage.Translate("onlineHelp", "couldNotOpen"), lMessage);
			lForm.Dispose();
		}

		[Fact]
		public void ExceptionInRunShowsErrorFormWithTrace()
		{
			// A tray icon image missing beside the exe makes the main form's setup throw.
			string lFolder = TestProgram.CopyFolder();
			File.Delete(Path.Combine(lFolder, "Images", "trayidle_16_256.ico"));
			// The error form writes its report with Debug.WriteLine; Mono sends that to stderr.
			Environment.SetEnvironmentVariable("MONO_TRACE_LISTENER", "Console.Error");
			Process lProcess = TestProgram.Start(lFolder);
			Environment.SetEnvironmentVariable("MONO_TRACE_LISTENER", null);
			try
			{
				Assert.True(TestProgram.WaitFor(() => TestProgram.FindWindow("Error", true) != IntPtr.Zero, 30));
				Assert.True(TestProgram.WaitFor(() => { lock (TestProgram.StandInLog) return TestProgram.StandInLog.ToString().Contains("TRACE LOG:"); }, 10));
				string lLog;
				lock (TestProgram.StandInLog) lLog = TestProgram.StandInLog.ToString();
				string lTrace = lLog.Substring(lLog.LastIndexOf("TRACE LOG:"));
				Assert.Contains("AppMain: check registration", lTrace);
				Assert.Contains("AppMainForm: AppSetUp()", lTrace);
			}
			finally
			{
				if (!lProcess.HasExited) lProcess.Kill();
			}
		}
	}
}
