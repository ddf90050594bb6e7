/*
 * Escapes and restores &, < and > in text by swapping each for a ##-delimited placeholder token
 * and back, reading null as an empty string.
 */
using System;
using System.IO;                                            // for file functions
using System.Windows.Forms;                                 // for messagebox
using System.Drawing.Imaging;

namespace App
{
    public class XML
    {
        public static string ConvertSpecialCharsToTags(string text)
        {
            // A null input returns an empty string, so callers never get null back.
            if (text == null)
                return "";

            // replace &
            text = text.Replace("&", "##amp##");

            // replace <
            text = text.Replace("<", "##langle##");

            // replace >
            text = text.Replace(">", "##rangle##");

            return text;
        }


        /// <summary>
        /// This undoes ConvertSpecialCharsToTags, so "##langle##b##rangle##" becomes "&lt;b&gt;".
        /// </summary>
        public static string ConvertTagsToSpecialChars(string text)
        {
            if (text == null)
                return "";

            // replace &
            text = text.Replace("##amp##", "&");

            // replace <
            text = text.Replace("##langle##", "<");

            // replace >
            text = text.Replace("##rangle##", ">");

            return text;
        }
    }
}
