/*
 * Keeps one process-wide cache of archive records keyed by application name. Instance(appName)
 * stores the name in a static field, clears the cache under a lock and reloads it with the single
 * record ArchiveReader returns for that name, so right after that call the list holds at most one
 * entry. The parameterless Instance only creates the manager and loads nothing. AddToList and
 * RemoveFromList ignore duplicate or missing keys instead of throwing.
 */
using System.Collections.Generic;
using System.Collections;
using System.Data.SqlClient;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
    public class ArchiveListManager
    {
        protected static ArchiveListManager archiveListMgr;
        private SortedList archiveList = null;
        /// <summary>
        /// Set by Instance(string) and read by LoadArchivesFromDb; the parameterless Instance
        /// leaves it as it was.
        /// </summary>
        static string appName;
        public static ArchiveListManager Instance()
        {
            if (archiveListMgr == null)
                archiveListMgr = new ArchiveListManager();

            return archiveListMgr;
        }
        public static ArchiveListManager Instance(string appName)
        {
            ArchiveListManager.appName = appName;
            if (archiveListMgr == null)
                archiveListMgr = new ArchiveListManager();
            // Clear and reload run while holding the list's SyncRoot, so another caller using the
            // same lock sees either the old list or the reloaded one.
            using (LockTokenOn lh = new SyncLockOn(archiveListMgr.ArchiveList.SyncRoot, "ArchiveReader", Database.DefaultLockObjectTimeout).Lock())
            {
                archiveListMgr.ArchiveList.Clear();
                archiveListMgr.LoadArchivesFromDb();
                return archiveListMgr;
            }
        }
        private void LoadArchivesFromDb()
        {
                ArchiveData archiveData = ArchiveReader.ReadArchive(appName);
                if (archiveData != null)
                    AddToList(archiveData);
        }
        public System.Collections.SortedList ArchiveList
        {
            get
            {
                if (archiveList == null)
                    archiveList = new SortedList();
                return archiveList;
            }
        }
        /// <summary>
        /// Unknown names give null rather than an exception.
        /// </summary>
        public ArchiveData Item(string Name)
        {
            if (!ArchiveList.ContainsKey(Name))
                return null;
            else
                return (ArchiveData)ArchiveList[Name];
        }
        public bool ArchiveExists(string name)
        {
            if (!ArchiveList.ContainsKey(name))
                return false;
            else
                return true;
        }

        /// <summary>
        /// The key is AppName, so a second record with the same AppName is silently dropped.
        /// </summary>
        public void AddToList(ArchiveData archiveData)
        {
            if (!ArchiveExists(archiveData.AppName))
                ArchiveList.Add(archiveData.AppName, archiveData);
        }
        public void RemoveFromList(ArchiveData archiveData)
        {
            if (ArchiveExists(archiveData.AppName))
                ArchiveList.Remove(archiveData.AppName);
        }
    }

    }
