/*
 * Holds one shared SortedList of computer groups, each carrying its member computers, keyed by
 * AppName joined to the group name. Instance creates and loads the list on the first call; later
 * calls reload it only when getList is true, and otherwise the appName argument has no effect. A
 * load clears the list, has ComputerGroupReader fill it, then fetches each group's computers
 * again. The existence, add and remove methods take the same type lock as Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
namespace AlneNo.SmartBatch.DataServices
{
    ///<!--
    /// <summary>
    /// Manages a SortList of colletions of <see cref="ComputerGroupData"> objects.  
    /// </summary>
    /// <remarks> Provides List and storage management.
    ///           Morphs data from DataSets and uses static ComputerGroupComputerReader methods 
    ///           to obtain the child computers for that ComputerGroup</remarks>
    /// -->
    public class ComputerGroupListManager
    {
        /// <summary>
        /// Monitor locks are re-entrant, so AddToList and RemoveFromList can call
        /// ComputerGroupExists while already holding this lock without deadlocking.
        /// </summary>
        static readonly object typeLockObject = new object();

        // This class
        protected static ComputerGroupListManager cglm = null;
        SortedList computerGroupList = null;

        /// <summary>
        /// Example: Instance("A", false) first loads A's groups; Instance("B", false) then returns
        /// A's list unchanged; Instance("B", true) clears that same object and reloads it with B's
        /// groups.
        /// </summary>
        public static ComputerGroupListManager Instance(string appName, bool getList)
        {
            lock (typeLockObject)
            {
                if (cglm == null)
                {
                    ComputerGroupListManager loaded = new ComputerGroupListManager();
                    loaded.LoadComputerGroupsFromDb(appName);
                    // The shared field is set only after loading succeeds, so if loading throws it
                    // stays null and the next call tries again.
                    cglm = loaded;
                    return cglm;
                }
                else
                    if (getList)
                        cglm.LoadComputerGroupsFromDb(appName);
                return cglm;
            }
        }

        private void LoadComputerGroupsFromDb(string appName)
        {
            // Clear and reload happen while Instance holds the type lock, which readers also take,
            // so readers do not see a half-filled list.
            using (LockToken lh = new SyncLock("ComputerGroupReader", Database.DefaultLockObjectTimeout).Lock())
            {
                // The reader adds rows with SortedList.Add, which throws on duplicate keys, so
                // clearing first is required before every reload.
                ComputerGroupList.Clear();
                ComputerGroupReader.ReadAllComputerGroups(this, appName);
                try
                {
                    foreach (DictionaryEntry dictionaryEntry in ComputerGroupList)
                    {
                        ComputerGroupData computerGroupData = (ComputerGroupData)dictionaryEntry.Value;
                        computerGroupData.Computers = ComputerGroupComputerReader.ReadAllComputerGroupComputers(appName, computerGroupData.Name);
                    }
                    return;
                }
                catch (Exception e)
                {
                    // Any failure propagates to the caller, and groups read before the failure
                    // remain in the list.
                    throw e;
                }
            }
        }
        /// <summary>
        /// Gets the sortlist of type <see cref="ComputerGroupData"/> objects. 
        /// </summary>
        /// <value>SortList of type ComputerGroupData.</value>
        public System.Collections.SortedList ComputerGroupList
        {
            get
            {
                if (computerGroupList == null)
                    computerGroupList = new SortedList();

                return computerGroupList;
            }
        }
        /// <summary>
        /// Goes straight to the database; the cached list is neither consulted nor updated, and
        /// only the named sync lock is taken, not the type lock.
        /// </summary>
        public static ComputerGroupData ReadRow(string appName, string computerGroupName)
        {
            using (LockToken lh = new SyncLock("ComputerGroupReader", Database.DefaultLockObjectTimeout).Lock())
            {
                return ComputerGroupReader.ReadRow(appName, computerGroupName);
            }
        }
        public bool ComputerGroupExists(string appName, string name)
        {
            lock (typeLockObject)
            {
                // Keys are the two strings joined with no separator, for example "Pay" and "Run1"
                // give "PayRun1", which is the same key AddToList and ComputerGroupReader build.
                if (!ComputerGroupList.ContainsKey(appName + name))
                    return false;
                else
                    return true;
            }
        }
        public void AddToList(ComputerGroupData computerGroup)
        {
            lock (typeLockObject)
            {
                if (!ComputerGroupExists(computerGroup.AppName, computerGroup.Name))
                    ComputerGroupList.Add(computerGroup.AppName + computerGroup.Name, computerGroup);
            }
        }
        public void RemoveFromList(ComputerGroupData computerGroup)
        {
            lock (typeLockObject)
            {
                if (ComputerGroupExists(computerGroup.AppName, computerGroup.Name))
                    ComputerGroupList.Remove(computerGroup.AppName + computerGroup.Name);
            }
        }
    }
}
