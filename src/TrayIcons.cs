using System;
using System.Drawing;

namespace App
{
	/// <summary>
	/// One notification-area icon of another program.
	/// </summary>
	public class TrayIcon
	{
		public string Caption;
		public string ClassName;
		public string AppExe;
		public Image SmallIcon;
		public bool IsHidden;
	}

	/// <summary>
	/// The shell's notification-area icons: reading, hiding and restoring them.
	/// </summary>
	public class TrayIcons
	{
		public static void SetUpDummyIcons()
		{
			throw new NotImplementedException("issue 7: TrayIcons.SetUpDummyIcons");
		}

		public static void SetUpSharedMemory()
		{
			throw new NotImplementedException("issue 7: TrayIcons.SetUpSharedMemory");
		}

		public static void FreeSharedMemory()
		{
			throw new NotImplementedException("issue 7: TrayIcons.FreeSharedMemory");
		}

		public static void BriefShowDummyIcon()
		{
			throw new NotImplementedException("issue 7: TrayIcons.BriefShowDummyIcon");
		}

		public static string GetIconIdentifier(string caption, string className, string appExe, string type)
		{
			throw new NotImplementedException("issue 7: TrayIcons.GetIconIdentifier");
		}

		public static void GetSysTrayIcons(ref TrayIcon[] trayIcons, ref int trayIconsEnd)
		{
			throw new NotImplementedException("issue 7: TrayIcons.GetSysTrayIcons");
		}

		public static void RefreshIconCaptions()
		{
			throw new NotImplementedException("issue 7: TrayIcons.RefreshIconCaptions");
		}

		/// <summary>
		/// Hides the icons that the tray icons page says (for HideRestore.Hide).
		/// </summary>
		public static void HideIcons()
		{
			throw new NotImplementedException("issue 7: TrayIcons.HideIcons");
		}

		/// <summary>
		/// Shows again the icons that HideIcons hid.
		/// </summary>
		public static void RestoreIcons()
		{
			throw new NotImplementedException("issue 7: TrayIcons.RestoreIcons");
		}
	}
}
