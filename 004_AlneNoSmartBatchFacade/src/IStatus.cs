/*
 * Declares the status contract. Items returns a SortedList per application and, optionally, per
 * user, and Item finds one entry by computer, application, object type and name. Each action
 * method takes a StatusData, and LastStatusChange and statusChanged report changes.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.DataServices;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Unlike the other handlers here, this delegate carries no event arguments, only the sender.
    /// </summary>
    public delegate void StatusChangedEventHandler(object sender);

    /// <summary>
    /// Interface that defines the required members for the Status object.
    /// </summary>
    public interface IStatus
    {
        SortedList Items(string appName);
        SortedList Items(string appName, string userName);
        StatusData Item(string computerName, string appName, string objectType, string objectName);
        DateTime LastStatusChange { get; }

        void RemoveStatusEntry(StatusData statusData);
        void Remove(StatusData statusData);
        void Hold(StatusData statusData);
        void Resume(StatusData statusData);
        void Execute(StatusData statusData);
        void ExecuteIgnoreDependencies(StatusData statusData);
        void Update(StatusData statusData);
        void UpdateStatus(StatusData statusData);
        void UpdateToStatusValue(StatusData statusData);
        void Clear();

        event StatusChangedEventHandler statusChanged;
    }
}
