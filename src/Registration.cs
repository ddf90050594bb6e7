using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// The licence check. A registration is a user name and a code kept in registration.txt beside
	/// the exe; the code is the maker's signature of the name, checked with the maker's public key
	/// below. Without a stored registration the copy runs unregistered and Settings shows
	/// Register; a stored registration whose code fails the check ends the start.
	/// </summary>
	public class Registration
	{
		public static readonly Version Version = new Version(AppGlobal.About.VersionMajor,
			AppGlobal.About.VersionMinor, AppGlobal.About.VersionBuild, AppGlobal.About.VersionRevision);

		public static string UserName = "";
		public static string RegistrationCode = "";
		/// <summary>
		/// "REG" for a registered copy, "UNREG" otherwise.
		/// </summary>
		public static string RegistrationType = "UNREG";

		private const string m_publicKey = "<RSAKeyValue><Modulus>uyxt4VDB0HzdUgJKv58rru/OJcb8hAnsVOpE/VxQagoEWy1vPh5Pz2ZUbr6WdaTEiVUag/U0gweSSOl40CaSBhbICPZyTk+I7gw6BxtLJStptWDJ9eSH/vsy7IHhrXtmnf7FP78qmQj8VnBe+5S6HCOFO+fI/4Tiw1U8R4c4eI8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		private static bool m_loaded = false;

		public static string FilePath
		{
			get { return Path.Combine(AppGlobal.Run.AppFileRoot, "registration.txt"); }
		}

		/// <summary>
		/// Reads the user name and code; both are empty when nothing is stored.
		/// </summary>
		public static void LoadRegistration()
		{
			m_loaded = true;
			UserName = "";
			RegistrationCode = "";
			if (!File.Exists(FilePath))
				return;
			string[] lLines = File.ReadAllLines(FilePath);
			if (lLines.Length > 0) UserName = lLines[0].Trim();
			if (lLines.Length > 1) RegistrationCode = lLines[1].Trim();
		}

		/// <summary>
		/// Stores the user name and code for the next LoadRegistration.
		/// </summary>
		public static void SaveRegistration(string userName, string code)
		{
			File.WriteAllLines(FilePath, new string[] { userName, code });
		}

		public static bool CheckRegistration()
		{
			if (!m_loaded)
				LoadRegistration();

			RegistrationType = "UNREG";
			if (UserName == "" && RegistrationCode == "")
				return true;
			if (IsValidCode(UserName, RegistrationCode))
			{
				RegistrationType = "REG";
				return true;
			}
			Tracing.TraceAdd("Registration", "stored registration is not valid");
			MessageBox.Show(AppLanguage.Translate("registration", "invalidCode"), "La Boss Key");
			return false;
		}

		/// <summary>
		/// True when code is the maker's signature of the user name.
		/// </summary>
		public static bool IsValidCode(string userName, string code)
		{
			try
			{
				RSACryptoServiceProvider lRsa = new RSACryptoServiceProvider();
				lRsa.FromXmlString(m_publicKey);
				return lRsa.VerifyData(Encoding.UTF8.GetBytes(userName), "SHA1", Convert.FromBase64String(code));
			}
			catch (FormatException)
			{
				return false;
			}
			// Mono's VerifyData throws this for an empty code.
			catch (IndexOutOfRangeException)
			{
				return false;
			}
		}
	}
}
