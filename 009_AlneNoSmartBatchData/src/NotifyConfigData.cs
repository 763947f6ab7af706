/*
 * Holds one application's outgoing mail settings as a serializable set of string properties:
 * sender address, server name, port, user name and password. ModUser and ModDate wrap the fields
 * inherited from AuditData.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class NotifyConfigData : AuditData, IData
	{
		# region Private Members

		private string appName = String.Empty;
		private string smtpSendFromAddr = String.Empty;
		private string smtpMailServerName = String.Empty;
		/// <summary>
		/// The port is kept as a string and is neither checked nor parsed here, so whoever reads it
		/// must convert it to a number.
		/// </summary>
		private string smtpMailServerPort = String.Empty;
		private string smtpUserName = String.Empty;
		/// <summary>
		/// Stored and returned exactly as assigned; the property does no encoding.
		/// </summary>
		private string smtpPassword = String.Empty;

		#endregion

		public NotifyConfigData()
		{
			// Empty constructor
		}

		#region Properties

		public String AppName
		{
			get { return appName; }
			set { appName = value; }
		}

		public string SmtpSendFromAddr
		{
			get { return smtpSendFromAddr; }
			set { smtpSendFromAddr = value; }
		}
		
		public string SmtpMailServerName
		{
			get { return smtpMailServerName; }
			set { smtpMailServerName = value; }
		}
		
		public string SmtpMailServerPort
		{
			get { return smtpMailServerPort; }
			set { smtpMailServerPort = value; }
		}
		
		public string SmtpUserName
		{
			get { return smtpUserName; }
			set { smtpUserName = value; }
		}

		public string SmtpPassword
		{
			get { return smtpPassword; }
			set { smtpPassword = value; }
		}

		public string ModUser 
		{
			get{ return modUser; }
			set{ modUser = value; }
		}

		public DateTime ModDate 
		{
			get{ return modDate; }
			set{ modDate = DateTimeValue.SetDateTime(value); }
		}

		# endregion


	}
}
