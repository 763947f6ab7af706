/*
 * Carries the id of a notification to newNotification handlers. It is serializable, so it can be
 * passed by value to remote listeners.
 */
using System;
using System.Security.Principal;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Security;

namespace AlneNo.SmartBatch.Facade
{
	/// <summary>Summary description for Notify.</summary>
	[Serializable]
    public class NotificationEventArgs : EventArgs
	{
		#region private
		/// <summary>
		/// Set through Id before the event is raised, and zero until it is assigned.
		/// </summary>
		private int notifyId;
		#endregion
        
        #region public

		/// <summary>
		/// Id
		/// </summary>
		public int Id 
		{
			get
			{
				return notifyId;
			}
			set
			{
				notifyId = value;
			}
		}

		#endregion
	}
}
