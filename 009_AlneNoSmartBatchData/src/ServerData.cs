/*
 * Holds settings for one server installation. These are the names of three services with their
 * display names, the database connection string, type, user and password, and the local machine
 * name. Every field starts as an empty string except the database type.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	#region ServerData
	/// <summary>
	/// This class holds basic server information.
	/// </summary>
	[Serializable]
	public class ServerData : IData
	{
		#region Instance Variables
		private string esServiceName = string.Empty;
		private string esServiceDisplayName = string.Empty;
		private string raServiceName = string.Empty;
        private string raServiceDisplayName = string.Empty;
		private string nsServiceName = string.Empty;
		private string nsServiceDisplayName = string.Empty;
		private string esLocation = string.Empty;
		private string connect = string.Empty;
		/// <summary>
		/// Defaults to the name of DbmsName.Access, because an enum's ToString returns the member
		/// name.
		/// </summary>
		private string databaseType = DbmsName.Access.ToString();
		private string databasePassword = string.Empty;
		private string databaseUser = string.Empty;
		private string sqlPrefix = string.Empty;
		#endregion Instance Variables

		//
		// Constructors
		//
		#region Constructors
		/// <summary>
		/// ServerData object constructor
		/// </summary>
		public ServerData()
		{
		}
		#endregion Constructors

		//
		// Accessors
		//
		#region Public Properties
		public string ESComputer
		{
			get
			{
				// Computed on every read from Environment.MachineName, with no backing field. It
				// is therefore never stored or serialized and reports the machine that reads it,
				// including after deserialization.
				return System.Environment.MachineName.ToString();
			}
		}

		public string ESServiceName
		{
			get
			{
				return esServiceName;
			}
			set
			{
				esServiceName = value;
			}
		}
		
		public string ESServiceDisplayName
		{
			get
			{
				return esServiceDisplayName;
			}
			set
			{
				esServiceDisplayName = value;
			}
		}
		
		public string RAServiceName
		{
			get
			{
				return raServiceName;
			}
			set
			{
				// Assigns only when the value differs. For strings the outcome equals a plain
				// assignment, and null is accepted. The other RA and NS setters follow the same
				// pattern.
				if(value != raServiceName)
				{
					raServiceName = value;
				}
			}
		}
		
		public string RAServiceDisplayName
		{
			get
			{
				return raServiceDisplayName;
			}
			set
			{
				if(value != raServiceDisplayName)
				{
					raServiceDisplayName = value;
				}
			}
		}
		public string NSServiceName
		{
			get
			{
				return nsServiceName;
			}
			set
			{
				if(value != nsServiceName)
				{
					nsServiceName = value;
				}
			}
		}

		public string NSServiceDisplayName
		{
			get
			{
				return nsServiceDisplayName;
			}
			set
			{
				if(value != nsServiceDisplayName)
				{
					nsServiceDisplayName = value;
				}
			}
		}

		public string Connect
		{
			get
			{
				return connect;
			}
			set
			{
				// Stored as given, with no validation or trimming.
				connect = value;
			}
		}
		
		public string DatabaseType
		{
			get
			{
				return databaseType;
			}
			set
			{
				databaseType = value;
			}
		}
		
		public string DatabaseUser
		{
			get
			{
				return databaseUser;
			}
			set
			{
				databaseUser = value;
			}
		}
		
		public string DatabasePassword
		{
			get
			{
				return databasePassword;
			}
			set
			{
				databasePassword = value;
			}
		}

		#endregion Public Properties
	}
	#endregion ServerData
}
