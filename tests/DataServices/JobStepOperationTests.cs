/*
 * Tests jobs, steps and operations with their child rows. Job and step rows are written by one
 * writer, and their ordered children by another. Callers replace children by deleting them and
 * writing the new set. The tests check the reverse lookups that find which jobs and steps use a
 * step or an operation, and the time stamps written when runs start and complete.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;
using Xunit;

namespace SmartBatch.Tests.DataServices
{
	[Collection("Database")]
	public class JobStepOperationTests
	{
		[Fact]
		public void JobIsAddedUpdatedReadListedAndDeletedWithItsSteps()
		{
			string appName = Db.Unique("App");
			JobData jd = Job(appName, "Nightly", "Load", "Report");
			JobWriter.Write(jd, true);
			// Steps are written separately from the job row.
			JobStepWriter.Write(jd.JobSteps);
			Assert.Throws<ApplicationException>(() => JobWriter.Write(jd, true));

			JobData read = JobReader.ReadRow(appName, "Nightly");
			Assert.Equal("night run", read.Description);
			// Steps are keyed by SeqNbr, so index 1 is the second step given, Report.
			Assert.Equal("Report", ((JobStepData)read.JobSteps.GetByIndex(1)).StepName);

			jd.Description = "late run";
			// Replacing steps takes three calls: update the job, delete its old steps, then write
			// the new list.
			jd.JobSteps = Job(appName, "Nightly", "Report").JobSteps;
			JobWriter.Write(jd, false);
			JobStepWriter.Delete(jd);
			JobStepWriter.Write(jd.JobSteps);
			read = (JobData)JobListManager.Instance(appName).JobList[appName + "Nightly"];
			Assert.Equal("late run", read.Description);
			Assert.Single(read.JobSteps);
			// Finds the jobs that use a step, keyed by application name plus job name. Load is no
			// longer used, so its lookup is empty.
			Assert.True(JobListManager.ContainedInSteps(appName, "Report").ContainsKey(appName + "Nightly"));
			Assert.Empty(JobListManager.ContainedInSteps(appName, "Load"));

			JobWriter.Delete(jd);
			// Steps are removed through their own writer, so none are left in JobStep.
			JobStepWriter.Delete(jd);
			Assert.Null(JobReader.ReadRow(appName, "Nightly"));
			Assert.Equal(0, Db.Count("JobStep", appName));
		}

		[Fact]
		public void StepHoldsItsOperationsInOrderAndIsFoundByWhatUsesIt()
		{
			string appName = Db.Unique("App");
			StepData sd = new StepData();
			sd.AppName = appName;
			sd.Name = "Load";
			sd.Description = "load files";
			sd.ParallelMode = true;
			sd.StepOperations = new SortedList();
			foreach (string name in new string[] { "Copy", "Unzip" })
			{
				StepOperationData sod = new StepOperationData();
				sod.AppName = appName;
				sod.StepName = "Load";
				sod.OperationName = name;
				// SeqNbr counts up from 0 in the order given, and it is also the SortedList key,
				// so that order is kept.
				sod.SeqNbr = sd.StepOperations.Count;
				sd.StepOperations.Add(sod.SeqNbr, sod);
			}
			StepWriter.Write(sd, true);
			StepOperationWriter.Write(sd.StepOperations);
			JobData jd = Job(appName, "Nightly", "Load");
			JobWriter.Write(jd, true);
			JobStepWriter.Write(jd.JobSteps);

			StepData read = StepReader.ReadRow(appName, "Load");
			Assert.True(read.ParallelMode);
			Assert.Equal("Unzip", ((StepOperationData)read.StepOperations.GetByIndex(1)).OperationName);
			// The list manager built with false leaves StepOperations null, while ReadRow loads
			// them.
			Assert.Null(((StepData)StepListManager.Instance(appName, false).StepList[appName + "Load"]).StepOperations);
			Assert.True(StepListManager.ContainedInSteps(appName, "Unzip").ContainsKey(appName + "Load"));
			// Unzip reaches the job Nightly only through the step Load, so this lookup goes
			// through both levels.
			Assert.True(JobListManager.ContainedInJobs(appName, "Unzip").ContainsKey(appName + "Nightly"));
			Assert.Equal("Nightly", StepReader.ReadExistsInJob(sd));
			Assert.Equal("Load", OperationReader.ReadExistsInStep(new OperationData { AppName = appName, Name = "Copy" }));

			StepOperationWriter.Delete(sd);
			StepWriter.Delete(sd);
			Assert.Null(StepReader.ReadRow(appName, "Load"));
			Assert.Equal(0, Db.Count("StepOper", appName));
		}

		[Fact]
		public void OperationIsWrittenAndItsStartAndCompletionAreStamped()
		{
			string appName = Db.Unique("App");
			OperationData od = new OperationData();
			od.AppName = appName;
			od.Name = "Copy";
			od.Description = "copy files";
			od.OperationText = "/bin/cp a b";
			od.LogTo = LogLocation.SmartBatchLog | LogLocation.CustomLog;
			od.Priority = System.Diagnostics.ProcessPriorityClass.High;
			OperationWriter.Write(od, true);
			od.Retries = 3;
			OperationWriter.Write(od, false);
			OperationData read = OperationReader.ReadRow(appName, "Copy");
			Assert.Equal("/bin/cp a b", read.OperationText);
			Assert.Equal(3, read.Retries);
			Assert.Equal(LogLocation.SmartBatchLog | LogLocation.CustomLog, read.LogTo);
			Assert.Equal(System.Diagnostics.ProcessPriorityClass.High, read.Priority);

			StepData sd = new StepData { AppName = appName, Name = "Load" };
			StepWriter.Write(sd, true);
			JobData jd = Job(appName, "Nightly");
			JobWriter.Write(jd, true);
			// One second early, so a stamp rounded to whole seconds still compares as not before
			// it.
			DateTime before = DateTime.Now.AddSeconds(-1);
			OperationWriter.UpdateStartedTime(appName, "Copy");
			StepWriter.UpdateCompletedTime(appName, "Load");
			JobWriter.UpdateStartedTime(appName, "Nightly");
			JobWriter.UpdateCompletedTime(appName, "Nightly");
			Assert.True(OperationReader.ReadRow(appName, "Copy").DateTime >= before);
			Assert.True(StepReader.ReadRow(appName, "Load").CompletedDateTime >= before);
			Assert.True(JobReader.ReadRow(appName, "Nightly").DateTime >= before);
			Assert.True(JobReader.ReadRow(appName, "Nightly").CompletedDateTime >= before);

			OperationWriter.Delete(od);
			Assert.Equal(0, Db.Count("Operation", appName));
		}

		/// <summary>
		/// Used by other test classes too. It builds an enabled job whose steps get SeqNbr 0, 1, 2
		/// and so on in the order given.
		/// </summary>
		internal static JobData Job(string appName, string name, params string[] steps)
		{
			JobData jd = new JobData();
			jd.AppName = appName;
			jd.Name = name;
			jd.Description = "night run";
			jd.Enabled = true;
			jd.ModUser = "tester";
			jd.JobSteps = new SortedList();
			foreach (string step in steps)
			{
				JobStepData jsd = new JobStepData();
				jsd.AppName = appName;
				jsd.JobName = name;
				jsd.StepName = step;
				jsd.SeqNbr = jd.JobSteps.Count;
				jd.JobSteps.Add(jsd.SeqNbr, jsd);
			}
			return jd;
		}
	}
}
