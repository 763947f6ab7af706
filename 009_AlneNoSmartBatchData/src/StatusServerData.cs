/*
 * Reports the reachability of one server: a ping status and ping time, and a service status, all
 * filled in by the caller. It is a plain serializable holder, outside both the AuditData and IData
 * hierarchies.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	#region StatusServerData
	/// <summary>
	/// This class is used to return information about a server.
	/// </summary>
	[Serializable]
	public class StatusServerData
	{
		#region Instance Variables
		private string computer = string.Empty;
		/// <summary>
		/// Both statuses are free text, empty until set.
		/// </summary>
		private string pingStatus = string.Empty;
		private string scmStatus = string.Empty;
		/// <summary>
		/// A long, zero until set, whose unit is whatever the caller stores.
		/// </summary>
		private long pingTime;
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		/// <summary>
		/// StatusServerData object constructor
		/// </summary>
		public StatusServerData()
		{
		}
		#endregion Constructors

		//
		// Accessors
		//
		#region Public Properties
		public string Computer 
		{
			get
			{
				return computer;
			}
			set
			{
				computer = value;
			}
		}		

		public string PingStatus 
		{
			get
			{
				return pingStatus;
			}
			set
			{
				pingStatus = value;
			}
		}		

		public string ScmStatus 
		{
			get
			{
				return scmStatus;
			}
			set
			{
				scmStatus = value;
			}
		}		
		
		public long PingTime 
		{
			get
			{
				return pingTime;
			}
			set
			{
				pingTime = value;
			}
		}
		#endregion Public Properties
	}
	#endregion StatusServerData
}
