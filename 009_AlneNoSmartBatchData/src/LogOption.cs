/*
 * Flag enums for when entries are logged and to which logs.
 */
namespace AlneNo.SmartBatch.Data
{
	[System.Flags]
	public enum LogOption
	{
		LogOnStart		= 1,
		LogOnSuccess	= 2,
		LogOnFailure	= 4,
		LogOnInfo		= 5
	}

	[System.Flags]
	public enum LogLocation
	{
		WindowsEventLog	= 1,
		SmartBatchLog	= 2,
		CustomLog		= 4
	}
}
