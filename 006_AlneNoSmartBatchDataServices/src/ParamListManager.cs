/*
 * Keeps one process-wide SortedList of ParamData keyed by AppName followed by Name, filled from
 * the database by ParamReader and then adjusted by AddToList and RemoveFromList.
 */
using System.Collections;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	public sealed class ParamListManager
	{
		private static ParamListManager plm;
		private SortedList paramList;

		/// <summary>
		/// Reloads the list from the database on every call, dropping what was cached; Instance()
		/// without a name returns the same object with no load.
		/// </summary>
		public static ParamListManager Instance(string appName) {
			if (plm == null) 
				plm = new ParamListManager();
			plm.LoadParamsFromDb(appName);
			return plm;
		}
		public static ParamListManager Instance() {
			if (plm == null) 
				plm = new ParamListManager();
			return plm;
		}

		private void LoadParamsFromDb(string appName)	{
			// Clears and refills while holding a lock on the list's SyncRoot with the database's
			// default timeout, so code taking that lock never sees a half-filled list.
			using (LockTokenOn lockToken = new SyncLockOn(ParamList.SyncRoot, "ParamRead", Database.DefaultLockObjectTimeout).Lock()) { 
				ParamList.Clear();
				ParamReader.ReadAllParams(this, appName);
				
				foreach (DictionaryEntry items in ParamList) { 
					ParamData pd = (ParamData) items.Value;
				}
			}
		}
		/// <summary>
		/// The ParamList.
		/// </summary>
		public SortedList ParamList {
			get {
				if (paramList == null) { 
					paramList = new SortedList();
				}
				return paramList;
			}
		}
		/// <summary>
		/// Gets a param from the database not from the list.
		/// </summary>
		public ParamData Item(string appName, string paramName) {
			return ParamReader.ReadRow(appName, paramName);
		}

		/// <summary>
		/// Checks containsKey
		/// </summary>
		public bool ParamExists(string appName, string name) {
			// Keys are plain concatenation, so app "Batch" with param "Size" is stored and looked
			// up under "BatchSize".
			if (!this.ParamList.ContainsKey(appName + name)) { 
				return false;
			} else { 
				return true;
			}
		}
		/// <summary>
		/// Adds to list if not there.
		/// </summary>
		public void AddToList(ParamData param) {
			if (!this.ParamExists(param.AppName, param.Name)) { 
				this.ParamList.Add(param.AppName + param.Name, param);
			}
		}
		/// <summary>
		/// Remove from list if there.
		/// </summary>
		public void RemoveFromList(ParamData param) {
			if (this.ParamExists(param.AppName, param.Name)) {
				this.ParamList.Remove(param.AppName + param.Name);
			}
		}
	}
}
