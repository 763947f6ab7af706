/*
 * Keeps one shared, cached list of operations, keyed by application name joined to operation name,
 * and serves operation rows read through OperationReader. The static Instance overloads create the
 * shared manager on first use. When given an application, or an application and a user, they clear
 * and refill the cached list under a lock on the list's SyncRoot, passing the manager itself to
 * the reader. TodayItems, ScheduledByDate and SpecificComputerItems instead fill and return a new
 * SortedList on each call and leave the cache alone. Item reads a single row from OperationReader
 * rather than from the cache.
 */
using System;
using System.Collections;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	public class OperationListManager
	{

		/// <summary>
		/// Shared by every static entry point; it is created on the first call and not replaced
		/// afterwards.
		/// </summary>
		protected static OperationListManager olm = null;
		private SortedList operationList;

		/// <summary>
		/// Every call reloads the cache, so any caller still holding an earlier result sees the new
		/// contents, because it is the same object.
		/// </summary>
		public static OperationListManager Instance(string appName)
		{
			if (olm == null)
				olm = new OperationListManager();

			olm.LoadOperationsFromDb(appName);
			return olm;
		}

		public static OperationListManager Instance(string appName, string user)
		{
			if (olm == null)
				olm = new OperationListManager();

			olm.LoadOperationsFromDbByUser(appName, user);
			return olm;
		}

		/// <summary>
		/// Returns the manager without loading, so OperationList holds whatever the last load left,
		/// or nothing before any load.
		/// </summary>
		public static OperationListManager Instance()
		{
			if (olm == null)
				olm = new OperationListManager();

			return olm;
		}

		public static SortedList TodayItems(string appName)
		{
			if (olm == null)
				olm = new OperationListManager();

			// A new list on each call, so results from TodayItems are shared neither between
			// callers nor with the cache.
			SortedList todayList = new SortedList();
			olm.LoadOperationsFromDb(todayList, appName);

			return todayList;
		}

		public static SortedList ScheduledByDate(DateTime dateTime)
		{
			if (olm == null)
				olm = new OperationListManager();

			SortedList schedList = new SortedList();
			olm.LoadOperationsFromDb(schedList, dateTime);

			return schedList;
		}

		public static SortedList SpecificComputerItems(string appName)
		{
			if (olm == null)
				olm = new OperationListManager();

			SortedList computerList = new SortedList();
			olm.LoadOperationsSpecificComputersFromDb(computerList, appName);

			return computerList;
		}

		private void LoadOperationsFromDb(SortedList todayList, string appName)
		{
			// This load writes only to the list passed in and takes no lock.
			OperationReader.ReadAllToday(appName, todayList);
		}

		private void LoadOperationsFromDb(string appName)
		{
			// This load locks on the list's SyncRoot, as the other loads do.
			using (new SyncLockOn(OperationList.SyncRoot, "OperationReader", Database.DefaultLockObjectTimeout).Lock())
			{
				// Clearing first makes the cache hold only the rows read for appName; without it,
				// rows from an earlier load would remain.
				OperationList.Clear();
				OperationReader.ReadAllOperations(this, appName);
			}
		}

		private void LoadOperationsFromDbByUser(string appName, string user)
		{
			using (new SyncLockOn(OperationList.SyncRoot, "OperationReader", Database.DefaultCollObjectTimeout).Lock())
			{
				OperationList.Clear();
				OperationReader.ReadAllByUser(this, appName, user);
			}
		}

		private void LoadOperationsFromDb(SortedList schedList, DateTime dateTime)
		{
			// The rows read for dateTime go only into schedList; the cached list is left as it is.
			using (new SyncLockOn(OperationList.SyncRoot, "OperationReader", Database.DefaultCollObjectTimeout).Lock())
			{
				OperationReader.ReadScheduledByDate(schedList, dateTime);
			}
		}

		private void LoadOperationsSpecificComputersFromDb(SortedList computerList, string appName)
		{
			using (new SyncLockOn(OperationList.SyncRoot, "OperationReader", Database.DefaultCollObjectTimeout).Lock())
			{
				OperationReader.ReadAllSpecificComputers(computerList, appName);
			}
		}

		private void LoadOperationsSpecificComputersFromDb(SortedList computerList, string appName, string user)
		{
			using (new SyncLockOn(OperationList.SyncRoot, "OperationReader", Database.DefaultCollObjectTimeout).Lock())
			{
				OperationList.Clear();
				OperationReader.ReadAllByUser(this, appName, user);
			}
		}

		/// <summary>
		/// Created on first access, so reads through this property never return null.
		/// </summary>
		public SortedList OperationList
		{
			get
			{
				if (operationList == null)
				{
					operationList = new SortedList();
				}
				return operationList;
			}
		}

		public OperationData Item(string appName, string operationName)
		{
			return OperationReader.ReadRow(appName, operationName);
		}

		public bool OperationExists(string appName, string name)
		{
			// Keys are the two strings joined with nothing between them, e.g. appName "Billing"
			// and name "Nightly" give "BillingNightly".
			if (!OperationList.ContainsKey(appName + name))
				return false;
			else
				return true;
		}

		public void AddToList(OperationData operation)
		{
			// A second operation with the same key is ignored, so the first one added stays in the
			// list.
			if (!OperationExists(operation.AppName, operation.Name))
				operationList.Add(operation.AppName + operation.Name, operation);
		}

		public void RemoveFromList(OperationData operation)
		{
			// Removing an operation whose key is not present does nothing.
			if (OperationExists(operation.AppName, operation.Name))
				operationList.Remove(operation.AppName + operation.Name);
		}
	}
}
