/*
 * Keeps one shared NotifyListManager whose NotifyList mirrors the Notification table. Each
 * Instance call reloads the whole table under a timed lock on the list's SyncRoot, clearing the
 * list first. Each row becomes a NotifyData keyed by SeqNbr.
 */
using System;
using System.Collections;
using System.Data;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// One shared instance; its NotifyList holds the waiting notifications (table Notification),
	/// read on each Instance call, keyed by SeqNbr so the oldest comes first.
	/// </summary>
	public class NotifyListManager : Reader
	{
		static Database db = Database.SB32Database();
		protected static NotifyListManager nlm = null;
		private SortedList notifyList;

		public static NotifyListManager Instance()
		{
			if (nlm == null)
				nlm = new NotifyListManager();

			// Readers that lock the same SyncRoot do not see the list half reloaded.
			using (new SyncLockOn(nlm.NotifyList.SyncRoot, "NotifyReader", Database.DefaultCollObjectTimeout).Lock())
			{
				// Cleared before reading, so rows deleted from the table since the last call drop
				// out of the list.
				nlm.NotifyList.Clear();
				foreach (DataRow dr in db.Read("Select * From Notification").Rows)
				{
					NotifyData nd = Populate(dr);
					// SortedList.Add throws on a duplicate key, so each row's SeqNbr must be
					// unique; entries are ordered by it.
					nlm.NotifyList.Add(nd.SeqNbr, nd);
				}
			}
			return nlm;
		}

		private static NotifyData Populate(DataRow dr)
		{
			NotifyData nd = new NotifyData();
			nd.SeqNbr = SetField(nd.SeqNbr, dr["SeqNbr"]);
			nd.AppName = SetField(nd.AppName, dr["AppName"]);
			nd.OperationName = SetField(nd.OperationName, dr["OperationName"]);
			nd.StepName = SetField(nd.StepName, dr["StepName"]);
			nd.JobName = SetField(nd.JobName, dr["JobName"]);
			nd.DateTime = SetField(nd.DateTime, dr["DateTime"]);
			// Type is passed through SetField with 0 as the current value and then cast, so the
			// stored number must match a NotificationType value.
			nd.Type = (NotificationType)SetField(0, dr["Type"]);
			nd.AlertListName = SetField(nd.AlertListName, dr["AlertListName"]);
			nd.EmailAddr = SetField(nd.EmailAddr, dr["EmailAddr"]);
			nd.Pager = SetField(nd.Pager, dr["Pager"]);
			nd.Location = SetField(nd.Location, dr["Location"]);
			nd.MessageAlpha = SetField(nd.MessageAlpha, dr["MessageAlpha"]);
			nd.Additional = SetField(nd.Additional, dr["Additional"]);
			nd.FileName = SetField(nd.FileName, dr["FileName"]);
			nd.ComputerName = SetField(nd.ComputerName, dr["ComputerName"]);
			nd.AttachFileName = SetField(nd.AttachFileName, dr["AttachFileName"]);
			nd.ModUser = SetField(nd.ModUser, dr["ModUser"]);
			return nd;
		}

		public SortedList NotifyList
		{
			get
			{
				if (notifyList == null)
				{
					notifyList = new SortedList();
				}
				return notifyList;
			}
		}
	}
}
