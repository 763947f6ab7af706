/*
 * Inserts and removes rows of the Notification table for the NotifyData given to the constructor.
 * Write leaves SeqNbr out and does not copy the number the database assigns back into the data. So
 * Delete needs a NotifyData whose SeqNbr was read back, as NotifyListManager provides. DeleteAll
 * clears an application's rows regardless of the held data.
 */
using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes notifications (table Notification) for the notification server to send.
	/// </summary>
	public class NotifyWriter : TableWriter
	{
		private static object typeLockObject = new object();
		private NotifyData notifyData;

		public NotifyWriter(NotifyData notifyData)
		{
			this.notifyData = notifyData;
		}

		/// <summary>
		/// Inserts the notification; the database numbers it (SeqNbr).
		/// </summary>
		public void Write()
		{
			lock (typeLockObject)
			{
				NotifyData nd = notifyData;
				// Unlike the other writers, there is no ModDate column here, and DateTime comes
				// from the data rather than the clock.
				Write("Insert Into Notification (AppName, OperationName, StepName, JobName, DateTime, Type, AlertListName, EmailAddr, Pager, Location, MessageAlpha, Additional, FileName, ComputerName, AttachFileName, ModUser) Values (@AppName, @OperationName, @StepName, @JobName, @DateTime, @Type, @AlertListName, @EmailAddr, @Pager, @Location, @MessageAlpha, @Additional, @FileName, @ComputerName, @AttachFileName, @ModUser)",
					"@AppName", nd.AppName, "@OperationName", nd.OperationName, "@StepName", nd.StepName, "@JobName", nd.JobName, "@DateTime", nd.DateTime,
					"@Type", nd.Type, "@AlertListName", nd.AlertListName, "@EmailAddr", nd.EmailAddr, "@Pager", nd.Pager, "@Location", nd.Location,
					"@MessageAlpha", nd.MessageAlpha, "@Additional", nd.Additional, "@FileName", nd.FileName, "@ComputerName", nd.ComputerName,
					"@AttachFileName", nd.AttachFileName, "@ModUser", nd.ModUser);
			}
		}

		public void Delete()
		{
			lock (typeLockObject)
			{
				Write("Delete From Notification Where SeqNbr = @SeqNbr", "@SeqNbr", notifyData.SeqNbr);
			}
		}

		/// <summary>
		/// Deletes every notification of the application.
		/// </summary>
		public void DeleteAll(string appName)
		{
			lock (typeLockObject)
			{
				// Ignores notifyData; the application is given by the argument.
				Write("Delete From Notification Where AppName = @AppName", "@AppName", appName);
			}
		}
	}
}
