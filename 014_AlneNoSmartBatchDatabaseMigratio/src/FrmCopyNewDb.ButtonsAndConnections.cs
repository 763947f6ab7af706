using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
	public partial class FrmCopyNewDb
	{
		/// <summary>
		/// Shows an image button without its border.
		/// </summary>
		private void SetButtonFlat(RadButton btn)
		{
			btn.FlatStyle = FlatStyle.Flat;
			btn.FlatAppearance.BorderSize = 0;
		}

		/// <summary>
		/// Mono does not implement OleDb: there the OleDb connections stay null, and copying to or
		/// from Access, Db2 or Oracle ends in an error message.
		/// </summary>
		private static System.Data.OleDb.OleDbConnection NewOleDbConnection()
		{
			try
			{
				return new System.Data.OleDb.OleDbConnection();
			}
			catch (System.NotImplementedException)
			{
				return null;
			}
		}
	}
}
