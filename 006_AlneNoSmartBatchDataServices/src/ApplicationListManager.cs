/*
 * Holds the applications read from the database in a SortedList keyed by application name, behind
 * one shared instance. Instance creates that instance on first call and, on every call, clears and
 * refills the list under a static lock, so callers see the current table at the cost of one query
 * each.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
    /// <summary>
    /// This class will manage the list of application(s) in the application.
    /// </summary>
    public class ApplicationListManager
    {
        private static object typeLockObject = new Object();
        /// <summary>
        /// Shared instance, null until the first Instance call creates it.
        /// </summary>
        protected static ApplicationListManager appListMgr = null;
        private System.Collections.SortedList appList;

        public static ApplicationListManager Instance()
        {
            lock(typeLockObject)
            {
                if (appListMgr == null)
                {
                    appListMgr = new ApplicationListManager();
                }

                // Clearing before the reload stops names deleted from the table from lingering in
                // the list.
                appListMgr.ApplicationList.Clear();
                appListMgr.LoadApplicationsFromDb();

                return appListMgr;
            }
        }
        
        private void LoadApplicationsFromDb()
        {
            ApplicationReader.ReadAllApplications(this, "");
        }
        
        /// <summary>
        /// Created on first access, so callers never get null.
        /// </summary>
        public System.Collections.SortedList ApplicationList
        {
            get
            {
                if (appList == null)
                {
                    appList = new System.Collections.SortedList();
                }
                
                return appList;
            }
        }
        
        /// <summary>
        /// Returns null for an unknown name; a null name makes SortedList throw
        /// ArgumentNullException.
        /// </summary>
        public ApplicationData Item(string Name)
        {
            if (!ApplicationList.ContainsKey(Name))
            {
                return null;
            }
            
            return (ApplicationData)ApplicationList[Name];
        }
        
        public bool ApplicationExists(string name)
        {         
            if (!ApplicationList.ContainsKey(name))
            {
                return false;
            }
            
            return true;
        }
 
        /// <summary>
        /// A second entry with an AppName already in the list is ignored, so the first one added is
        /// kept.
        /// </summary>
        public void AddToList(ApplicationData appData)
        {           
            if (!ApplicationExists(appData.AppName))
            {
                ApplicationList.Add(appData.AppName, appData);
            }
        }
        
        public void RemoveFromList(ApplicationData appData)
        {
            if (ApplicationExists(appData.AppName))
            {
                ApplicationList.Remove(appData.AppName);
            }
        }		
    }
}
