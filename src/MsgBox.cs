/*
 * Static helpers around MessageBox.Show that put the product name and a dialog kind in each title.
 * Yes/No prompts return a bool that is true only for Yes. Three-way prompts return the raw
 * DialogResult so callers can tell No from Cancel.
 */
using System;
using System.Windows.Forms;


// ----------------------------------------------------
namespace Renrivan
// ----------------------------------------------------
{
	public static class MsgBox
	{
		public static void Error(String error)
		{
			MessageBox.Show(error, Application.ProductName + " - Error", 
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Choosing No gives false.
		/// </summary>
		public static bool Warning(String warn)
		{
			return MessageBox.Show(
				warn, Application.ProductName + " - Warning", 
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		public static DialogResult Warning3(String warn)
		{
			return MessageBox.Show(
				warn, Application.ProductName + " - Warning", 
				MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
		}

		public static void Info(String info)
		{
			MessageBox.Show(info, Application.ProductName + " - Information", 
				MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Same result as Warning, but the title says Information.
		/// </summary>
		public static bool Question(String question)
		{
			return MessageBox.Show(question, Application.ProductName + " - Information", 
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		/// <summary>
		/// With showCancel false this can only return Yes or No, as Warning does.
		/// </summary>
		public static DialogResult WarningP(bool showCancel, String warn)
		{
			return MessageBox.Show(
				warn, Application.ProductName + " - Warning", 
				showCancel ? MessageBoxButtons.YesNoCancel : MessageBoxButtons.YesNo, 
				MessageBoxIcon.Question);
		}
	}

}	// end of namespace Renrivan
