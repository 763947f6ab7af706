/*
 * Declares the schedule contract on top of IFacade: adding, updating and advancing a ScheduleData
 * each return a DateTime, and the changedSchedule event reports changes.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.DataServices;
using AlneNo.SmartBatch.Security;
using AlneNo.SmartBatch.DiffEngine;

namespace AlneNo.SmartBatch.Facade
{
    public delegate void ScheduleChangedEventHandler(object sender, ScheduleChangedEventArgs e);

    /// <summary>
    /// Interface that defines the required members for the Schedules object.
    /// </summary>
    public interface ISchedules : IFacade
    {
        DateTime UpdateEx(ScheduleData scheduleData);
        DateTime AddEx(ScheduleData scheduleData);
        /// <summary>
        /// The three overloads differ in what comes with the schedule: a completion flag, an
        /// explicit start date, or nothing.
        /// </summary>
        DateTime UpdateNextRunDate(ScheduleData scheduleData, bool completed);
        DateTime UpdateNextRunDate(ScheduleData scheduleData, DateTime startDate);
        DateTime UpdateNextRunDate(ScheduleData scheduleData);

        event ScheduleChangedEventHandler changedSchedule;
    }
}
