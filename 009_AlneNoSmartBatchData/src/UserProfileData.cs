/*
 * Serializable profile of an account within an application and domain: its account type, a new
 * name, a password, user flags, an EditConfirmation flag set and two colour values, plus audit
 * fields inherited from AuditData.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class UserProfileData : AuditData, IData
	{
		private string	appName			=	String.Empty;
		private string	domainName		=	String.Empty;
		private string	account			=	String.Empty;
		/// <summary>
		/// Defaults to AccountTypes.User, the member valued 0.
		/// </summary>
		private AccountTypes accountType;
		private string	newName			=	String.Empty;
		/// <summary>
		/// Held as the string it is given; the class does nothing further with it.
		/// </summary>
		private string	password		=	String.Empty;
		private int userFlags;
		/// <summary>
		/// Starts at 0, with no EditConfirmation flag set; flags combine, so Add | Delete is 1 | 4
		/// = 5.
		/// </summary>
		private EditConfirmation editConfirm;
		/// <summary>
		/// Colours are plain integers; the class places no range on them.
		/// </summary>
		private int foreColor;
		private int backAltColor;
		
		public UserProfileData() : base()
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

		public string Account
		{
			get
			{
				return this.account;
			}
			set
			{
				this.account = value;
			}
		}

		public AccountTypes AccountType
		{
			get
			{
				return this.accountType;
			}
			set
			{
				this.accountType = value;
			}
		}

		public string NewName
		{
			get
			{
				return this.newName;
			}
			set
			{
				this.newName = value;
			}
		}

		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				this.password = value;
			}
		}

		public int UserFlags
		{
			get
			{
				return this.userFlags;
			}
			set
			{
				this.userFlags = value;
			}
		}

		public EditConfirmation EditConfirm
		{
			get
			{
				return this.editConfirm;
			}
			set
			{
				this.editConfirm = value;
			}
		}

		public int ForeColor
		{
			get
			{
				return this.foreColor;
			}
			set
			{
				this.foreColor = value;
			}
		}

		public int BackAltColor
		{
			get
			{
				return this.backAltColor;
			}
			set
			{
				this.backAltColor = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the modify user for this UserProfile.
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
		/// Gets/Sets the modify date for this UserProfile.
		/// </summary>
		public DateTime ModDate
		{
			get
			{
				return this.modDate;
			}
			set
			{
				// Stored exactly as given; unlike UserObjectAccessData.ModDate it does not go
				// through DateTimeValue.SetDateTime.
				this.modDate = value;
			}
		}
	}
}
