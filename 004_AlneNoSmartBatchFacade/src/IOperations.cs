/*
 * Declares the operation contract on top of IFacade. A query returns the scheduled operations for
 * a user as a SortedList, and actions take an OperationData. Two events report operation actions
 * and changes.
 */
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.DiffEngine;

namespace AlneNo.SmartBatch.Facade
{
    public delegate void OperationActionEventHandler(object sender, OperationActionEventArgs e);
    public delegate void OperationChangedEventHandler(object sender, OperationChangedEventArgs e);

    /// <summary>
    /// Interface that defines the required members for the Operations object.
    /// </summary>
    public interface IOperations : IFacade
    {
        SortedList ScheduledOperationsByUser(string AppName, string user);
        /// <summary>
        /// Hold, Resume and Execute each have a form without a dependency name and a form with one,
        /// and Execute also takes a bool flag. Remove exists only with a dependency name.
        /// </summary>
        void Hold(OperationData operationData);
        void Hold(OperationData operationData, string dependencyName);
        void Resume(OperationData operationData);
        void Resume(OperationData operationData, string dependencyName);
        void Execute(OperationData operationData, bool ignoreAll);
        void Execute(OperationData operationData);
        void Execute(OperationData operationData, string dependencyName);
        void Remove(OperationData operationData, string dependencyName);

        event OperationActionEventHandler operationAction;
        event OperationChangedEventHandler changedOperation;
	}
}
