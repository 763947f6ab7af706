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
	}
}
