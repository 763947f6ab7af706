/*
 * Serializable record pairing a domain and user name with an object type and name inside an
 * application, plus a match value, a description and audit fields; every property is a plain
 * get/set over its own field or a field inherited from AuditData.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class UserObjectAccessData : AuditData, IData
	{
		/// <summary>
		/// All string fields start as String.Empty rather than null, so they can be read before any
		/// assignment.
		/// </summary>
		private string appName = String.Empty;
		private string domainName = String.Empty;
		private string userName = String.Empty;
		private string originalName = String.Empty;
		/// <summary>
		/// ObjectTypes members start at 1, so a new instance holds 0, which names none of them,
		/// until ObjectType is set.
		/// </summary>
		private ObjectTypes objectType;
		private string objectName = String.Empty;
		private string match = String.Empty;
		private string description = String.Empty;
		
		public UserObjectAccessData() : base()
		{
		}

		public string AppName
		{
			get
			{
				return this.appName;
			}
			set
			{
				this.appName = value;
			}
		}

		public string DomainName
		{
			get
			{
				return this.domainName;
			}
			set
			{
				this.domainName = value;
			}
		}

		public string UserName
		{
			get
			{
				return this.userName;
			}
			set
			{
				this.userName = value;
			}
		}

		public string OriginalName
		{
			get
			{
				return this.originalName;
			}
			set
			{
				this.originalName = value;
			}
		}

		public ObjectTypes ObjectType
		{
			get
			{
				return this.objectType;
			}
			set
			{
				this.objectType = value;
			}
		}

		public string ObjectName
		{
			get
			{
				return this.objectName;
			}
			set
			{
				this.objectName = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public string Match
		{
			get
			{
				return this.match;
			}
			set
			{
				this.match = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify user for this UserObjectAccess.
		/// </summary>
		public string ModUser
		{
			get
			{
				return this.modUser;
			}
			set
			{
				this.modUser = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify date for this UserObjectAccess.
		/// </summary>
		public DateTime ModDate
		{
			get
			{
				return this.modDate;
			}
			// The value passes through DateTimeValue.SetDateTime before it is stored, as in the
			// step classes.
			set
			{
				this.modDate = DateTimeValue.SetDateTime(value);
			}
		}
	}
}
