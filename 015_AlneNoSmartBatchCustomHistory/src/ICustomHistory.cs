/*
 * A contract for recording one history event with its job context and message.
 */
using System;

using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.CustomHistory
{
	interface ICustomHistory
	{
        void Write(Guid eventId, string operationName, string stepName, string jobName, HistoryEvents historyEvent, string message);
	}
}
