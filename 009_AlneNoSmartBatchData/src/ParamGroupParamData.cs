/*
 * Links one named parameter to a parameter group within an application, with audit user and date.
 * ParamGroupDataAudit reads only ParamName from it.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class ParamGroupParamData : AuditData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string name = string.Empty;
		/// <summary>
		/// Defaults to an empty string, so an entry whose ParamName was never set adds an empty
		/// name to an audit list.
		/// </summary>
		private string paramName = string.Empty;
		#endregion

		#region Constructors

		
		public ParamGroupParamData()
		{
		}

		#endregion Constructors

		#region Public Properties

		public string AppName
		{
			get
			{
				return appName;
			}

			set
			{
				appName = value;
			}
		}
		
		public string Name
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}
		}

		public string ParamName
		{
			get
			{
				return paramName;
			}

			set
			{
				paramName = value;
			}
		}
		
		
		
		/// <summary>
		/// The backing fields modUser and modDate come from AuditData. The date setter passes its
		/// value through DateTimeValue.SetDateTime.
		/// </summary>
		public string ModUser
		{
			get
			{
				return modUser;
			}
			set
			{
				modUser = value;
			}
		}
		public DateTime ModDate
		{
			get
			{
				return modDate;
			}
			set
			{
				modDate = DateTimeValue.SetDateTime(value);
			}
		}
		#endregion Public Properties
	}
}
