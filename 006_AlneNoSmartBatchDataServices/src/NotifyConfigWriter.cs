/*
 * Saves or removes the mail settings of the application named in the NotifyConfigData given to the
 * constructor. Write asks NotifyConfigReader whether settings exist, to choose between insert and
 * update. Unlike the Job and Operation writers, it has no add mode and never refuses an existing
 * row. Delete removes by AppName.
 */
using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes an application's mail settings (table NotifyConfig).
	/// </summary>
	public class NotifyConfigWriter : TableWriter
	{
		/// <summary>
		/// Static, so every instance shares it within the process, even though each instance holds
		/// its own data.
		/// </summary>
		private static object typeLockObject = new object();
		private NotifyConfigData notifyConfigData;

		public NotifyConfigWriter(NotifyConfigData notifyConfigData)
		{
			this.notifyConfigData = notifyConfigData;
		}

		/// <summary>
		/// Inserts the settings, or updates those the application has.
		/// </summary>
		public void Write()
		{
			lock (typeLockObject)
			{
				NotifyConfigData ncd = notifyConfigData;
				// The update is keyed on AppName alone, which keeps one settings row per
				// application.
				string sql = NotifyConfigReader.ReadConfigData(ncd.AppName) == null
					? "Insert Into NotifyConfig (AppName, SmtpSendFromAddr, SmtpMailServerName, SmtpMailServerPort, SmtpUserName, SmtpPassword, ModUser, ModDate) Values (@AppName, @SmtpSendFromAddr, @SmtpMailServerName, @SmtpMailServerPort, @SmtpUserName, @SmtpPassword, @ModUser, @ModDate)"
					: "Update NotifyConfig Set SmtpSendFromAddr = @SmtpSendFromAddr, SmtpMailServerName = @SmtpMailServerName, SmtpMailServerPort = @SmtpMailServerPort, SmtpUserName = @SmtpUserName, SmtpPassword = @SmtpPassword, ModUser = @ModUser, ModDate = @ModDate Where AppName = @AppName";
				// ModDate is the current time, not a value taken from the data.
				Write(sql, "@AppName", ncd.AppName, "@SmtpSendFromAddr", ncd.SmtpSendFromAddr, "@SmtpMailServerName", ncd.SmtpMailServerName,
					"@SmtpMailServerPort", ncd.SmtpMailServerPort, "@SmtpUserName", ncd.SmtpUserName, "@SmtpPassword", ncd.SmtpPassword,
					"@ModUser", ncd.ModUser, "@ModDate", DateTime.Now);
			}
		}

		public void Delete()
		{
			lock (typeLockObject)
			{
				Write("Delete From NotifyConfig Where AppName = @AppName", "@AppName", notifyConfigData.AppName);
			}
		}
	}
}
