/*
 * Holds one notification recipient's settings. It keeps an email, pager and alternate address,
 * each with its own EmailMessageFormat, and three flags for the channels that are switched on. It
 * also keeps two DateTime values per weekday (the BTime and ETime sets), a days-available number
 * and an enabled flag. Every setter stores its value as given except ModDate, which passes through
 * DateTimeValue.SetDateTime; the audit fields come from AuditData.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable]
	public class OperatorData : AuditData, IData
	{

		#region Private Members

				
		private string appName =  String.Empty;
		private string name = String.Empty;
		private string originalName = String.Empty;
		/// <summary>
		/// The three channel flags are independent, so any number of them, including none, can be
		/// on at once. Setting a flag does not require the matching address to be filled in.
		/// </summary>
		private bool notifyByEmail;
		private bool notifyByPager;
		private bool notifyByMsgr;
		private string emailAddress = String.Empty;
		/// <summary>
		/// Each address has its own format field, so the email, pager and alternate addresses can
		/// use different formats. All three formats start at the enum's zero value.
		/// </summary>
		private EmailMessageFormat emailFormat;
		private string pagerEmailAddress = String.Empty;
		private EmailMessageFormat pagerFormat;
		private string altEmailAddress = String.Empty;
		private EmailMessageFormat alternateEmailFormat;
		private string domain = String.Empty;
		private string location = String.Empty;
		/// <summary>
		/// A plain int that starts at 0. Nothing in this class interprets it or relates it to the
		/// per-day time fields.
		/// </summary>
		private int daysAvailable = 0;
		/// <summary>
		/// These fourteen DateTime fields, two for each day from Sunday to Saturday, start at
		/// DateTime.MinValue. Their setters store the whole value, date part included, without
		/// DateTimeValue.SetDateTime.
		/// </summary>
		private DateTime notifySunBTime;
		private DateTime notifyMonBTime;
		private DateTime notifyTueBTime;
		private DateTime notifyWedBTime;
		private DateTime notifyThuBTime;
		private DateTime notifyFriBTime;
		private DateTime notifySatBTime;
		private DateTime notifySunETime;
		private DateTime notifyMonETime;
		private DateTime notifyTueETime;
		private DateTime notifyWedETime;
		private DateTime notifyThuETime;
		private DateTime notifyFriETime;
		private DateTime notifySatETime;
		private bool enabled;

		
		
		#endregion

		public OperatorData()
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

		
		public string OriginalName
		{
			get { return originalName; }
			set { originalName = value; }
		}

		
		public bool NotifyByEmail
		{
			get{ return notifyByEmail; }
			set	{ notifyByEmail = value; }
		}
		

		public bool NotifyByPager
		{
			get{ return notifyByPager; }
			set	{ notifyByPager = value; }
		}
		
		public bool NotifyByMsgr
		{
			get{ return notifyByMsgr; }
			set	{ notifyByMsgr = value; }
		}
				
		public string EmailAddress
		{
			get	{ return emailAddress; }
			set	{ emailAddress = value; }
		}

		public EmailMessageFormat EmailFormat 
		{
			get { return emailFormat; }
			set { emailFormat = value; }
		}


		public string PagerEmailAddress
		{
			get	{ return pagerEmailAddress; }
			set	{ pagerEmailAddress = value; }
		}

		public EmailMessageFormat PagerFormat
		{
			get	{ return pagerFormat; }
			set	{ pagerFormat = value; }
		}

		public string AlternateEmailAddress
		{
			get	{ return altEmailAddress; }
			set	{ altEmailAddress = value; }
		}

		public EmailMessageFormat AlternateEmailFormat
		{
			get	{ return alternateEmailFormat; }
			set	{ alternateEmailFormat = value; }
		}

		public string Domain
		{
			get	{ return domain; }
			set	{ domain = value; }
		}

		public string Location
		{
			get	{ return location; }
			set	{ location = value; }
		}

		public int DaysAvailable
		{
			get	{ return daysAvailable; }
			set	{ daysAvailable = value; }
		}

		/// <summary>
		/// Like every weekday time property below, the setter keeps the full DateTime it is given.
		/// It does not check that a day's BTime comes before its ETime.
		/// </summary>
		public DateTime NotifySunBTime
		{
			get	{ return notifySunBTime; }
			set	{ notifySunBTime = value; }
		}
		public DateTime NotifyMonBTime
		{
			get	{ return notifyMonBTime; }
			set	{ notifyMonBTime = value; }
		}

		public DateTime NotifyTueBTime
		{
			get	{ return notifyTueBTime; }
			set	{ notifyTueBTime = value; }
		}

		public DateTime NotifyWedBTime
		{
			get	{ return notifyWedBTime; }
			set	{ notifyWedBTime = value; }
		}
		public DateTime NotifyThuBTime
		{
			get	{ return notifyThuBTime; }
			set	{ notifyThuBTime = value; }
		}


		public DateTime NotifyFriBTime
		{
			get	{ return notifyFriBTime; }
			set	{ notifyFriBTime = value; }
		}
		public DateTime NotifySatBTime
		{
			get	{ return notifySatBTime; }
			set	{ notifySatBTime = value; }
		}
		public DateTime NotifySunETime
		{
			get	{ return notifySunETime; }
			set	{ notifySunETime = value; }
		}
		public DateTime NotifyMonETime
		{
			get	{ return notifyMonETime; }
			set	{ notifyMonETime = value; }
		}
		public DateTime NotifyTueETime
		{
			get	{ return notifyTueETime; }
			set	{ notifyTueETime = value; }
		}


		public DateTime NotifyWedETime
		{
			get	{ return notifyWedETime; }
			set	{ notifyWedETime = value; }
		}
		public DateTime NotifyThuETime
		{
			get	{ return notifyThuETime; }
			set	{ notifyThuETime = value; }
		}
		public DateTime NotifyFriETime
		{
			get	{ return notifyFriETime; }
			set	{ notifyFriETime = value; }
		}
		public DateTime NotifySatETime
		{
			get	{ return notifySatETime; }
			set	{ notifySatETime = value; }
		}
	
		/// <summary>
		/// False on a new object, until a caller sets it.
		/// </summary>
		public bool Enabled
		{
			get	{ return enabled; }
			set	{ enabled = value; }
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
