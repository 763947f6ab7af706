using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Process-wide cache of alerts keyed by AppName+Name, each carrying its operator lists.
	/// </summary>
	public class AlertListManager
	{
		protected static AlertListManager alm;

		/// <summary>
		/// Returns the shared instance without loading anything; the list stays empty until
		/// Instance(appName) is called.
		/// </summary>
		public static AlertListManager Instance()
		{
			// The null check is not locked, so two threads calling at once can each create an
			// instance.
			if(alm == null)
			{
				alm = new AlertListManager();
			}
			return alm;
		}

		public static  AlertListManager Instance (string appName)
		{  
			if (alm == null)
			{
				alm = new AlertListManager();
			}
			
			// Clearing and reloading happen under the list's SyncRoot lock so other holders of the
			// lock never see a half-loaded list.
			using(LockTokenOn ltOn = new SyncLockOn(alm.AlertList.SyncRoot, "AlertReader", Database.DefaultCollObjectTimeout).Lock())
			{		
				alm.AlertList.Clear();
				alm.LoadAlertsFromDb(appName);
				return alm;
			}
		}

		private void LoadAlertsFromDb(string appName)
		{
			try
			{
				AlertReader.ReadAllAlerts(this, appName);
				
				// Operators are read per alert after all alerts are in, one query per alert.
				foreach (DictionaryEntry de in AlertList)
				{
					AlertData alertData = (AlertData)de.Value;	
					alertData.AlertOperators = AlertOperatorReader.ReadAllAlertOperators(alertData.AppName, alertData.Name);	
				}
			
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
				AlertList.Clear();
				throw;
			}
		}

		// To save a lot of troube in the future, make sure this gets initialized before being assigned.
		private SortedList alertList;

		public SortedList AlertList
		{
			get 
	        {
	            if(alertList == null)
				{
					alertList = new SortedList();		
				}		 
		        return alertList;
	        }
		}

		/// <summary>
		/// Return the requested alert from the specified name
		/// </summary>
		/// <param name="appName">Application Name</param>
		/// <param name="alertName">Alert name to get</param>
		/// <returns>Returns the requested AlertData</returns>
		public AlertData Item(string appName, string alertName)
		{
			if (!AlertList.ContainsKey(appName + alertName))
			{
				return null;
			}
			return (AlertData)AlertList[appName + alertName];
		}

		/// <summary>
		/// True if the alert exists in the list
		/// </summary>
		/// <param name="appName">Application Name</param>
		/// <param name="name">Alert to be searched for.</param>
		/// <returns></returns>
		public bool AlertExists(string appName, string name)
		{
			// Uses the same concatenated AppName+Name key as the loader.
			if (!AlertList.ContainsKey(appName + name))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Add an AlertData to the current list if it is not in it
		/// </summary>
		/// <param name="alert">AlertData instance to be added to the list</param>
		public void AddToList(AlertData alert)
		{
			if (!AlertExists(alert.AppName, alert.Name))
			{
				AlertList.Add(alert.AppName+alert.Name, alert);
			}
		}

		/// <summary>
		/// Remove the Alert from our currently stored list
		/// </summary>
		/// <param name="alert">AlertData to be removed from our list</param>
		public void RemoveFromList(AlertData alert)
		{
			// Removes by OriginalName so a renamed alert drops its old cache entry.
			if (AlertExists(alert.AppName, alert.OriginalName))
			{
				AlertList.Remove(alert.AppName+alert.OriginalName);
			}
		}
	}
}
