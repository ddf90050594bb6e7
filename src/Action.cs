using System;

using Win32;

namespace App
{
	/// <summary>
	/// One thing a shortcut does, named by its command: "settings", "hide", "logout", "display",
	/// "run" or "dataclean".
	/// </summary>
	public class Action
	{
		private const string m_traceArea = "Action";

		private const uint EWX_LOGOFF = 0x00000000;

		private string m_actionCmd;

		public string ActionCmd
		{
			get { return m_actionCmd; }
			set { m_actionCmd = value; }
		}

		/// <summary>
		/// Runs the command. The settings window is shown and hidden by the main form, through a
		/// posted message, since hot zone actions run on a timer thread.
		/// </summary>
		public void DoAction()
		{
			Tracing.TraceAdd(m_traceArea, "DoAction: " + m_actionCmd);

			switch (m_actionCmd)
			{
				case "settings":
					if (AppGlobal.Run.ProgMode == "show")
						Win32Windows.PostMessage(AppGlobal.Run.MainFormHwnd, CustomMessages.CWM_HIDESETTINGS, 0, 0);
					else
						Win32Windows.PostMessage(AppGlobal.Run.MainFormHwnd, CustomMessages.CWM_SHOWSETTINGS, 0, 0);
					break;
				case "hide":
					if (AppGlobal.Run.HideMode == "show")
						HideRestore.Hide();
					else
						HideRestore.Restore();
					break;
				case "logout":
					Win32Windows.ExitWindowsEx(EWX_LOGOFF, 0);
					break;
				case "display":
					Modules.ChangeDisplay.VideoMode.ToggleDisplay();
					break;
				case "run":
					RunProgram.RunApplication();
					break;
				case "dataclean":
					DataClean.Clean();
					break;
			}
		}
	}
}
