/*
 * Hides and restores parts of the Windows shell (the taskbar, its clock, a window under Program
 * Manager and the wallpaper) through static methods that take true to show and false to hide. Each
 * window method first looks up a handle by class name, then calls ShowWindow with SW_SHOW or
 * SW_HIDE and ends with UpdateWindow. Wallpaper is the only method with state: hiding saves the
 * current path in a static field, and showing reads it back, so showing does something only after
 * an earlier hide. The remaining types hold static string tables and named column indexes into
 * their rows.
 */
using System;



namespace App
{
    public class SpecialWindows
    {
        /// <summary>
        /// Path read from the registry by the most recent Wallpaper(false) call. It is null until
        /// then.
        /// </summary>
        private static string m_wallpaperPath;

        public SpecialWindows()
        {

        }

        public static void Taskbar( bool enabled )
        {
            IntPtr hwindow = System.IntPtr.Zero;
            // Only the platform strings "2000", "XP" and "2003" look up Shell_TrayWnd. For any
            // other value the handle stays IntPtr.Zero, and that zero handle is what ShowWindow
            // and UpdateWindow receive.
            switch(AppGlobal.Run.Platform)
            {
                case "2000":
                case "XP":
                case "2003":
                    hwindow = Win32.Win32Windows.FindWindow("Shell_TrayWnd", null);
                    break;
                case "ME":
                    break;
                case "98":
                    break;
                case "NT":
                    break;
                case "95":
                    break;
                default:
                    break;
            }

            if( enabled )
                Win32.Win32Windows.ShowWindow(hwindow, Win32.Win32Windows.ShowWindowCommands.SW_SHOW);
            else
                Win32.Win32Windows.ShowWindow(hwindow, Win32.Win32Windows.ShowWindowCommands.SW_HIDE);
            // Runs after either branch, so the window repaints any invalid area right away instead
            // of waiting for a later paint.
            Win32.Win32Windows.UpdateWindow(hwindow);
        }

        public static void Clock( bool enabled )
        {
            IntPtr hwindow = System.IntPtr.Zero;
            switch(AppGlobal.Run.Platform)
            {
                case "2000":
                case "XP":
                case "2003":
                    // The clock is reached in three steps: Shell_TrayWnd, then its TrayNotifyWnd
                    // child, then that child's TrayClockWClass child. Each step runs only if the
                    // one before found a window, so a miss at any step leaves the handle zero.
                    hwindow = Win32.Win32Windows.FindWindow("Shell_TrayWnd", null);
                    if( hwindow != (IntPtr)0 )
                    {
                        hwindow = Win32.Win32Windows.FindWindowEx(hwindow, (IntPtr)0, "TrayNotifyWnd", null);
                        if( hwindow != (IntPtr)0 )
                            hwindow = Win32.Win32Windows.FindWindowEx(hwindow, (IntPtr)0, "TrayClockWClass", null);
                    }
                    break;
                case "ME":
                    break;
                case "98":
                    break;
                case "NT":
                    break;
                case "95":
                    break;
                default:
                    break;
            }

            if(!enabled)
                Win32.Win32Windows.ShowWindow(hwindow, Win32.Win32Windows.ShowWindowCommands.SW_HIDE);
            else
            {
                Win32.Win32Windows.ShowWindow(hwindow, Win32.Win32Windows.ShowWindowCommands.SW_SHOW);
                // Runs only on the show path, between ShowWindow and UpdateWindow.
                TrayIcons.BriefShowDummyIcon();
            }
            Win32.Win32Windows.UpdateWindow(hwindow);
        }
        
        public static void Desktop( bool enabled )
        {
            IntPtr hwindow = System.IntPtr.Zero;
            // FindWindow must match both the class "ProgMan" and the title "Program Manager". The
            // two GetWindow calls then take the first child of that window and then the first
            // child of that child. This grandchild is the window that gets shown or hidden.
            hwindow = Win32.Win32Windows.FindWindow("ProgMan", "Program Manager");
            hwindow = Win32.Win32Windows.GetWindow(hwindow, (uint)Win32.Win32Windows.WindowRelationship.Child);
            hwindow = Win32.Win32Windows.GetWindow(hwindow, (uint)Win32.Win32Windows.WindowRelationship.Child);

            if( enabled )
                Win32.Win32Windows.ShowWindow(hwindow, Win32.Win32Windows.ShowWindowCommands.SW_SHOW);
            else
                Win32.Win32Windows.ShowWindow(hwindow, Win32.Win32Windows.ShowWindowCommands.SW_HIDE);
            Win32.Win32Windows.UpdateWindow(hwindow);
        }

