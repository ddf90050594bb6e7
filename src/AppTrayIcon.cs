using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;

namespace App
{
    /// <summary>
    /// All members are static, so one tray icon serves the whole process. SetUp() must run before
    /// Visible() or Image(), which use TrayIcon and the timer without a null check.
    /// </summary>
    public class AppTrayIcon
    {

        /// <summary>
        /// Tag under which this class writes its trace entries.
        /// </summary>
        const string m_traceArea = "AppTrayIcon";

        static System.Timers.Timer tmrIconShow;

        static ContextMenu TrayMenu;

        static MenuItem mnuDivider;
        static MenuItem mnuRestore;
        static MenuItem mnuExit;

        static NotifyIcon TrayIcon;

        static Icon m_trayIconIdle;
        static Icon m_trayIconActivate;
        static Icon m_trayIconHide;

        /// <summary>
        /// AppTrayIcon constructor
        /// </summary>
        public AppTrayIcon()
        {

        }


        /// <summary>
        /// Free used resources
        /// </summary>
        public static void Dispose()
        {
            // Only the tray icon and menu are released. The icons and the timer are not disposed
            // here.
            Tracing.TraceAdd(m_traceArea, "Dispose()");

            // Free native icon handles
            if (TrayIcon != null) { TrayIcon.Dispose(); TrayIcon = null; }

            // Free context menu
            if (TrayMenu != null) { TrayMenu.Dispose(); TrayMenu = null; }

        }


        /// <summary>
        /// Setup class
        /// </summary>
        public static void SetUp()
        {
            Tracing.TraceAdd(m_traceArea, "SetUp()");

            #region TrayMenu
            // Create context menu
            TrayMenu = new ContextMenu();

            // Set menu items
            mnuRestore = new MenuItem();
            mnuDivider = new MenuItem();
            mnuExit = new MenuItem();
            TrayMenu.MenuItems.AddRange(
                    new MenuItem[] { 
                        mnuRestore,
                        mnuDivider,
                        mnuExit });

            // Set restore menu item properties
            mnuRestore.Index = 0;
            mnuRestore.Text = "Restore";
            mnuRestore.Click += new System.EventHandler(mnuRestore_Click);

            // Set divider menu item properties
            mnuDivider.Index = 1;
            // A menu item whose text is "-" is drawn as a separator line.
            mnuDivider.Text = "-";

            // Set exit menu item properties
            mnuExit.Index = 2;
            mnuExit.Text = "Exit";
            mnuExit.Click += new System.EventHandler(mnuExit_Click);

            // Create tray icon
            TrayIcon = new NotifyIcon();
            // The tooltip is left empty until the icons are loaded further down.
            TrayIcon.Text = "";
            TrayIcon.Visible = true;
            TrayIcon.DoubleClick += new System.EventHandler(TrayIcon_DoubleClick);

            // Tray icons
            m_trayIconIdle = new Icon(AppGlobal.Run.ImagesFolder + @"\trayidle_16_256.ico");
            // Icons load from files in the images folder. A missing file throws here, after the
            // tray icon is already visible.
            m_trayIconActivate = new Icon(AppGlobal.Run.ImagesFolder + @"\trayactivate_16_256.ico");
            m_trayIconHide = new Icon(AppGlobal.Run.ImagesFolder + @"\trayhide_16_256.ico");

            // Set tray properties
            TrayIcon.ContextMenu = TrayMenu;
            TrayIcon.Text = "La Boss Key";
            TrayIcon.Icon = m_trayIconIdle;
            // The ShowTrayIcon setting overrides the earlier Visible = true. With ShowBriefly on as
            // well, the icon stays hidden until an activation shows it briefly.
            if (AppSettings.ShowTrayIcon && !AppSettings.ShowBriefly)
                TrayIcon.Visible = true;
            else
                TrayIcon.Visible = false;

            #endregion

            // Setup timer
            SetUpTimer();
        }


        /// <summary>
        /// Setup class timer
        /// </summary>
        public static void SetUpTimer()
        {

            ///////////
            // Init.
            tmrIconShow = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(tmrIconShow)).BeginInit();

