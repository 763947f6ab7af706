using System;
using System.Collections;
using System.Security.Principal;
using System.Threading;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using Xunit;

namespace SmartBatch.Tests.Facade
{
	static class Client
	{
		/// <summary>
		/// The facades check the caller's role through the thread's principal; here it is the
		/// account the server runs under, as on the server's own remoting threads.
		/// </summary>
		public static void SignIn()
		{
			Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(WindowsIdentity.GetCurrent().Name), new string[0]);
		}

		public static string[] Errors(Action action)
		{
			Validation validation = Assert.Throws<Validation>(() => action());
			return (string[])validation.Errors.ToArray(typeof(string));
		}

		/// <summary>
		/// The facades raise their events asynchronously; this waits for the count to arrive.
		/// </summary>
		public static void WaitFor(ArrayList events, int count)
		{
			for (int i = 0; i < 200 && events.Count < count; i++)
			{
				Thread.Sleep(50);
			}
			Assert.Equal(count, events.Count);
		}

		public static OperationData Operation(string appName, string name)
		{
			return new OperationData { AppName = appName, Name = name, Description = "copies " + name, OperationText = "/bin/echo " + name };
		}

		public static StepData Step(string appName, string name, params string[] operations)
		{
			StepData sd = new StepData { AppName = appName, Name = name, Description = "step " + name, StepOperations = new SortedList() };
			foreach (string operation in operations)
				sd.StepOperations.Add(sd.StepOperations.Count, new StepOperationData { AppName = appName, StepName = name, OperationName = operation, SeqNbr = sd.StepOperations.Count });
			return sd;
		}

		public static JobData Job(string appName, string name, params string[] steps)
		{
			JobData jd = new JobData { AppName = appName, Name = name, Description = "job " + name, JobSteps = new SortedList() };
			foreach (string step in steps)
				jd.JobSteps.Add(jd.JobSteps.Count, new JobStepData { AppName = appName, JobName = name, StepName = step, SeqNbr = jd.JobSteps.Count });
			return jd;
		}
	}
}