        public static void Wallpaper( bool enabled )
        {
            // Restoring reuses the path saved by the last call with false; with no path saved
            // that call changed nothing, so there is nothing to put back.
            if( enabled )
            {
                if( !String.IsNullOrEmpty(m_wallpaperPath) )
                    Win32.Win32System.SystemParametersInfo(20, 0, m_wallpaperPath, Win32.Win32System.SPIF_UPDATEINIFILE | Win32.Win32System.SPIF_SENDWININICHANGE);
            }
            else
            {
                // Lookup order: first the Internet Explorer Desktop\General Wallpaper value, and
                // the Control Panel\Desktop value only if that one is blank after trimming. If the
                // Internet Explorer key is missing, the else branch reads Control Panel\Desktop
                // directly. A blank value read here overwrites the saved path before the early
                // return, so a later Wallpaper(true) does nothing.
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\Desktop\General");
                if(key != null)
                {
                    // Convert.ToString turns a missing value (null) into an empty string, so the
                    // Trim calls below never see null.
                    m_wallpaperPath = Convert.ToString(key.GetValue("Wallpaper"));
                    key.Close();
                    if(m_wallpaperPath.Trim() == "")
                    {
                        key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop");
                        if( key != null )
                        {
                            m_wallpaperPath = Convert.ToString(key.GetValue("Wallpaper"));
                            key.Close();
                            if(m_wallpaperPath.Trim() == "")
                                return;
                        } else
                            return;
                    }
                } else
                {
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop", true);
                    if( key != null )
                    {
                        m_wallpaperPath = Convert.ToString(key.GetValue("Wallpaper"));
                        key.Close();
                        if(m_wallpaperPath == "")
                            return;
                    } else
                        return;
                }
                
                // Passing an empty path with these flags removes the wallpaper, writes the change to
                // the user profile and broadcasts it to running windows.
                Win32.Win32System.SystemParametersInfo(20, 0, "", Win32.Win32System.SPIF_UPDATEINIFILE | Win32.Win32System.SPIF_SENDWININICHANGE);
            }
        }


    }

    public class WindowGlobals
    {
        public WindowGlobals()
        {

        }
    }

    /// <summary>
    /// Seven static tables of 256 rows, each paired with an int counter that starts at 0. Every
    /// cell is a string, so any handle or number stored here is kept as text.
    /// </summary>
    public class WindowsLists
    {
        /// <summary>
        /// Six columns per row, matching the indexes 0 to 5 defined by CurrentWindows and by
        /// TaskbarWindows.
        /// </summary>
        public static string[,] VisibleWindows = new string[256, 6];
        public static int VisibleWindowsEnd = 0;

        public static string[,] BlackWindows = new string[256, 6];
        public static int BlackWindowsEnd = 0;

        public static string[,] WhiteWindows = new string[256, 6];
        public static int WhiteWindowsEnd = 0;
        
        public static string[,] NonListedWindows = new string[256, 6];
        public static int NonListedWindowsEnd = 0;

        public static string[,] TaskbarWindows = new string[256, 6];
        public static int TaskbarWindowsEnd = 0;

        public static string[,] AssociatedWindows = new string[256, 6];
        public static int AssociatedWindowsEnd = 0;

        /// <summary>
        /// Three columns per row, matching the indexes 0 to 2 of TaskbarButtonHwnd.
        /// </summary>
        public static string[,] TaskbarButtonHwnds = new string[256,3];
        public static int TaskbarButtonHwndsEnd = 0;

        public WindowsLists()
        {

        }
    }

    /// <summary>
    /// Named column indexes 0 to 5, sized for the six-column tables in WindowsLists.
    /// </summary>
    public class CurrentWindows
    {
        public const int Hwnd = 0;
        public const int OwnerWnd = 1;
        public const int Title = 2;
        public const int ClassName = 3;
        public const int ListOrder = 4;
        public const int TaskbarOrder = 5;

        public CurrentWindows()
        {

        }
    }
 
    /// <summary>
    /// Same six-column width as CurrentWindows, but the last two columns are ExePath and NumWindows
    /// instead of ListOrder and TaskbarOrder.
    /// </summary>
    public class TaskbarWindows
    {
        public const int Hwnd = 0;
        public const int OwnerWnd = 1;
        public const int Title = 2;
        public const int ClassName = 3;
        public const int ExePath = 4;
        public const int NumWindows = 5;

        public TaskbarWindows()
        {

        }
    }

    /// <summary>
    /// Only three indexes, 0 to 2, so in a six-column table they reach just the first three
    /// columns.
    /// </summary>
    public class ListedWindows
    {
        public const int Title = 0;
        public const int ClassName = 1;
        public const int ExePath = 2;

        public ListedWindows()
        {

        }
    }

    /// <summary>
    /// Indexes 0 to 2, matching the three columns of TaskbarButtonHwnds.
    /// </summary>
    public class TaskbarButtonHwnd
    {
        public const int WindowHwnd = 0;
        public const int OwnerHwnd = 1;
        public const int ButtonID = 2;

        public TaskbarButtonHwnd()
        {

        }
    }

}