            // Events
            tmrIconShow.Elapsed += new ElapsedEventHandler(tmrIconShow_Elapsed);
            // Elapsed runs on the main form's thread: Mono's Windows Forms hangs when the tray
            // icon is removed from another thread.
            tmrIconShow.SynchronizingObject = AppGlobal.Run.AppMainForm;

            // End init.
            ((System.ComponentModel.ISupportInitialize)(tmrIconShow)).EndInit();

            ///////////
            // Properties
            tmrIconShow.Interval = 1000;
            // Starts disabled; only the "activate" state in Image() enables it. Each tick disables
            // it again, so it fires once about a second after activation.
            tmrIconShow.Enabled = false;
        }


        /// <summary>
        /// Visible(bool)
        /// </summary>
        /// <param name="state"></param>
        public static void Visible(bool state)
        {
            if (state)
                TrayIcon.Visible = true;
            else
                TrayIcon.Visible = false;
        }


        /// <summary>
        /// Image()
        /// </summary>
        /// <param name="state"></param>
        public static void Image(string state)
        {
            // Switch state
            switch (state)
            {
                // idle
                case "idle":

                    // Set tray icon image
                    TrayIcon.Icon = m_trayIconIdle;

                    // Image() ignores any state string other than "idle", "activate" or "hide",
                    // leaving the current icon as it is.
                    break;

                // activate
                case "activate":

                    // Set tray icon image
                    TrayIcon.Icon = m_trayIconActivate;

                    // If config file show tray icon
                    if (AppSettings.ShowTrayIcon)
                    {
                        // If show briefly
                        if (AppSettings.ShowBriefly)
                        {
                            // Show tray icon
                            Visible(true);
                        }
                    }

                    // Enable timer
                    tmrIconShow.Enabled = true;

                    // The timer is enabled even when ShowBriefly is off. Its tick then only swaps
                    // the icon back to idle or hide, so "activate" is always a one-second image.
                    break;

                // hide
                case "hide":

                    // Set tray icon image
                    TrayIcon.Icon = m_trayIconHide;

                    break;
            }

        }



        /// <summary>
        /// ShowForm()
        /// </summary>
        private static void ShowForm()
        {
            // Asks the main form to restore itself by posting CWM_SHOWSETTINGS to its handle.
            // PostMessage queues it and returns at once, so the tray handler never waits on the
            // form's own code.
            Tracing.TraceAdd(m_traceArea, "ShowForm");

            // Post message
            Win32.Win32Windows.PostMessage(AppGlobal.Run.MainFormHwnd, CustomMessages.CWM_SHOWSETTINGS, 0, 0); 
        }



        /// <summary>
        /// TrayIconShow timer timeout
        /// </summary>
        private static void tmrIconShow_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disable timer
            tmrIconShow.Enabled = false;

            // If config file show tray icon
            if (AppSettings.ShowTrayIcon)
            {
                // If show briefly
                if (AppSettings.ShowBriefly)

                    // Hide tray icon
                    Visible(false);
            }

            // If form hide mode change to idle
            if (AppGlobal.Run.HideMode == "show")
                Image("idle");

            // Else if form hide mode change to hide
            else
                Image("hide");
        }


        /// <summary>
        /// Tray icon double click
        /// </summary>
        private static void TrayIcon_DoubleClick(object sender, EventArgs e)
        {
            Tracing.TraceAdd(m_traceArea, "TrayIcon_DoubleClick()");

            // Show form
            ShowForm();
        }

        /// <summary>
        /// Tray menu restore click
        /// </summary>
        private static void mnuRestore_Click(object sender, EventArgs e)
        {
            Tracing.TraceAdd(m_traceArea, "mnuRestore_Click()");

            // Show form
            ShowForm();
        }

        /// <summary>
        /// Tray menu exit click
        /// </summary>
        private static void mnuExit_Click(object sender, EventArgs e)
        {
            // Hiding the icon before exit takes it out of the tray at once.
            Tracing.TraceAdd(m_traceArea, "mnuExit_Click()");

            // Hide tray icon
            Visible(false);

            // Exit app
            Tracing.TraceAdd(m_traceArea, "exit app");

            // Set public var in app global
            AppGlobal.Run.ExitApp = true;

            // ExitApp is set before Application.Exit() so code reacting to the shutdown can tell a
            // menu exit from a normal form close.
            Application.Exit();
        }

    }
}
