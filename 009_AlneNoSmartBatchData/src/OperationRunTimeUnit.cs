/*
 * Whether an operation's run time counts seconds or minutes.
 */
namespace AlneNo.SmartBatch.Data
{
	public enum OperationRunTimeUnit
	{
		Seconds		= 0,
		Minutes		= 1
	}
}
