/*
 * One specific date attached to a named schedule of an application, with a type value.
 * ScheduleData keeps these as values in its SpecificDates list.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Summary description for Specific_DateData.
	/// </summary>
	[Serializable]
	public class SpecificDateData : IData
	{
		#region Instance Variables
		private string appName = string.Empty;
		private string schedName = string.Empty;
		private DateTime date;
		private RunOnDateType type;
		#endregion

		//
		// Accessors
		//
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

		public string SchedName
		{
			get
			{
				return schedName;
			}

			set
			{
				schedName = value;
			}
		}

		
		public DateTime Date
		{
			get
			{
				return date;
			}

			set
			{
				// Passes through DateTimeValue.SetDateTime. Unlike SpecificTimeData, this setter
				// clears no part of the time.
				date = DateTimeValue.SetDateTime(value);
			}
		}
		
		
		
		public RunOnDateType Type
		{
			get
			{
				return type;
			}

			set
			{
				type = value;
			}
		}

		#endregion Public Properties
	}
}
