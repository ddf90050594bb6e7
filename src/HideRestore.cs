using System;

namespace App
{
	/// <summary>
	/// The "hide" action: hides what the settings say and restores exactly that.
	/// </summary>
	public class HideRestore
	{
		public static void SetUpTimer()
		{
			throw new NotImplementedException("issue 5: HideRestore.SetUpTimer");
		}

		public static void SetUpGetFocus()
		{
			throw new NotImplementedException("issue 5: HideRestore.SetUpGetFocus");
		}

		public static void Restore()
		{
			throw new NotImplementedException("issue 5: HideRestore.Restore");
		}

		/// <summary>
		/// Hides what the settings say; Restore puts it back.
		/// </summary>
		public static void Hide()
		{
			throw new NotImplementedException("issue 5: HideRestore.Hide");
		}
	}
}
