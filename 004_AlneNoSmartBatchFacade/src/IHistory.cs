/*
 * Declares the history contract: five Items overloads return SortedList results, each adding
 * filters such as list type, object type and name, a date specifier with a date, or domain and
 * user, while Add, the delete methods and GetApplicationLogFile take HistoryData, an ArrayList or
 * an application name.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.DiffEngine;

namespace AlneNo.SmartBatch.Facade
{
    /// <summary>
    /// Interface that defines the required members for the History object.
    /// </summary>
    public interface IHistory
	{
        SortedList Items(string appName, string inTypes);
        SortedList Items(string appName, HistoryListType listType, string objectType, string objectName, string inTypes);
        SortedList Items(string appName, HistoryListType listType, string objectType, string objectName, string inTypes, string domainName, string userName);
        /// <summary>
        /// The date overloads pair a HistoryDateSpecifier with one DateTime rather than a start and
        /// end range.
        /// </summary>
        SortedList Items(string appName, string objectType, string objectName, HistoryDateSpecifier dateSpecifier, DateTime dateTime, string inTypes);
        SortedList Items(string appName, string objectType, string objectName, HistoryDateSpecifier dateSpecifier, DateTime dateTime, string inTypes, string domainName, string userName);
        void Add(HistoryData history);
        void DeleteNotification(string appName);
        void DeleteAll(string appName);
        /// <summary>
        /// Only this delete method bounds removal by both a start and an end date.
        /// </summary>
        void DeleteAllInRange(string appName, DateTime startDate, DateTime endDate);
        void DeleteList(ArrayList historyList);
        FileInfoData GetApplicationLogFile(HistoryData historyData);
    }
}
