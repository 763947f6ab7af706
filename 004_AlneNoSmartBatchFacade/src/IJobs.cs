/*
 * Declares the job contract on top of IFacade. Queries return SortedList results of jobs by user,
 * or of jobs containing a named operation or step. Actions take a JobData plus either a dependency
 * name or an ignore flag. Two events, each with its own delegate type, report job actions and
 * changes.
 */
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.DiffEngine;

namespace AlneNo.SmartBatch.Facade
{
    public delegate void JobActionEventHandler(object sender, JobActionEventArgs e);
    public delegate void JobChangedEventHandler(object sender, JobChangedEventArgs e);

    /// <summary>
    /// Interface that defines the required members for the Jobs object.
    /// </summary>
    public interface IJobs : IFacade
	{
        SortedList ScheduledJobsByUser(string AppName, string user);
        SortedList OperationContainedInJobs(string AppName, string name);
        SortedList StepContainedInJobs(string AppName, string name);
        void Execute(JobData jobData, bool ignoreAll);
        /// <summary>
        /// Execute is overloaded by a bool flag or a dependency name, and the other actions exist
        /// only with a dependency name.
        /// </summary>
        void Execute(JobData jobData, string dependencyName);
        void Hold(JobData jobData, string dependencyName);
        void Resume(JobData jobData, string dependencyName);
        void Remove(JobData jobData, string dependencyName);

        event JobActionEventHandler jobAction;
        event JobChangedEventHandler changedJob;
    }
}
