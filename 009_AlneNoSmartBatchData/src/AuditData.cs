/*
 * Base for the data classes: internal fields for the modifying user and date, which each subclass
 * exposes through its own ModUser and ModDate properties.
 */
using System;

namespace AlneNo.SmartBatch.Data
{
	[Serializable()]
	public class AuditData
	{
		internal string modUser = String.Empty;
		internal DateTime modDate = ScheduleData.LowDate;
	}
}
