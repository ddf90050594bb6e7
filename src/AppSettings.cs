using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace App
{
	/// <summary>
	/// The user's settings, kept in settings.xml beside the exe. Every public static field of a
	/// plain type is one element; each list is a 1-based array whose rows 1 to ...End are saved.
	/// The shortcuts of Shortcuts.ShortcutList are saved with them.
	/// </summary>
	public class AppSettings
	{
		private const string m_traceArea = "AppSettings";
		private const string m_fileVersion = "1.0";

		// Settings window and its dialogs (dialog positions are relative to the settings window)
		public static int SettingsFormLeft;
		public static int SettingsFormTop;
		public static string SelectedSubform;
		public static int WinSelectLeft;
		public static int WinSelectTop;
		public static int IconsListLeft;
		public static int IconsListTop;
		public static int RegistryViewerLeft;
		public static int RegistryViewerTop;

		// Program
		public static bool ShowTrayIcon;
		public static bool ShowBriefly;
		public static bool TraceToFile;

		// Black and white lists (columns of ListedWindows)
		public static bool BlackListEnabled;
		public static bool WhiteListEnabled;
		public static bool HideAllActiveWins;
		public static bool CloseActiveWin;
		public static bool BringWinToTop;
		public static bool HideNewWindows;
		public static bool FilterWindows;
		public static string SortType;
		public static string[,] WinBlackList;
		public static int WinBlackListEnd;
		public static string[,] WinWhiteList;
		public static int WinWhiteListEnd;

		// Tray icons (columns of IconList)
		public static bool TrayIconsEnabled;
		public static bool HideAllIcons;
		public static bool HideUnlistedIcons;
		public static bool IconsShowHidden;
		public static string[,] TrayIconsList;
		public static int TrayIconsListEnd;

		// Desktop
		public static bool HideTaskbar;
		public static bool HideClock;
		public static bool HideDesktopIcons;
		public static bool HideWallpaper;
		public static bool SetSoundVolume;
		public static int VolumeLevel;
		public static string WinRestoreOrder;
		public static string ProgramPath;
		public static string ScreenSize;
		public static int VideoFreq;
		public static int VideoDepth;
		public static bool IncludeDesktopLayout;
		public static bool UserAutoArrange;
		public static string[,] UserDesktopIcons;
		public static int UserDesktopIconsEnd;

		// Data clean (columns of CustomItems)
		public static bool CleanRecentDocs;
		public static bool CleanRunHistory;
		public static bool CleanClipboard;
		public static bool CleanTemporaryFiles;
		public static bool CleanRecycleBin;
		public static bool CleanPageFile;
		public static bool CleanOtherData;
		public static bool FirefoxCookies;
		public static bool FirefoxHistory;
		public static bool FirefoxDownload;
		public static bool FirefoxCache;
		public static bool FirefoxAutoComplete;
		public static bool FirefoxSessions;
		public static bool IeCookies;
		public static bool IeHistory;
		public static bool IeTemporaryFiles;
		public static bool IeTypedUrls;
		public static bool IeLastDownload;
		public static bool IeAutoComplete;
		public static string[,] CustomCleanItems;
		public static int CustomCleanItemsEnd;

		public static string FilePath
		{
			get { return Path.Combine(AppGlobal.Run.AppFileRoot, "settings.xml"); }
		}

		/// <summary>
		/// Sets every setting and the shortcuts to their first-run values.
		/// </summary>
		public static void SetToDefaults()
		{
			SettingsFormLeft = 100;
			SettingsFormTop = 100;
			SelectedSubform = "program";
			WinSelectLeft = 20;
			WinSelectTop = 20;
			IconsListLeft = 20;
			IconsListTop = 20;
			RegistryViewerLeft = 20;
			RegistryViewerTop = 20;

			ShowTrayIcon = true;
			ShowBriefly = false;
			TraceToFile = false;

			BlackListEnabled = true;
			WhiteListEnabled = false;
			HideAllActiveWins = false;
			CloseActiveWin = false;
			BringWinToTop = false;
			HideNewWindows = false;
			FilterWindows = false;
			SortType = "asc";
			WinBlackList = new string[256, 3];
			WinBlackListEnd = 0;
			WinWhiteList = new string[256, 3];
			WinWhiteListEnd = 0;

			TrayIconsEnabled = false;
			HideAllIcons = false;
			HideUnlistedIcons = false;
			IconsShowHidden = false;
			TrayIconsList = new string[101, 6];
			TrayIconsListEnd = 0;

			HideTaskbar = false;
			HideClock = false;
			HideDesktopIcons = false;
			HideWallpaper = false;
			SetSoundVolume = false;
			VolumeLevel = 0;
			WinRestoreOrder = "Black List,White List,Other Windows";
			ProgramPath = "";
			ScreenSize = "";
			VideoFreq = 0;
			VideoDepth = 0;
			IncludeDesktopLayout = false;
			UserAutoArrange = false;
			UserDesktopIcons = new string[256, 3];
			UserDesktopIconsEnd = 0;

			foreach (FieldInfo lField in typeof(AppSettings).GetFields(BindingFlags.Public | BindingFlags.Static))
				if (lField.Name.StartsWith("Clean") || lField.Name.StartsWith("Firefox") || lField.Name.StartsWith("Ie"))
					if (lField.FieldType == typeof(bool)) lField.SetValue(null, false);
			CustomCleanItems = new string[256, 6];
			CustomCleanItemsEnd = 0;

			Shortcuts.SetToDefaults();
		}

		/// <summary>
		/// Loads settings.xml. A missing or unreadable file is a first run: the defaults are
		/// taken and FreshInstall is set.
		/// </summary>
		public static bool Load()
		{
			SetToDefaults();
			try
			{
				XmlDocument lDoc = new XmlDocument();
				lDoc.Load(FilePath);
				XmlElement lRoot = lDoc.DocumentElement;
				if (lRoot.GetAttribute("fileVersion") != m_fileVersion)
					throw new XmlException("unsupported settings version");

				foreach (FieldInfo lField in typeof(AppSettings).GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					XmlElement lElement = lRoot[lField.Name];
					if (lElement == null)
						continue;
					if (lField.FieldType == typeof(string[,]))
						lField.SetValue(null, ReadList(lElement, (string[,])lField.GetValue(null)));
					else
						lField.SetValue(null, Convert.ChangeType(XML.ConvertTagsToSpecialChars(lElement.InnerText), lField.FieldType));
				}

				XmlElement lShortcuts = lRoot["Shortcuts"];
				if (lShortcuts != null)
					for (int i = 0; i < lShortcuts.ChildNodes.Count && i < Shortcuts.ShortcutList.Length; i++)
						ReadShortcut((XmlElement)lShortcuts.ChildNodes[i], Shortcuts.ShortcutList[i]);
			}
			catch (Exception e)
			{
				Tracing.TraceAdd(m_traceArea, "Load: " + e.Message + ", taking the defaults");
				SetToDefaults();
				AppGlobal.Run.FreshInstall = true;
			}
			return true;
		}

		/// <summary>
		/// Writes every setting and the shortcuts to settings.xml.
		/// </summary>
		public static void Save()
		{
			XmlDocument lDoc = new XmlDocument();
			XmlElement lRoot = lDoc.CreateElement("settings");
			lRoot.SetAttribute("fileVersion", m_fileVersion);
			lDoc.AppendChild(lRoot);

			foreach (FieldInfo lField in typeof(AppSettings).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				XmlElement lElement = lDoc.CreateElement(lField.Name);
				if (lField.FieldType == typeof(string[,]))
					WriteList(lElement, (string[,])lField.GetValue(null),
						(int)typeof(AppSettings).GetField(lField.Name + "End").GetValue(null));
				else
					lElement.InnerText = XML.ConvertSpecialCharsToTags(Convert.ToString(lField.GetValue(null)));
				lRoot.AppendChild(lElement);
			}

			XmlElement lShortcuts = lDoc.CreateElement("Shortcuts");
			foreach (Shortcut lShortcut in Shortcuts.ShortcutList)
				lShortcuts.AppendChild(WriteShortcut(lDoc, lShortcut));
			lRoot.AppendChild(lShortcuts);

			lDoc.Save(FilePath);
			Tracing.TraceAdd(m_traceArea, "saved " + FilePath);
		}

		/// <summary>
		/// Rows 1 to end, one Row element each with a C element per column.
		/// </summary>
		private static void WriteList(XmlElement element, string[,] list, int end)
		{
			for (int i = 1; i < end + 1; i++)
			{
				XmlElement lRow = element.OwnerDocument.CreateElement("Row");
				for (int j = 0; j < list.GetLength(1); j++)
				{
					XmlElement lCell = element.OwnerDocument.CreateElement("C");
					lCell.InnerText = XML.ConvertSpecialCharsToTags(list[i, j]);
					lRow.AppendChild(lCell);
				}
				element.AppendChild(lRow);
			}
		}

		/// <summary>
		/// Fills rows 1 up of the default-sized list; the ...End field is read as its own element.
		/// </summary>
		private static string[,] ReadList(XmlElement element, string[,] list)
		{
			for (int i = 0; i < element.ChildNodes.Count; i++)
				for (int j = 0; j < element.ChildNodes[i].ChildNodes.Count && j < list.GetLength(1); j++)
					list[i + 1, j] = XML.ConvertTagsToSpecialChars(element.ChildNodes[i].ChildNodes[j].InnerText);
			return list;
		}

		private static readonly string[] m_shortcutProperties = {
			"Caption", "Active", "Type", "HotKey", "HotKeyVk", "HotClickType", "HotClickKeyDown", "HotClickDelay",
			"HotZonePos", "HotZoneDelay", "HotZoneSize" };

		private static XmlElement WriteShortcut(XmlDocument doc, Shortcut shortcut)
		{
			XmlElement lElement = doc.CreateElement("Shortcut");
			foreach (string lName in m_shortcutProperties)
			{
				XmlElement lProperty = doc.CreateElement(lName);
				lProperty.InnerText = XML.ConvertSpecialCharsToTags(Convert.ToString(typeof(Shortcut).GetProperty(lName).GetValue(shortcut, null)));
				lElement.AppendChild(lProperty);
			}
			foreach (Action lAction in shortcut.Actions)
			{
				XmlElement lCmd = doc.CreateElement("Action");
				lCmd.InnerText = XML.ConvertSpecialCharsToTags(lAction.ActionCmd);
				lElement.AppendChild(lCmd);
			}
			return lElement;
		}

		private static void ReadShortcut(XmlElement element, Shortcut shortcut)
		{
			foreach (string lName in m_shortcutProperties)
			{
				PropertyInfo lProperty = typeof(Shortcut).GetProperty(lName);
				if (element[lName] != null)
					lProperty.SetValue(shortcut, Convert.ChangeType(XML.ConvertTagsToSpecialChars(element[lName].InnerText), lProperty.PropertyType), null);
			}
			XmlNodeList lCmds = element.GetElementsByTagName("Action");
			Action[] lActions = new Action[lCmds.Count];
			for (int i = 0; i < lCmds.Count; i++)
			{
				lActions[i] = new Action();
				lActions[i].ActionCmd = XML.ConvertTagsToSpecialChars(lCmds[i].InnerText);
			}
			shortcut.Actions = lActions;
		}
	}
}
