using System;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>
	/// Raised when a Computer Group is added/deleted or updated
	/// </summary>
	[Serializable]
	public class ComputerGroupChangedEventArgs : EventArgs
	{
        //variable to hold Computer Group Data
		private ComputerGroupData computerGroupData;
        //variable to hold Event Changed Types
		private EventChangedTypes eventChangedType;

		/// <summary>
		/// Get and Set the Computer Group Data
		/// </summary>
		public ComputerGroupData ComputerGroupData
		{
			// Both fields keep their defaults until the raiser sets them. Notify in the facade
			// sets both before the event is raised.
			get{return computerGroupData;}
			set{computerGroupData = value;}
		}
		/// <summary>
		/// Get and Set the Event Change Type
		/// </summary>
		public EventChangedTypes EventChangedType
		{
			get{return eventChangedType;}
			set{eventChangedType = value;}
		}
	}
}
