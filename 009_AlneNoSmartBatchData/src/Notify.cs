/*
 * Flags for when notifications go out, and email body formats.
 */
namespace AlneNo.SmartBatch.Data
{
	[System.Flags]
	public enum NotifyOption
	{
		NotifyOnStart	= 1,
		NotifyOnSuccess	= 2,
		NotifyOnFailure	= 4
	}

	public enum EmailMessageFormat
	{
		Text = 0,
		Html = 1
	}
}
