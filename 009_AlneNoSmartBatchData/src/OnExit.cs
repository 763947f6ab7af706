/*
 * Values naming what happens after an exit, kept as integers.
 */
namespace AlneNo.SmartBatch.Data
{
	public enum OnExit
	{
		Continue							= 0,
		NextStep							= 1,
		Stop								= 2,
		StopAndReschedule					= 4
	}
}
