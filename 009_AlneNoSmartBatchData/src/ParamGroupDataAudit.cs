/*
 * Flattened copy of a ParamGroupData. The scalar fields are copied through this class's own
 * setters, and the SortedList of parameter objects becomes an ArrayList of names. Copying through
 * ModDate applies DateTimeValue.SetDateTime to the source date again.
 */
using System;
using System.Collections;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class ParamGroupDataAudit : AuditData, IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string name = string.Empty;
		private string newName = string.Empty;
		private string description = string.Empty;

		/// <summary>
		/// Holds strings, not ParamGroupParamData objects. It stays null after the parameterless
		/// constructor.
		/// </summary>
		private ArrayList paramGroupParams;
		#endregion

		#region Constructors

		
		public ParamGroupDataAudit()
		{
		}

		/// <summary>
		/// Name is copied from pgd along with the other group fields.
		/// </summary>
		public ParamGroupDataAudit(ParamGroupData pgd)
		{
			this.AppName = pgd.AppName;
			this.Name = pgd.Name;
			this.Description = pgd.Description;
			this.ModDate = pgd.ModDate;
			this.ModUser = pgd.ModUser;
			this.NewName = pgd.NewName;

			// pgd.ParamGroupParams must be non-null, because foreach over a null list throws
			// NullReferenceException.
			this.ParamGroupParams = new ArrayList();
			// Walks entries in the SortedList's key order, so names come out sorted by key. Each
			// value must be a ParamGroupParamData, or the cast throws InvalidCastException.
			foreach(DictionaryEntry de in pgd.ParamGroupParams)
			{
				ParamGroupParamData pgpd = (ParamGroupParamData) de.Value;
				// This records the ParamName held on each entry.
				this.ParamGroupParams.Add(pgpd.ParamName);
			}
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
		

		public ArrayList ParamGroupParams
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
