using System.Windows.Forms;

namespace PrgMgrAdmin
{
	/// <summary>
	/// The text box of the login ID and password fields.
	/// </summary>
	public class MyTextBox : TextBox
	{
	}
}
