/*
 * Carries one notification. It records where it came from (application, job, step, operation,
 * computer), who receives it (alert list, email, pager, location), and its text, file and
 * attachment details. MessageAlpha shortens long text, and both MessageAlpha and Additional
 * replace every single quote with a space. DateTime passes through DateTimeValue.SetDateTime, and
 * the other setters store their value as given.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Base data class for all notifications objects
	/// </summary>
	[Serializable]
	public class NotifyData : AuditData, IData
	{
		# region Private Members

		private DateTime dateTime;
		private int seqNbr = 0;
		private NotificationType type;
		private string appName =  String.Empty;
		private string operationName = String.Empty;
		private string stepName = String.Empty;
		private string jobName =  String.Empty;
		private string additional = String.Empty;
		private string alertListName = String.Empty;
		private string messageAlpha = String.Empty;
		private string fileName = String.Empty;
		private string computerName = String.Empty;
		private string attachFileName = String.Empty;
		private string emailAddr = String.Empty;
		private string pager = String.Empty;
		private string location = String.Empty;
		

		#endregion

		public NotifyData()
		{
			// Empty Constructor
		}

		#region Properties

		public String AppName
		{
			get { return appName; }
			set { appName = value; }
		}

		public string OperationName
		{
			get { return operationName; }
			set { operationName = value; }
		}

		public string StepName
		{
			get { return stepName; }
			set { stepName = value; }
		}

		public string JobName
		{
			get { return jobName; }
			set { jobName = value; }
		}

		public DateTime DateTime 
		{
			get{ return dateTime; }
			set{ dateTime = DateTimeValue.SetDateTime(value); }
		}

		public int SeqNbr 
		{
			get	{ return seqNbr; }
			set	{ seqNbr = value; }
		}

		public NotificationType Type
		{
			get { return type; }
			set { type = value; }
		}

		public string AlertListName 
		{
			get { return alertListName; }
			set { alertListName = value; }
		}

		public string EmailAddr
		{
			get { return emailAddr; }
			set { emailAddr = value; }
		}

		public string Pager
		{
			get { return pager; }
			set { pager = value; }
		}

		public string Location
		{
			get { return location; }
			set { location = value; }
		}

		public string MessageAlpha 
		{
			get { return messageAlpha; }
			set 
			{ 
				// A value longer than 1024 characters is cut to its first 1023, while exactly 1024
				// is kept whole; a 1500-character message is therefore stored as 1023 characters.
				// Replacing quotes afterwards keeps the length unchanged, so "it's late" is stored
				// as "it s late". A null value throws on the Length check.
				if( value.Length > 1024 )
				{
					messageAlpha = value.Substring(0,1023);
				}
				else
				{
					messageAlpha = value;
				}
				// Remove troublesome single quotes in the message alpha
				messageAlpha = messageAlpha.Replace("'"," ");
			}
		}

		public string Additional 
		{
			get	{ return additional; }
			set	
			{ 
				// Additional has no length limit but gets the same quote replacement, so "can't"
				// becomes "can t". A null value throws when Replace is called.
				additional = value; 
				// Remove troublesome single quotes in the additional message alpha
				additional = additional.Replace("'"," ");
			}
		}

		public string FileName 
		{
			get{ return fileName; }
			set{ fileName = value; }
		}
		
		public string ComputerName
		{
			get	{ return computerName; }
			set	{ computerName = value; }
		}

		public string AttachFileName 
		{
			get	{ return attachFileName; }
			set	{ attachFileName = value; }
		}

		/// <summary>
		/// ModUser wraps the inherited modUser; this class exposes no ModDate property.
		/// </summary>
		public string ModUser 
		{
			get{ return modUser; }
			set{ modUser = value; }
		}

		# endregion

	}
}
