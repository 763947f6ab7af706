using System;
using System.Collections;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes the operations of a step (table StepOper).
	/// </summary>
	public class StepOperationWriter : TableWriter
	{
		private static object typeLockObject = new object();

		/// <summary>
		/// Inserts every StepOperationData of the list.
		/// </summary>
		public static void Write(SortedList stepOperations)
		{
			lock (typeLockObject)
			{
				foreach (DictionaryEntry de in stepOperations)
				{
					StepOperationData sod = (StepOperationData)de.Value;
					new StepOperationWriter().Write("Insert Into StepOper (AppName, StepName, OperationName, SeqNbr, ModUser, ModDate) Values (@AppName, @StepName, @OperationName, @SeqNbr, @ModUser, @ModDate)",
						"@AppName", sod.AppName, "@StepName", sod.StepName, "@OperationName", sod.OperationName, "@SeqNbr", sod.SeqNbr, "@ModUser", sod.ModUser, "@ModDate", DateTime.Now);
				}
			}
		}

		/// <summary>
		/// Deletes all operations of the step.
		/// </summary>
		public static void Delete(StepData sd)
		{
			lock (typeLockObject)
			{
				new StepOperationWriter().Write("Delete From StepOper Where AppName = @AppName And StepName = @StepName", "@AppName", sd.AppName, "@StepName", sd.Name);
			}
		}
	}
}
