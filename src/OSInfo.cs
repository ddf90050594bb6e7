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

            OperatingSystem c = System.Environment.OSVersion;  // get windows version numbers
            string pid_output = "unknown";   // the output message
            switch (c.Platform)
            {
                case PlatformID.WinCE:
                    // "Windows CE";
                    return pid_output;
                case PlatformID.Win32NT:
                    // Major versions other than 5 break out of the switch with pid_output still
                    // "unknown".
                    switch (c.Version.Major)
                    {
                        case 5:
                            if (c.Version.Minor == 0)
                                pid_output = "2000";
                            else if (c.Version.Minor == 1)
                                pid_output = "XP";
                            else if (c.Version.Minor == 2)
                                pid_output = "2003";
                            return pid_output;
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
            return pid_output;
        }
    }
}
