using System.Windows.Forms;

namespace PrgMgrAdmin
{
	/// <summary>
	/// The dialogs' message box, shown over its owner.
	/// </summary>
	public static class CustomMessageBox
	{
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}
}
