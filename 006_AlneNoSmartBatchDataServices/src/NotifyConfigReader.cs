/*
 * Loads one application's mail settings row from NotifyConfig into a NotifyConfigData, or returns
 * null when the application has none.
 */
using System;
using System.Data;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Reads an application's mail settings (table NotifyConfig).
	/// </summary>
	public class NotifyConfigReader : Reader
	{
		static Database db = Database.SB32Database();

		/// <summary>
		/// Null when the application has none.
		/// </summary>
		public static NotifyConfigData ReadConfigData(string appName)
		{
			// NotifyConfigWriter.Write also calls this, using the null result to choose between
			// insert and update.
			DataTable dt = db.Read("Select * From NotifyConfig Where AppName = @AppName", "@AppName", appName);
			if (dt.Rows.Count == 0)
			{
				return null;
			}
			// Only the first row is read; AppName is expected to identify a single settings row.
			DataRow dr = dt.Rows[0];
			NotifyConfigData ncd = new NotifyConfigData();
			ncd.AppName = SetField(ncd.AppName, dr["AppName"]);
			ncd.SmtpSendFromAddr = SetField(ncd.SmtpSendFromAddr, dr["SmtpSendFromAddr"]);
			ncd.SmtpMailServerName = SetField(ncd.SmtpMailServerName, dr["SmtpMailServerName"]);
			ncd.SmtpMailServerPort = SetField(ncd.SmtpMailServerPort, dr["SmtpMailServerPort"]);
			ncd.SmtpUserName = SetField(ncd.SmtpUserName, dr["SmtpUserName"]);
			ncd.SmtpPassword = SetField(ncd.SmtpPassword, dr["SmtpPassword"]);
			ncd.ModUser = SetField(ncd.ModUser, dr["ModUser"]);
			ncd.ModDate = SetField(ncd.ModDate, dr["ModDate"]);
			return ncd;
		}
	}
}
