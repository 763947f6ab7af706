using System.Collections;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	public class ParamGroupListManager
	{
		protected static ParamGroupListManager pglm;

		protected static bool optimizeParams;

		static ParamGroupListManager()
		{
			// bool.Parse throws FormatException on any value other than "true" or "false"
			// (case-insensitive), which surfaces as a TypeInitializationException on first use of
			// the class.
			optimizeParams = bool.Parse(Configuration.GetStringAppSetting("OptimizeParameters","false"));
		}

		public static ParamGroupListManager Instance()
		{
			if (pglm == null)
			{
				pglm = new ParamGroupListManager();
			}
			return pglm;
		}

		/// <summary>
		/// When caching is off, or a refresh was requested, every call rebuilds the shared instance
		/// from the database; the cached copy is reused only when OptimizeParameters is true.
		/// </summary>
		public static ParamGroupListManager Instance(string appName)
		{
			if (refreshParams || !optimizeParams || pglm == null)
			{
				MyTrace.WriteInfo("Loading parameter groups and parameters in each group.");
				ParamGroupListManager loaded = new ParamGroupListManager();
				loaded.LoadParamGroupsFromDb(appName);
				pglm = loaded;
				MyTrace.WriteInfo("Loaded parameter groups and parameters in each group.");
				refreshParams = false;
			}
			return pglm;
		}

		/// <summary>
		/// The refresh flag is static, so setting it here also affects the next call from any other
		/// caller until a reload clears it.
		/// </summary>
		public static ParamGroupListManager Instance(string appName, bool refreshParameters)
		{
			refreshParams = refreshParameters;
			return Instance(appName);
		}

		/// <summary>
		/// With caching on, the group is taken from the all-groups list, so the cached list always
		/// holds every group; otherwise just the one group is loaded.
		/// </summary>
		public static ParamGroupListManager Instance(string appName, string name)
		{
			if (optimizeParams)
				return Instance(appName);
			if (refreshParams || !optimizeParams || pglm == null)
			{
				MyTrace.WriteInfo("Loading parameter groups and parameters in each group.");
				ParamGroupListManager loaded = new ParamGroupListManager();
				loaded.LoadParamGroupsFromDb(appName, name);
				pglm = loaded;
				refreshParams = false;
				MyTrace.WriteInfo("Loaded parameter groups and parameters in each group.");
			}
			return pglm;
		}


		public static ParamGroupListManager Instance(string appName, string name, bool refreshParms)
		{
			refreshParams = refreshParms;
			return Instance(appName, name);
		}

		private static bool refreshParams;

		private SortedList paramGroupList;

		private void LoadParamGroupsFromDb(string appName) 
		{
			// Each load fills its own new list, which the Instance overloads share once it is full.
			using (LockTokenOn lockToken = new SyncLockOn(ParamGroupList.SyncRoot, typeof(ParamGroupReader).Name, Database.DefaultLockObjectTimeout).Lock()) 
			{
				// clear out any param groups that are there
				ParamGroupList.Clear();
				ParamGroupReader.ReadAllParamGroups(this,appName);
				foreach (DictionaryEntry de in ParamGroupList) 
				{
					ParamGroupData pgd = (ParamGroupData) de.Value;
					// Parameters are read one group at a time after the groups themselves, so
					// loading N groups takes N+1 queries.
					pgd.ParamGroupParams = ParamGroupParamReader.ReadAllParamGroupParams(pgd.AppName, pgd.Name);
				}
			}
		}

		// Load a specific ParamGroup and all its parameters.
		private void LoadParamGroupsFromDb(string appName, string name) 
		{
			using (LockTokenOn lockToken = new SyncLockOn(ParamGroupList.SyncRoot, typeof(ParamGroupReader).Name, Database.DefaultLockObjectTimeout).Lock()) 
			{
				// clear out any param groups that are there
				ParamGroupList.Clear();
				ParamGroupData pgd = ParamGroupReader.ReadRow(appName, name);
				// ReadRow never returns null, so a group that was not found is still added under
				// its AppName+Name with empty fields.
				if (pgd != null) 

				{
					AddToList(pgd);
					pgd.ParamGroupParams = ParamGroupParamReader.ReadAllParamGroupParams(pgd.AppName, pgd.Name);
				}
			}
		}

		public SortedList ParamGroupList 
		{
			get 
			{
				if(paramGroupList == null) 
				{
					paramGroupList = new SortedList();
				}
				return paramGroupList;
			}
		}

		// Since the instance does not contain a parameter list, then we will refer directly 
		// to the database to obtain parameter group data.
		public ParamGroupData Item(string appName, string name)
		{
			return ParamGroupReader.ReadRow(appName, name);
		}

		public bool ParamGroupExists(string appName, string name)
		{
			// Keys are plain AppName+Name concatenations, so "AB"+"C" and "A"+"BC" map to the same
			// entry.
			if (!ParamGroupList.ContainsKey(appName+name))
			{
				return false;
			}
			return true;
		}

		public void AddToList(ParamGroupData paramGroup)
		{
			if (!ParamGroupExists(paramGroup.AppName, paramGroup.Name))
			{
				ParamGroupList.Add(paramGroup.AppName+paramGroup.Name, paramGroup);
			}
		}

		public void RemoveFromList(ParamGroupData paramGroupData)
		{
			if (ParamGroupExists(paramGroupData.AppName, paramGroupData.NewName))
			{
				ParamGroupList.Remove (paramGroupData.AppName+paramGroupData.NewName); 
			}
		}
	}
}
