using System;
using System.Collections;
using System.Configuration;
using System.Windows.Forms;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;

using Telerik.WinControls.UI;

namespace AlneNo.SmartBatch.DatabaseMigration
{
	public partial class FrmCopyManager
	{
		/// <summary>
		/// Fills cb with the application groups of computer, the first one selected. An empty name
		/// or an unreachable server leaves it empty; the latter shows its error.
		/// </summary>
		private void GetAppGroups(RadDropDownList cb, string computer)
		{
			cb.Items.Clear();
			if(computer.Trim().Length == 0)
			{
				return;
			}

			try
			{
				Cursor.Current = Cursors.WaitCursor;

				listAppGroup = RemoteRequest.Instance().GetFacadeObject(FacadeUrl.ApplicationGroups.ToString(), computer.Trim()).Items("Default");

				foreach(DictionaryEntry de in listAppGroup)
				{
					cb.Items.Add(((ApplicationData) de.Value).AppName);
				}

				if(cb.Items.Count > 0)
				{
					cb.SelectedIndex = 0;
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, ConfigurationSettings.AppSettings["ProductName"], MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
