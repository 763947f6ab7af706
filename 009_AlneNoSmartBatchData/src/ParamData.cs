/*
 * Holds one named parameter of an application as a serializable property object. It keeps the
 * parameter's value, its ParamTypes kind, the names of validate and format methods, and Validate
 * and Hide flags, with audit fields inherited from AuditData.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class ParamData : AuditData, IData
	{
		# region Private Members
		
		private string appName = String.Empty;
		private string name = String.Empty;
		private string newName = String.Empty;
		private string description = String.Empty;
		/// <summary>
		/// The value is kept as a string whatever ParamType says; nothing here converts it or
		/// checks it against the type.
		/// </summary>
		private string paramValue = String.Empty;
		private ParamTypes paramType;
		private string validateMethod = String.Empty;
		private string formatMethod = String.Empty;
		private bool validate;
		private bool hide;


		# endregion

		public ParamData()
		{
			// Empty Constructor
		}

		#region Properties

		public String AppName
		{
			get { return appName; }
			set { appName = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string NewName
		{
			get { return newName; }
			set	{ newName = value; }
		}		

		public string Description
		{
			get{ return description; }
			set{ description = value; }
		}

		public string ParamValue
		{
			get	{ return paramValue; }
			set	{ paramValue = value; }
		}


		public ParamTypes ParamType
		{
			get { return paramType; }
			set { paramType = value; }
		}

		
		/// <summary>
		/// ValidateMethod and FormatMethod hold method names only. Nothing in this class calls
		/// those methods or consults Validate before storing ParamValue.
		/// </summary>
		public string ValidateMethod
		{
			get { return validateMethod; }
			set { validateMethod = value; }
		}

		
		public string FormatMethod
		{
			get { return formatMethod; }
			set { formatMethod = value; }
		}

		
		public bool Validate
		{
			get { return validate; }
			set { validate = value; }
		}

		
		public bool Hide
		{
			get { return hide; }
			set { hide = value; }
		}

		public string ModUser 
		{
			get{ return modUser; }
			set{ modUser = value; }
		}

		public DateTime ModDate 
		{
			get{ return modDate; }
			set{ modDate = DateTimeValue.SetDateTime(value); }
		}

		# endregion


	}
}
