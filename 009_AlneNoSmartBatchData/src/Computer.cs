namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Enumerated values for a computer status.
	/// </summary>
	public enum ComputerStatus
	{
		/// <summary>
		/// Zero is the default for a new computer.
		/// </summary>
		Ok							= 0,
		Error						= 1
	}

	/// <summary>
	/// Enumerated values for a server type.
	/// </summary>
	public enum ServerType
	{
		ExecutiveServer				= 0,
		RemoteAgent					= 1
	}
}
