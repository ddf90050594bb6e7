/*
 * Fixed column positions, zero to five, for the fields of a custom item; Recursive precedes
 * DeleteTop.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.XPath;

namespace App
{
	public class CustomItems
	{
		public const int Name = 0;
		public const int Type = 1;
		public const int Path = 2;
		public const int DeleteTop = 4;
		public const int Recursive = 3;
		public const int Selected = 5;
	}
}
