namespace AlneNo.SmartBatch.Data
{
	/// <summary>
	/// Marks a data object that the facades add, update and delete, and that the queues carry.
	/// </summary>
	public interface IData
	{
	}
}
