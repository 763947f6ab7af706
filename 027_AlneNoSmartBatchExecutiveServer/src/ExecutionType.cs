/*
 * Names the execution kinds; values 1 to 3 overlap, so they are not bit flags.
 */
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Facade;

namespace AlneNo.SmartBatch.ExecutiveServer
{
	internal enum ExecutionType
	{
		Scheduled = 0x0000001,
		Dependency = 0x0000002
		,
		OnDemand = 0x0000003
	}
}
