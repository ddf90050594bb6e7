/*
 * Fixed column positions for a saved cookie: URL first, name second.
 */
using System.Windows.Forms;
using System.Xml.XPath;

namespace App
{
	public class SavedCookies
	{
		public const int Url = 0;
		public const int Name = 1;
	}
}
