/*
 * Briefly drops the system screen saver timeout to one second so the screen saver starts, then
 * restores the saved value.
 */
using System;
using System.Diagnostics;
using Win32;

namespace App
{
  public class ScreenSaver
  {
    public ScreenSaver()
    {
    }

    public static void StartScreenSaver()
    {
      UInt32 screenSaveTimeOut = 0;

      // The current timeout must be read first, since the restore below reuses it.
      Win32System.SystemParametersInfo(Win32System.SPI_GETSCREENSAVETIMEOUT, 0, ref screenSaveTimeOut, 0);
      Debug.WriteLine("ScreenSaveTimeOut: "+screenSaveTimeOut);

      Win32System.SystemParametersInfo(Win32System.SPI_SETSCREENSAVETIMEOUT, 1, 0, Win32System.SPIF_UPDATEINIFILE | Win32System.SPIF_SENDWININICHANGE);
      Win32ProcessThread.Sleep(5000); // waits for 5 seconds
      Win32System.SystemParametersInfo(Win32System.SPI_SETSCREENSAVETIMEOUT, screenSaveTimeOut, 0, Win32System.SPIF_UPDATEINIFILE | Win32System.SPIF_SENDWININICHANGE);
    }
  }
}
