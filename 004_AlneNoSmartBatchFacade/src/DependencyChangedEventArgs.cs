using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.Facade
{
	#region DependencyChangedEventArgs
	/// <summary>
	/// DependencyChangedEventArgs contains the arguments for the changedDependency event for the DependencyChangedEventHandler.
	/// </summary>
	[Serializable]
	public class DependencyChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Marked Serializable so these args can be passed to remote listeners; every field type
		/// must stay serializable for that to work.
		/// </summary>
		private DependencyData dependencyData;
		private string user;
		private EventChangedTypes eventChangedType;

		/// <summary>
		/// Gets and sets the DependencyData object.
		/// </summary>
		public DependencyData DependencyData
		{
			get { return dependencyData; }
			set { dependencyData = value;}
		}

		/// <summary>
		/// Gets and sets the event changed type.
		/// </summary>
		public EventChangedTypes EventChangedType
		{
			get { return eventChangedType; }
			set { eventChangedType = value;}
		}

		/// <summary>
		/// Gets and sets the Dependency user.
		/// </summary>
		public string User
		{
			get { return user; }
			set { user = value;}
		}
	}
	#endregion DependencyChangedEventArgs
}
