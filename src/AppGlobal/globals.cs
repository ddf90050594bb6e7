/*
 * Holds the program's shared constants and process-wide state: version numbers and about-box
 * strings, public static fields for window handles, form references, folder paths and mode flags,
 * and custom message numbers. AppSetup.Setup fills the platform name, folder paths,
 * taskbar-created message id, audio flag and the three mode strings. Until it runs, those string
 * fields are null and the message id is zero.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace AppGlobal
{
    /// <summary>
    /// PROGRAM INFORMATION HEADER
    /// </summary>
    public class About
    {
        // Program Release Version Number /////////////////////////////////////////////////
        public const int VersionMajor = 2;
        public const int VersionMinor = 5;
        public const int VersionBuild = 1;
        public const int VersionRevision = 5;

        // About box content
        public const string HomepageUrl = "http://www.valrotro.com/bosskey/";
        public const string SupportEmail = "support@valrotro.com";
        public const string SupportEmailCmd = "mailto:support@valrotro.com?subject=Support - La Boss Key";
        public const string HelpUrl = "http://www.valrotro.com/bosskey/manual.htm";
    }

    /// <summary>
    /// Run Time Information
    /// </summary>
    public class Run
    {
        public const int NumShortcuts = 6;

        public static nint MainFormHwnd;
        public static App.AppMainForm AppMainForm;

        public static nint GetFocusHwnd;
        public static App.GetFocusForm GetFocusForm;

        public static nint SettingsHwnd;
        public static App.Settings SettingsForm;


        public static bool GlobalErrorHandlerOn = true;
        public static string Platform;
        public static bool FreshInstall = false;
        public static bool ExitApp = false;
        public static bool CleanUpDone = false;
        public static string AppFileRoot;
        public static string ImagesFolder;
        public static string TrayIconsFolder;
        /// <summary>
        /// Setup fills this from RegisterWindowMessage("TaskbarCreated"). Windows broadcasts that
        /// registered message when the taskbar is recreated, so incoming message ids can be
        /// compared against this value.
        /// </summary>
        public static uint WM_TASKBARCREATED;
        public static bool AudioExists = false;
        public static string HideMode;
        public static string ProgMode;
        public static string DisplayMode;
        public static bool SuspendShortcuts = false;
        /// <summary>
        /// Hot zone and hot click names (keys) and their combo box indexes, filled by ShortcutForm.
        /// </summary>
        public static System.Collections.Hashtable ZoneNames;
        public static System.Collections.Hashtable ClickNames;
    }


    public class AppSetup
    {
        public static void Setup()
        {
            // GET PLATFORM ------------------------------------------
            Run.Platform = App.OSInfo.PlatformQuickCheck();

            // GET APP FILE ROOT
            string appdir = null;
            // Location is the full path of the entry executable, and GetDirectoryName strips the
            // file name. The folders below therefore resolve next to the executable rather than
            // the working directory.
            appdir = System.Reflection.Assembly.GetEntryAssembly().Location;
            appdir = System.IO.Path.GetDirectoryName(appdir);
            Run.AppFileRoot = appdir;
            // GetDirectoryName leaves no trailing separator, so each suffix starts with its own,
            // and Windows accepts either slash.
            Run.ImagesFolder = appdir + "/Images";
            Run.TrayIconsFolder = appdir + "\\TrayIcons";

            // GLOBAL HWNDS
            Run.WM_TASKBARCREATED = Win32.Win32Windows.RegisterWindowMessage("TaskbarCreated");

            // IS THERE AUDIO?
            Run.AudioExists = App.Audio.SoundExists();
                
            // These are the start-up values for the mode strings. Because they are plain strings,
            // any comparison against them must match spelling and case exactly.
            Run.ProgMode = "hide";
            Run.HideMode = "show";
            Run.DisplayMode = "off";
        }
    }

    public class WM
    {
        /// <summary>
        /// Message ids from WM_USER (0x400 = 1024) upward are free for private use, so every
        /// constant below is an offset from it.
        /// </summary>
        public const int WM_USER = 0x00000400;

        //// Low-level keyboard/mouse hook events ///////////////////////////////////
        // must be consecutive for switch to be most efficient
        public const int GH_KEYDOWN = WM.WM_USER + 4000;
        /// <summary>
        /// Keyboard events take offsets 0-4, mouse events 20-34 and the catch-all 40. For example,
        /// GH_KEYDOWN = 1024 + 4000 = 5024 and GH_MOUSEWHEEL = 5024 + 33 = 5057.
        /// </summary>
        public const int GH_KEYUP = WM.GH_KEYDOWN + 1;
        public const int GH_SYSKEYDOWN = WM.GH_KEYDOWN + 2;
        public const int GH_SYSKEYUP = WM.GH_KEYDOWN + 3;
        public const int GH_KEYBOARDOTHER = WM.GH_KEYDOWN + 4;
        public const int GH_LBUTTONDBLCLK = WM.GH_KEYDOWN + 20;
        public const int GH_LBUTTONDOWN = WM.GH_KEYDOWN + 21;
        public const int GH_LBUTTONUP = WM.GH_KEYDOWN + 22;
        public const int GH_MBUTTONDBLCLK = WM.GH_KEYDOWN + 23;
        public const int GH_MBUTTONDOWN = WM.GH_KEYDOWN + 24;
        public const int GH_MBUTTONUP = WM.GH_KEYDOWN + 25;
        public const int GH_RBUTTONDBLCLK = WM.GH_KEYDOWN + 26;
        public const int GH_RBUTTONDOWN = WM.GH_KEYDOWN + 27;
        public const int GH_RBUTTONUP = WM.GH_KEYDOWN + 28;
        public const int GH_XBUTTONDOWN = WM.GH_KEYDOWN + 29;
        public const int GH_XBUTTONUP = WM.GH_KEYDOWN + 30;
        public const int GH_XBUTTONDBLCLK = WM.GH_KEYDOWN + 31;
        public const int GH_MOUSEMOVE = WM.GH_KEYDOWN + 32;
        public const int GH_MOUSEWHEEL = WM.GH_KEYDOWN + 33;
        public const int GH_MOUSEOTHER = WM.GH_KEYDOWN + 34;
        public const int GH_WINOTHER = WM.GH_KEYDOWN + 40;

        // Window messages
        public const int CWM_SHOWSETTINGS = WM.WM_USER + 6001;
        /// <summary>
        /// Like CWM_SHOWSETTINGS at 1024 + 6001 = 7025, these sit above GH_WINOTHER at 5064, so no
        /// window command shares an id with a hook event.
        /// </summary>
        public const int CWM_HIDESETTINGS = WM.WM_USER + 6002;
        public const int CWM_RESTART = WM.WM_USER + 6003;
        public const int CWM_RESTOREWINDOWS = WM.WM_USER + 6005;
    }
}
