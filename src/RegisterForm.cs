using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>
	/// Asks for the registration details and checks them with Registration.
	/// </summary>
	public class RegisterForm : Form
	{
		public string RegisterState;

		public RegisterForm()
		{
			throw new NotImplementedException("issue 10: RegisterForm");
		}
	}
}
