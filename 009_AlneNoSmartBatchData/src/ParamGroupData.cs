/*
 * Holds one parameter group of an application: its name, a pending new name, a description, its
 * member parameters, and the audit user and date. ParamGroupDataAudit copies it into a flat form
 * and reads each value in ParamGroupParams as a ParamGroupParamData.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Summary description for Param_GroupData.
	/// </summary>
	[Serializable]
	public class ParamGroupData : AuditData, IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string name = string.Empty;
		private string newName = string.Empty;
		private string description = string.Empty;

		/// <summary>
		/// Null until assigned. ParamGroupDataAudit iterates it with no null check and casts every
		/// value to ParamGroupParamData.
		/// </summary>
		private SortedList paramGroupParams;
		#endregion

		#region Constructors

		
		public ParamGroupData()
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

		public string NewName
		{
			get
			{
				return newName;
			}

			set
			{
				newName = value;
			}
		}
		
		

		public string Description
		{
			get
			{
				return description;
			}

			set
			{
				description = value;
			}
		}
		

		public SortedList ParamGroupParams
		{
			get
			{
				return paramGroupParams;
			}

			set
			{
				paramGroupParams = value;
			}
		}
		
		
		/// <summary>
		/// The backing fields modUser and modDate are inherited from AuditData.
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
