/*
 * Serializable record tying a domain and user name to a role name, with audit fields from
 * AuditData; unlike the profile and access records it holds no application name.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class UserRoleData : AuditData, IData
	{
		private string domainName = String.Empty;
		private string userName = String.Empty;
		private string roleName = String.Empty;
		
		public UserRoleData() : base()
		{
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

		public string RoleName
		{
			get
			{
				return this.roleName;
			}
			set
			{
				this.roleName = value;
			}
		}

		/// <summary>
		/// Gets/Sets the modify user for this UserRoles.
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
		/// Gets/Sets the modify date for this UserRoles.
		/// </summary>
		public DateTime ModDate
		{
			get
			{
				return this.modDate;
			}
			set
			{
				// Stored exactly as given, without the DateTimeValue.SetDateTime call the step and
				// object-access records make.
				this.modDate = value;
			}
		}
	}
}
