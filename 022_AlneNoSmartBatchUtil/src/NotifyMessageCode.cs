namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// Codes that SendToClient writes, by name, to a listening server.
	/// </summary>
	public enum NotifyMessageCode
	{
		SBNT,
		NSStop,
		JobStatusUpdate
	}
}
