/*
 * Exercises the Operations, Steps and Jobs facades, built in-process, against the shared database.
 * Each test takes a unique application name, adds objects through the facades, and checks the
 * errors raised as Validation or ApplicationException. Facade events are collected into
 * synchronized lists, and Client.WaitFor polls those lists before any assertion on them. The
 * Database collection runs these tests one after another with the other classes in that
 * collection.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using SmartBatch.Tests.DataServices;
using Xunit;

namespace SmartBatch.Tests.Facade
{
	[Collection("Database")]
	public class OperationJobStepTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test sets the principal on its own
		/// thread before it calls a facade.
		/// </summary>
		public OperationJobStepTests()
		{
			Client.SignIn();
		}

		[Fact]
		public void OperationsAreKeptAndTheServerHearsOfEachChangeAndAction()
		{
			// A unique application name keeps rows from other runs and tests out of the Items
			// results and the emptiness checks below.
			string appName = Db.Unique("App");
			Operations operations = new Operations();
			// The handlers run on other threads, so both lists are wrapped with
			// ArrayList.Synchronized before the handlers are attached.
			ArrayList changes = ArrayList.Synchronized(new ArrayList());
			ArrayList actions = ArrayList.Synchronized(new ArrayList());
			// Changes are compared in arrival order, while actions are only checked with Contains,
			// so their order is never asserted.
			operations.changedOperation += (sender, e) => changes.Add(e.EventChangedType + " " + e.OperationData.Name);
			operations.operationAction += (sender, e) => actions.Add(e.Action + " " + e.OperationName);

			operations.Add(Client.Operation(appName, "Copy"));
			// One Validation carries both messages, name first and then operation text. The GetMsg
			// arguments must match the facade's own, so any change to its limits changes this
			// expectation.
			Assert.Equal(new[] { Msg.GetMsg(1001, "Name", "32"), Msg.GetMsg(1001, "Operation", "2048") },
				Client.Errors(() => operations.Add(new OperationData { AppName = appName, Description = "nameless" })));
			// Adding a name that already exists in the same application raises
			// ApplicationException, not Validation.
			Assert.Throws<ApplicationException>(() => operations.Add(Client.Operation(appName, "Copy")));

			OperationData od = (OperationData)operations.Item(appName, "Copy");
			od.Description = "copies again";
			operations.Update(od);
			// Items is keyed by the application name joined to the object name, here appName +
			// "Copy".
			Assert.Equal("copies again", ((OperationData)operations.Items(appName)[appName + "Copy"]).Description);

			// Execute with true is heard as the action ExecuteOverrideDependenies, as the
			// assertions below show.
			operations.Execute(od, true);
			operations.Hold(od, "files");
			// Remove only raises an action, while Delete takes the row away and raises the third
			// change.
			operations.Remove(od);
			operations.Delete(od);
			Assert.Empty(operations.Items(appName));

			// Exactly three changes arrive: Execute, Hold and Remove raise actions only, and the
			// refused Adds above raise nothing.
			Client.WaitFor(changes, 3);
			Assert.Equal(new object[] { "Add Copy", "Update Copy", "Delete Copy" }, changes.ToArray());
			Client.WaitFor(actions, 3);
			Assert.Contains("ExecuteOverrideDependenies Copy", actions.ToArray());
			Assert.Contains("Hold Copy", actions.ToArray());
			Assert.Contains("Remove Copy", actions.ToArray());
		}

		[Fact]
		public void JobsAndStepsHoldTheirItemsAndAreNotDeletedWhileUsed()
		{
			string appName = Db.Unique("App");
			Operations operations = new Operations();
			Steps steps = new Steps();
			Jobs jobs = new Jobs();
			ArrayList actions = ArrayList.Synchronized(new ArrayList());
			// Each action is recorded as its name, the job and StepSeqNbr, which lets the restart
			// step be checked below.
			jobs.jobAction += (sender, e) => actions.Add(e.Action + " " + e.JobName + " " + e.StepSeqNbr);
			operations.Add(Client.Operation(appName, "Copy"));
			operations.Add(Client.Operation(appName, "Zip"));
			steps.Add(Client.Step(appName, "Load", "Copy", "Zip"));

			// A job with no steps is refused with a single message.
			Assert.Equal(new[] { Msg.GetMsg(72, "Job", "Job Step") }, Client.Errors(() => jobs.Add(Client.Job(appName, "Nightly"))));
			JobData jd = Client.Job(appName, "Nightly", "Load");
			jobs.Add(jd);
			// The contained-in lookups return maps keyed by application plus owner name.
			// OperationContainedInJobs looks through a job's steps, so Zip is found in Nightly
			// only by way of Load.
			Assert.True(jobs.OperationContainedInJobs(appName, "Zip").ContainsKey(appName + "Nightly"));
			Assert.True(jobs.StepContainedInJobs(appName, "Load").ContainsKey(appName + "Nightly"));
			Assert.True(steps.ContainedInSteps(appName, "Copy").ContainsKey(appName + "Load"));
			// StepOperations is a SortedList keyed by the sequence numbers that Client.Step gave,
			// so index 1 holds the second listed operation.
			Assert.Equal("Zip", ((StepOperationData)((StepData)steps.Item(appName, "Load")).StepOperations.GetByIndex(1)).OperationName);

			// Deleting an object that is still used is refused with a message naming it and its
			// user. An operation names its step, and a step names its job.
			Assert.Equal(new[] { Msg.GetMsg(146, "Zip", "Load") }, Client.Errors(() => operations.Delete(operations.Item(appName, "Zip"))));
			Assert.Equal(new[] { Msg.GetMsg(146, "Load", "Nightly") }, Client.Errors(() => steps.Delete(new StepData { AppName = appName, Name = "Load" })));
			// A dependency on the job blocks its deletion in the same way. It is deleted again at
			// once so the job can be removed at the end.
			new Dependency().Add(new DependencyData { AppName = appName, Name = "after", Description = "after copy", ObjectType = "Job", ObjectName = "Nightly", DependencyType = DependencyTypes.ObjectToObject, CompObjectType = "Operation", CompObjectName = "Copy", Enabled = true });
			Assert.Equal(new[] { Msg.GetMsg(149, "Nightly", "after") }, Client.Errors(() => jobs.Delete(jd)));
			new Dependency().Delete(new Dependency().Item(appName, "after"));

			// RestartStepSeqNbr travels with the execute request and comes back as the event's
			// StepSeqNbr, giving "Execute Nightly 1".
			jd.RestartStepSeqNbr = 1;
			jobs.Execute(jd, "files");
			Client.WaitFor(actions, 1);
			Assert.Equal("Execute Nightly 1", actions[0]);

			// The job goes first, because the step cannot be deleted while Nightly still uses it.
			jobs.Delete(new JobData { AppName = appName, Name = "Nightly" });
			steps.Delete(new StepData { AppName = appName, Name = "Load" });
			Assert.Null(jobs.Item(appName, "Nightly"));
			Assert.Empty(steps.Items(appName));
		}
	}
}
