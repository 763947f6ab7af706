using System;
namespace AlneNo.SmartBatch.Util {
/// <summary>
/// Summary description for IBM.
/// </summary>
public struct IBM {
	/// <summary>
	/// returns the date/time as a string.
	/// </summary>
	public static string ToTimeStamp (DateTime Value) {
		return String.Format("{0}-{1:0#}-{2:0#}-{3:0#}.{4:0#}.{5:0#}.{6:000000}",
			Value.Year, Value.Month,   Value.Day,  Value.Hour, Value.Minute, Value.Second, Value.Millisecond * 1000);
	}
} // end struct.
} // namespace
