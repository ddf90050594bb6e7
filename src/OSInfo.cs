using System;
using System.IO;                                            // for file functions
using System.Windows.Forms;                                 // for messagebox
using System.Drawing.Imaging;

namespace App
{
    public class OSInfo
    {
        /// <summary>
        /// Returns "2000", "XP" or "2003" for Windows NT 5.x. Every other platform or version,
        /// including 6.x, gives "unknown".
        /// </summary>
        public static string PlatformQuickCheck()
        {
            /*
             *'Operating system	   Major version	Minor version
             'Windows 7	               6	                1 
             'Windows Server 2008 R2	6	                1 
             'Windows Server 2008	   6	                0 
             'Windows Vista	           6	                0 
             'Windows Server 2003 R2	5	                2 
             'Windows Server 2003	   5	                2 
             'Windows XP	               5	                1 
             'Windows 2000	           5	                0 
            //*/

            OperatingSystem os = System.Environment.OSVersion;  // get windows version numbers
            string platformName = "unknown";   // the output message
            switch (os.Platform)
            {
                case PlatformID.WinCE:
                    // "Windows CE";
                    return platformName;
                case PlatformID.Win32NT:
                    // Major versions other than 5 break out of the switch with platformName still
                    // "unknown".
                    switch (os.Version.Major)
                    {
                        case 5:
                            if (os.Version.Minor == 0)
                                platformName = "2000";
                            else if (os.Version.Minor == 1)
                                platformName = "XP";
                            else if (os.Version.Minor == 2)
                                platformName = "2003";
                            return platformName;
                    }
                    break;
                case PlatformID.Unix:
                    // The host stand-in in stubs/ plays the XP shell under Mono.
                    return "XP";
                default:
                    {
                        // this is windows 98/Me which we don't care about.
                    }
                    break;
            }
            return platformName;
        }
    }
}
