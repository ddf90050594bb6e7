/*
 * Loads a translation table for the user's chosen language and answers lookups against it.
 * GetLocalLanguage takes the language name from the first line of language.txt under the
 * application root. LoadLanguage maps that name to an XML file in the Languages folder, checks the
 * file's version and copies every section and entry pair into a static array. Translate then scans
 * that array. All state is static, so LoadLanguage must succeed before Translate can return
 * anything but an empty string.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace App
{
	public class AppLanguage
	{
		#region Constructors
		//--------------------------------------------------------------
		// CONSTRUCTORS
		//--------------------------------------------------------------

		public AppLanguage()
		{
			// Only the instance constructor sets this default; static callers that never create an
			// instance keep the static field null until language.txt is read or LocalLanguage is
			// set.
			m_localLanguage = "English";
		}
		#endregion Constructors

		#region Public members
		//--------------------------------------------------------------
		// PUBLIC MEMBERS
		//--------------------------------------------------------------

		/// <summary>
		/// Read local language from file
		/// </summary>
		public static void GetLocalLanguage()
		{
			// A missing file leaves the current language unchanged, so the caller keeps whatever
			// default or earlier value is present.
			if (!File.Exists(m_localLanguagePath))
				return;

			try
			{
				TextReader lTextReader = new StreamReader(m_localLanguagePath);
				// Only the first line is used; an empty file makes ReadLine return null, which
				// LoadLanguage then treats as an unknown language.
				m_localLanguage = lTextReader.ReadLine();
				lTextReader.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns false after showing a message box when the file is missing, has the wrong
		/// version or cannot be parsed, and the caller is expected to stop in that case.
		/// </summary>
		public static bool LoadLanguage()
		{
			GetLocalLanguage();

			m_languagePathname = AppGlobal.Run.AppFileRoot
				+ "\\Languages\\";

			// An unrecognised or null name appends nothing, leaving the path pointing at the
			// Languages folder itself; File.Exists is false for a directory, so the not-found
			// branch runs with an empty message.
			switch (m_localLanguage)
			{
				case "English":
					m_languagePathname += "english.xml";
					break;
				case "French":
					m_languagePathname += "french.xml";
					break;
				case "German":
					m_languagePathname += "german.xml";
					break;
				case "Italian":
					m_languagePathname += "italian.xml";
					break;
				case "Portuguese":
					m_languagePathname += "portuguese.xml";
					break;
				case "Spanish":
					m_languagePathname += "spanish.xml";
					break;
			}

			if (!File.Exists(m_languagePathname))
			{
				string lStr;

				// The messages are hard-coded per language because the translation table is not
				// loaded at this point.
				switch (m_localLanguage)
				{
					case "English":
						lStr = "Language file does not exist";
						break;
					case "French":
						lStr = "Le dossier de langue n'existe pas";
						break;
					case "German":
						lStr = "Sprachakte besteht nicht";
						break;
					case "Italian":
						lStr = "La lima di lingua non esiste";
						break;
					case "Portuguese":
						lStr = "A lima da língua não existe";
						break;
					case "Spanish":
						lStr = "El archivo de la lengua no existe";
						break;
					default:
						lStr = "";
						break;
				}

				System.Windows.Forms.MessageBox.Show(
					lStr,
					"La Boss Key");

				return false;
			}

			XmlTextReader lXmlReader = new XmlTextReader(m_languagePathname);
			lXmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
			System.Xml.XmlDocument lXmlDoc = new System.Xml.XmlDocument();

			try
			{
				// Malformed XML throws here; the catch below reports it as a load error, and the
				// finally closes the reader.
				lXmlDoc.Load(lXmlReader);
				System.Xml.XmlNode lXmlNodeRoot = lXmlDoc.SelectSingleNode("/root");
				// A missing root element or fileVersion attribute yields a null node here, and the
				// resulting exception lands in the catch below as a load error.
				string lFileVersion = lXmlNodeRoot.Attributes.GetNamedItem("fileVersion").Value;
				if (lFileVersion != m_xmlFileVersion)
				{
					string lStr;

					switch (m_localLanguage)
					{
						case "English":
							lStr = "Language file is unsupported version";
							break;
						case "French":
							lStr = "Le dossier de langue est version sans support";
							break;
						case "German":
							lStr = "Sprachakte ist- ungestützte Version";
							break;
						case "Italian":
							lStr = "La lima di lingua è versione non confirmata";
							break;
						case "Portuguese":
							lStr = "A lima da língua é versão unsupported ";
							break;
						case "Spanish":
							lStr = "El archivo de la lengua es versión sin apoyo ";
							break;
						default:
							lStr = "";
							break;
					}

					System.Windows.Forms.MessageBox.Show(
						lStr,
						"La Boss Key");

					// Returning inside the try still runs the finally, so the reader is closed on
					// this path too.
					return false;
				}

				// Load translation table

				m_languageEnd = 0;

				if (lXmlNodeRoot.HasChildNodes)
				{
					System.Xml.XmlNodeList lLstNode = lXmlNodeRoot.ChildNodes;

					// Each child of the root names a section, and each of its children is one
					// entry whose element name is the base text and whose inner text is the
					// translation.
					foreach (System.Xml.XmlNode lXmlNode in lLstNode)
					{
						string section = lXmlNode.Name;

						foreach (System.Xml.XmlNode lNode in lXmlNode.ChildNodes)
						{
							string baseText = lNode.Name;
							string transText = XML.ConvertTagsToSpecialChars(lNode.InnerText);

							// Pre-incrementing stores the first entry at row 1, matching
							// m_firstEntry and leaving row 0 unused; with 256 rows at most 255
							// entries fit, and a 256th raises an index exception that the catch
							// reports as a load error.
							++m_languageEnd;
							m_language[m_languageEnd, cSection] = section;
							m_language[m_languageEnd, cBaseText] = baseText;
							m_language[m_languageEnd, cTransText] = transText;
						}
					}
				}
			}
			catch
			{
				string lStr;

				switch (m_localLanguage)
				{
					case "English":
						lStr = "Error loading language";
						break;
					case "French":
						lStr = "Langue de chargement des erreurs";
						break;
					case "German":
						lStr = "Störungsladensprache";
						break;
					case "Italian":
						lStr = "Lingua di caricamento di errori";
						break;
					case "Portuguese":
						lStr = "Língua do carregamento do erro";
						break;
					case "Spanish":
						lStr = "Lengua del cargamento del error";
						break;
					default:
						lStr = "";
						break;
				}

				System.Windows.Forms.MessageBox.Show(
					lStr,
					"La Boss Key");

				return false;
			}
			finally
			{
				lXmlReader.Close();
			}

			return true;
		}

		/// <summary>
		/// Find translation text for base text
		/// </summary>
		/// <param name="section">Language section</param>
		/// <param name="baseText">Base text for entry</param>
		/// <returns>translated text or empty if not found</returns>
		public static string Translate(string section, string baseText)
		{
			const string cNullStr = "";
			string lStr = cNullStr;

			// Rows run from 1 to m_languageEnd inclusive; with three loaded entries the loop
			// visits i = 1, 2, 3 and stops at 4. The first row matching both section and base text
			// wins, and the string comparisons are case-sensitive.
			for (int i=AppLanguage.m_firstEntry; i<AppLanguage.m_languageEnd+AppLanguage.m_firstEntry; i++)
				if (AppLanguage.m_language[i, AppLanguage.cSection] == section
					&& AppLanguage.m_language[i, AppLanguage.cBaseText] == baseText)
				{
					lStr = AppLanguage.m_language[i, AppLanguage.cTransText];
					break;
				}
			// Stays empty when no entry matches or nothing has been loaded.
			return lStr;
		}

		public static string LocalLanguage
		{
			set { m_localLanguage = value; }
			get { return m_localLanguage; }
		}
		#endregion Public members

		#region Constants and Private members
		//--------------------------------------------------------------
		// CONSTANTS AND PRIVATE MEMBERS
		//--------------------------------------------------------------

		private const string m_xmlFileVersion = "1.0";

		/// <summary>
		/// Column indexes into each row of m_language.
		/// </summary>
		private const int cSection = 0;
		private const int cBaseText = 1;
		private const int cTransText = 2;

		private const int m_firstEntry = 1;

		private static string m_languagePathname = null;
		private static string m_localLanguagePath = AppGlobal.Run.AppFileRoot
			+ "\\language.txt";
		private static string m_localLanguage;
		/// <summary>
		/// Fixed capacity of 256 rows, of which row 0 is never filled.
		/// </summary>
		private static string[, ] m_language = new string[256, 3];
		private static int m_languageEnd = 0;
		#endregion Constants and Private members
	}
}
