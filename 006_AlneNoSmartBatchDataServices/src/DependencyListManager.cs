using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Summary description for DependencyListManager.
	/// </summary>
	public class DependencyListManager
	{
		#region - class variables -

		// singleton
		protected static DependencyListManager dlm;

		// stores a list of the dependencies
		private SortedList dependencyList;

		#endregion

		#region Singleton Access Methods

		/// <summary>
		/// Gets singleton.
		/// </summary>
		public static DependencyListManager Instance()
		{
			// Lazy creation has no lock, so two threads calling at once can each construct an
			// instance.
			if (dlm == null)
			{
				dlm = new DependencyListManager();
			}
			return dlm;
		}

		/// <summary>
		/// Gets the singleton and loads the list from the database.
		/// </summary>
		public static DependencyListManager Instance(string appName)
		{
			if (dlm == null)
			{
				dlm = new DependencyListManager();
			}

			// Reloads on every call, even when the singleton already exists, so each call with an
			// application name replaces the whole cached list with that application's rows.
			dlm.LoadDependsFromDb(appName);
			return dlm;
		}

		#endregion

		/// <summary>
		/// Loads the list of dependencies from the database.
		/// </summary>
		private void LoadDependsFromDb(string appName)
		{
			// Clear and reload run under the list's SyncRoot lock, so readers using the same lock
			// never see a half-filled list. The lock wait is bounded by
			// Database.DefaultLockObjectTimeout.
			using (LockTokenOn lockToken = new SyncLockOn(DependencyList.SyncRoot, "DependencyReader", Database.DefaultLockObjectTimeout).Lock())
			{
				DependencyList.Clear();
				DependencyReader.ReadAllDepends(this, appName);
			}
		}

		#region Access properties

		/// <summary>
		/// readonly access to the dependency list
		/// </summary>
		public SortedList DependencyList
		{
			get
			{
				if (dependencyList == null)
					dependencyList = new SortedList();
				
				return dependencyList;
			}
		}

		#endregion

		#region Access Methods

		/// <summary>
		/// General define of accessor
		/// </summary>
		public DependencyData Item(string appName, string dependencyName)
		{
			// Always queries the database, not the cached DependencyList.
			return DependencyReader.ReadDependencyRow(appName, dependencyName);
		}

		public static SortedList ObjectList(string appName, string objectType, string objectName)
		{
			SortedList dependsObjectList = new SortedList();
			DependencyReader.ReadObjectList(dependsObjectList, appName, objectType, objectName);
			return dependsObjectList;
		}

		public static SortedList DependencyByType(string appName, DependencyTypes dependencyType, string objectType)
		{
			SortedList dependsByTypeList = new SortedList();
			DependencyReader.ReadByType(dependsByTypeList, appName, dependencyType, objectType);
			return dependsByTypeList;
		}

		public static SortedList DependencyByObjectToObject(DependencyData dd)
		{
			SortedList dependsByObjectToObjectList = new SortedList();
			DependencyReader.ReadByObjectToObject(dependsByObjectToObjectList, dd);
			return dependsByObjectToObjectList;
		}

		#endregion

		/// <summary>
		/// Check if a dependency exists in the list of dependencies.
		/// </summary>
		public bool DependsExists(string appName, string name)
		{
			// The key is AppName + Name with no separator, matching the key format used by
			// DependencyReader.
			return DependencyList.ContainsKey(appName + name) ? true : false;
		}

		/// <summary>
		/// Add a dependency to the list.  If it already exists, ignore it.
		/// </summary>
		public void AddToList(DependencyData dependency)
		{
			// The check and the add are not done under the SyncRoot lock used by
			// LoadDependsFromDb.
			if (!DependsExists(dependency.AppName, dependency.Name))
				DependencyList.Add(dependency.AppName + dependency.Name, dependency);
		}

		/// <summary>
		/// Remove a dependency from the list of dependencies if it exists.
		/// </summary>
		public void RemoveFromList(DependencyData dependencyData)
		{
			if (DependsExists(dependencyData.AppName, dependencyData.Name))
				DependencyList.Remove(dependencyData.AppName + dependencyData.Name);

		}
	}
}
