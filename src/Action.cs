using System;

namespace App
{
	/// <summary>
	/// One thing a shortcut does, named by its command: "settings", "hide", "logout", "display",
	/// "run" or "dataclean".
	/// </summary>
	public class Action
	{
		private string m_actionCmd;

		public string ActionCmd
		{
			get { return m_actionCmd; }
			set { m_actionCmd = value; }
		}

		public void DoAction()
		{
			throw new NotImplementedException("issue 6: Action.DoAction");
		}
	}
}
