using System;
using System.Collections;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// Writes the steps of a job (table JobStep).
	/// </summary>
	public class JobStepWriter : TableWriter
	{
		private static object typeLockObject = new object();

		/// <summary>
		/// Inserts every JobStepData of the list.
		/// </summary>
		public static void Write(SortedList jobSteps)
		{
			lock (typeLockObject)
			{
				foreach (DictionaryEntry de in jobSteps)
				{
					JobStepData jsd = (JobStepData)de.Value;
					new JobStepWriter().Write("Insert Into JobStep (AppName, JobName, StepName, SeqNbr, ModUser, ModDate) Values (@AppName, @JobName, @StepName, @SeqNbr, @ModUser, @ModDate)",
						"@AppName", jsd.AppName, "@JobName", jsd.JobName, "@StepName", jsd.StepName, "@SeqNbr", jsd.SeqNbr, "@ModUser", jsd.ModUser, "@ModDate", DateTime.Now);
				}
			}
		}

		/// <summary>
		/// Deletes all steps of the job.
		/// </summary>
		public static void Delete(JobData jd)
		{
			lock (typeLockObject)
			{
				new JobStepWriter().Write("Delete From JobStep Where AppName = @AppName And JobName = @JobName", "@AppName", jd.AppName, "@JobName", jd.Name);
			}
		}
	}
}
