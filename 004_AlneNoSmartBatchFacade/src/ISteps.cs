/*
 * Declares the step contract on top of IFacade. Queries return SortedList results of steps by
 * user, in short form, or containing a named item. Actions take a StepData with a dependency name,
 * and the stepAction and changedStep events report activity.
 */
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.DiffEngine;

namespace AlneNo.SmartBatch.Facade
{
    public delegate void StepActionEventHandler(object sender, StepActionEventArgs e);
    public delegate void StepChangedEventHandler(object sender, StepChangedEventArgs e);

    /// <summary>
    /// Interface that defines the required members for the Steps object.
    /// </summary>
    public interface ISteps : IFacade
	{
        SortedList ScheduledStepsByUser(string AppName, string user);
        SortedList ItemsShort(string appName);
        SortedList ContainedInSteps(string AppName, string name);
        void Execute(StepData stepData, string dependencyName);
        /// <summary>
        /// Execute is overloaded by a dependency name or a bool flag.
        /// </summary>
        void Execute(StepData stepData, bool ignoreAll);
        void Hold(StepData stepData, string dependencyName);
        void Resume(StepData stepData, string dependencyName);
        void Remove(StepData stepData, string dependencyName);

        event StepActionEventHandler stepAction;
        event StepChangedEventHandler changedStep;
	}
}
