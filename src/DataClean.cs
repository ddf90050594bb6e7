using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Win32;

namespace App
{
	/// <summary>
	/// The "dataclean" action: cleans the ticked preset and custom items and writes cleanlog.txt.
	/// Cookies listed in AppSettings.SavedCookiesList (by url and name) are kept.
	/// </summary>
	public class DataClean
	{
		private const string m_traceArea = "DataClean";
		private static StreamWriter m_log = null;

		public static void Clean()
		{
			Tracing.TraceAdd(m_traceArea, "Clean");
			m_log = new StreamWriter(AppGlobal.Run.AppFileRoot + @"\cleanlog.txt", AppSettings.CleanAppendLog);
			try
			{
				Log("Data clean " + DateTime.Now.ToString());

				// Windows
				if (AppSettings.CleanRecentDocs) Step("Recent documents", delegate
				{
					CleanSpecialFolder(Environment.SpecialFolder.Recent);
					DeleteRegistryKey(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\RecentDocs");
				});
				if (AppSettings.CleanRunHistory) Step("Start menu run history", delegate
				{
					DeleteRegistryKey(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\RunMRU");
				});
				if (AppSettings.CleanClipboard) Step("Clipboard", delegate
				{
					Clipboard.Clear();
					Log("Cleared the clipboard");
				});
				if (AppSettings.CleanTemporaryFiles) Step("Temporary files", delegate
				{
					CleanFolder(Path.GetTempPath(), true, false);
				});
				if (AppSettings.CleanRecycleBin) Step("Recycle bin", delegate
				{
					int lResult = Win32System.SHEmptyRecycleBin(IntPtr.Zero, null, Win32System.SHERB_NOCONFIRMATION | Win32System.SHERB_NOPROGRESSUI | Win32System.SHERB_NOSOUND);
					Log(lResult == 0 ? "Emptied the recycle bin" : "Recycle bin not emptied (0x" + lResult.ToString("X8") + ")");
				});
				if (AppSettings.CleanPageFile) Step("Page file", delegate
				{
					// Windows clears the page file at shutdown while this value is 1.
					RegistryKey lKey = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Memory Management");
					lKey.SetValue("ClearPageFileAtShutdown", 1);
					lKey.Close();
					Log(@"Set HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager\Memory Management\ClearPageFileAtShutdown to 1");
				});
				if (AppSettings.CleanOtherData) Step("Other data", delegate
				{
					// The open and save dialog histories and the search history of Explorer.
					DeleteRegistryKey(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\ComDlg32\OpenSaveMRU");
					DeleteRegistryKey(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\ComDlg32\LastVisitedMRU");
					DeleteRegistryKey(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Doc Find Spec MRU");
				});

				// Firefox, in every profile
				if (AppSettings.FirefoxCookies) Step("Firefox cookies", delegate
				{
					foreach (string lProfile in FirefoxProfiles())
						CleanCookieFile(Path.Combine(lProfile, "cookies.txt"), false);
				});
				if (AppSettings.FirefoxHistory) Step("Firefox internet history", delegate
				{
					foreach (string lProfile in FirefoxProfiles())
						DeleteFile(Path.Combine(lProfile, "history.dat"));
				});
				if (AppSettings.FirefoxDownload) Step("Firefox download history", delegate
				{
					foreach (string lProfile in FirefoxProfiles())
						DeleteFile(Path.Combine(lProfile, "downloads.rdf"));
				});
				if (AppSettings.FirefoxCache) Step("Firefox internet cache", delegate
				{
					// The cache is in the profile's local folder, or in the profile itself.
					foreach (string lProfile in FirefoxProfiles())
					{
						string lCache = Path.Combine(Path.Combine(GetFirefoxProfilesFolder(Environment.SpecialFolder.LocalApplicationData), Path.GetFileName(lProfile)), "Cache");
						if (!Directory.Exists(lCache))
							lCache = Path.Combine(lProfile, "Cache");
						CleanFolder(lCache, true, false);
					}
				});
				if (AppSettings.FirefoxAutoComplete) Step("Firefox saved form information", delegate
				{
					foreach (string lProfile in FirefoxProfiles())
						DeleteFile(Path.Combine(lProfile, "formhistory.dat"));
				});
				if (AppSettings.FirefoxSessions) Step("Firefox sessions", delegate
				{
					foreach (string lProfile in FirefoxProfiles())
						DeleteFile(Path.Combine(lProfile, "sessionstore.js"));
				});

				// Internet Explorer
				if (AppSettings.IeCookies) Step("Internet Explorer cookies", delegate
				{
					string[] lFiles = GetIeCookieFiles();
					if (lFiles.Length == 0)
						Log("No Internet Explorer cookie file found");
					foreach (string lFile in lFiles)
						CleanCookieFile(lFile, true);
				});
				if (AppSettings.IeHistory) Step("Internet Explorer history", delegate
				{
					CleanSpecialFolder(Environment.SpecialFolder.History);
				});
				if (AppSettings.IeTemporaryFiles) Step("Temporary Internet files", delegate
				{
					CleanSpecialFolder(Environment.SpecialFolder.InternetCache);
				});
				if (AppSettings.IeTypedUrls) Step("Recently typed URLs", delegate
				{
					DeleteRegistryKey(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\TypedURLs");
				});
				if (AppSettings.IeLastDownload) Step("Last download location", delegate
				{
					DeleteRegistryValue(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Download Directory");
				});
				if (AppSettings.IeAutoComplete) Step("Form autocomplete", delegate
				{
					DeleteRegistryKey(@"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\IntelliForms\Storage1");
				});

				// Custom items (rows 1 to end)
				for (int i = 1; i < AppSettings.CustomCleanItemsEnd + 1; i++)
				{
					if (!Convert.ToBoolean(AppSettings.CustomCleanItems[i, CustomItems.Selected]))
						continue;
					string lType = AppSettings.CustomCleanItems[i, CustomItems.Type];
					string lPath = AppSettings.CustomCleanItems[i, CustomItems.Path];
					bool lRecursive = Convert.ToBoolean(AppSettings.CustomCleanItems[i, CustomItems.Recursive]);
					bool lDeleteTop = Convert.ToBoolean(AppSettings.CustomCleanItems[i, CustomItems.DeleteTop]);
					Step(AppSettings.CustomCleanItems[i, CustomItems.Name], delegate
					{
						switch (lType)
						{
							case "folder":
								CleanFolder(lPath, lRecursive, lDeleteTop);
								break;
							case "file":
								DeleteFile(lPath);
								break;
							case "key":
								DeleteRegistryKey(lPath);
								break;
							case "value":
								DeleteRegistryValue(lPath);
								break;
						}
					});
				}
				Log("Data clean done");
			}
			finally
			{
				m_log.Close();
				m_log = null;
			}
		}

		/// <summary>
		/// The cookies in the Firefox and Internet Explorer stores, each a string[] of the
		/// SavedCookies columns (url, name).
		/// </summary>
		public static ArrayList GetCookies()
		{
			ArrayList lCookies = new ArrayList();
			ArrayList lFiles = new ArrayList();
			foreach (string lProfile in GetFirefoxProfiles())
				if (File.Exists(Path.Combine(lProfile, "cookies.txt")))
					lFiles.Add(Path.Combine(lProfile, "cookies.txt"));
			int lFirefoxFiles = lFiles.Count;
			lFiles.AddRange(GetIeCookieFiles());
			for (int i = 0; i < lFiles.Count; i++)
				foreach (string[] lRecord in ReadCookieFile((string)lFiles[i], i >= lFirefoxFiles))
					if (lRecord[SavedCookies.Url] != null)
						lCookies.Add(new string[] { lRecord[SavedCookies.Url], lRecord[SavedCookies.Name] });
			return lCookies;
		}

		/// <summary>
		/// Whether url and name are a row of AppSettings.SavedCookiesList.
		/// </summary>
		public static bool IsKeptCookie(string url, string name)
		{
			for (int i = 1; i < AppSettings.SavedCookiesListEnd + 1; i++)
				if (AppSettings.SavedCookiesList[i, SavedCookies.Url] == url && AppSettings.SavedCookiesList[i, SavedCookies.Name] == name)
					return true;
			return false;
		}

		private static void Log(string text)
		{
			Tracing.TraceAdd(m_traceArea, text);
			m_log.WriteLine(text);
		}

		private delegate void StepJob();

		/// <summary>
		/// Runs one item's clean under its name in the log; a failure is logged and the clean goes on.
		/// </summary>
		private static void Step(string name, StepJob job)
		{
			Log("");
			Log(name + ":");
			try
			{
				job();
			}
			catch (Exception e)
			{
				Log("Failed: " + e.Message);
			}
		}

		private static void CleanSpecialFolder(Environment.SpecialFolder folder)
		{
			string lPath = Environment.GetFolderPath(folder);
			if (lPath.Length == 0)
				Log("Folder not known on this system: " + folder.ToString());
			else
				CleanFolder(lPath, true, false);
		}

		/// <summary>
		/// Deletes the files in path; with recursive also its subfolders, with deleteTop also path
		/// itself (which stays while subfolders remain).
		/// </summary>
		private static void CleanFolder(string path, bool recursive, bool deleteTop)
		{
			if (!Directory.Exists(path))
			{
				Log("Folder not found: " + path);
				return;
			}
			if (Directory.GetFileSystemEntries(path).Length == 0 && !deleteTop)
				Log("Folder already empty: " + path);
			foreach (string lFile in Directory.GetFiles(path))
				DeleteFile(lFile);
			if (recursive)
				foreach (string lFolder in Directory.GetDirectories(path))
					CleanFolder(lFolder, true, true);
			if (deleteTop)
			{
				try
				{
					Directory.Delete(path, false);
					Log("Deleted folder: " + path);
				}
				catch (Exception e)
				{
					Log("Could not delete folder: " + path + " (" + e.Message + ")");
				}
			}
		}

		private static void DeleteFile(string path)
		{
			if (!File.Exists(path))
			{
				Log("File not found: " + path);
				return;
			}
			try
			{
				File.Delete(path);
				Log("Deleted file: " + path);
			}
			catch (Exception e)
			{
				Log("Could not delete file: " + path + " (" + e.Message + ")");
			}
		}

		/// <summary>
		/// The hive of a path that starts with its name, as RegistryViewerForm gives it.
		/// </summary>
		private static RegistryKey GetHive(string path)
		{
			if (path.StartsWith("HKEY_CLASSES_ROOT")) return Registry.ClassesRoot;
			if (path.StartsWith("HKEY_CURRENT_USER")) return Registry.CurrentUser;
			if (path.StartsWith("HKEY_LOCAL_MACHINE")) return Registry.LocalMachine;
			if (path.StartsWith("HKEY_USERS")) return Registry.Users;
			return null;
		}

		private static void DeleteRegistryKey(string path)
		{
			RegistryKey lHive = GetHive(path);
			int i = path.IndexOf('\\');
			if (lHive == null || i < 0)
			{
				Log("Not a registry key that can be deleted: " + path);
				return;
			}
			string lSubKey = path.Substring(i + 1);
			RegistryKey lKey = lHive.OpenSubKey(lSubKey);
			if (lKey == null)
			{
				Log("Registry key not found: " + path);
				return;
			}
			lKey.Close();
			lHive.DeleteSubKeyTree(lSubKey);
			Log("Deleted registry key: " + path);
		}

		/// <summary>
		/// path is the key path, a backslash and the value name.
		/// </summary>
		private static void DeleteRegistryValue(string path)
		{
			RegistryKey lHive = GetHive(path);
			int i = path.IndexOf('\\');
			int j = path.LastIndexOf('\\');
			if (lHive == null || i < 0)
			{
				Log("Not a registry value: " + path);
				return;
			}
			string lName = path.Substring(j + 1);
			RegistryKey lKey = (i == j) ? lHive : lHive.OpenSubKey(path.Substring(i + 1, j - i - 1), true);
			if (lKey == null || Array.IndexOf(lKey.GetValueNames(), lName) < 0)
			{
				Log("Registry value not found: " + path);
				return;
			}
			lKey.DeleteValue(lName);
			lKey.Close();
			Log("Deleted registry value: " + path);
		}

		/// <summary>
		/// Firefox's profiles folder under a user folder (Application Data, or Local Settings\Application
		/// Data for the cache).
		/// </summary>
		private static string GetFirefoxProfilesFolder(Environment.SpecialFolder folder)
		{
			return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(folder), "Mozilla"), "Firefox"), "Profiles");
		}

		/// <summary>
		/// The folders of the Firefox profiles.
		/// </summary>
		private static string[] GetFirefoxProfiles()
		{
			string lProfiles = GetFirefoxProfilesFolder(Environment.SpecialFolder.ApplicationData);
			if (Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Length == 0 || !Directory.Exists(lProfiles))
				return new string[0];
			return Directory.GetDirectories(lProfiles);
		}

		/// <summary>
		/// GetFirefoxProfiles for a clean step, which logs when there is none.
		/// </summary>
		private static string[] FirefoxProfiles()
		{
			string[] lProfiles = GetFirefoxProfiles();
			if (lProfiles.Length == 0)
				Log("No Firefox profile found");
			return lProfiles;
		}

		/// <summary>
		/// Internet Explorer's cookie files (one text file per site) in the Cookies folder.
		/// </summary>
		private static string[] GetIeCookieFiles()
		{
			string lFolder = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
			if (lFolder.Length == 0 || !Directory.Exists(lFolder))
				return new string[0];
			return Directory.GetFiles(lFolder, "*.txt");
		}

		/// <summary>
		/// Reads a cookie file into records of { url, name, text }. Firefox's cookies.txt has one
		/// line per cookie (domain, subdomains flag, path, secure, expiry, name, value, separated by
		/// tabs) and comment lines, whose records have no url. An Internet Explorer cookie file has
		/// nine lines per cookie (name, value, host/path, flags, four times, "*"). The url is the
		/// host and path, as "example.com/".
		/// </summary>
		private static ArrayList ReadCookieFile(string file, bool ie)
		{
			ArrayList lRecords = new ArrayList();
			string[] lLines = File.ReadAllLines(file);
			if (ie)
			{
				for (int i = 0; i + 8 < lLines.Length; i += 9)
					lRecords.Add(new string[] { lLines[i + 2], lLines[i], string.Join("\n", lLines, i, 9) });
			}
			else
			{
				foreach (string lLine in lLines)
				{
					string[] lFields = lLine.Split('\t');
					if (lLine.StartsWith("#") || lFields.Length < 7)
						lRecords.Add(new string[] { null, null, lLine });
					else
						lRecords.Add(new string[] { lFields[0].TrimStart('.') + lFields[2], lFields[5], lLine });
				}
			}
			return lRecords;
		}

		/// <summary>
		/// Deletes the cookies of a cookie file except the kept ones. A file left with no cookie
		/// is deleted.
		/// </summary>
		private static void CleanCookieFile(string file, bool ie)
		{
			if (!File.Exists(file))
			{
				Log("File not found: " + file);
				return;
			}
			ArrayList lKept = new ArrayList();
			int lKeptCookies = 0;
			foreach (string[] lRecord in ReadCookieFile(file, ie))
			{
				string lUrl = lRecord[SavedCookies.Url];
				string lName = lRecord[SavedCookies.Name];
				if (lUrl == null)
					lKept.Add(lRecord[2]);
				else if (IsKeptCookie(lUrl, lName))
				{
					lKept.Add(lRecord[2]);
					lKeptCookies++;
					Log("Kept cookie: " + lUrl + " " + lName);
				}
				else
					Log("Deleted cookie: " + lUrl + " " + lName);
			}
			if (ie && lKeptCookies == 0)
				DeleteFile(file);
			else if (ie)
				File.WriteAllText(file, string.Join("\n", (string[])lKept.ToArray(typeof(string))) + "\n");
			else
				File.WriteAllLines(file, (string[])lKept.ToArray(typeof(string)));
		}
	}
}
