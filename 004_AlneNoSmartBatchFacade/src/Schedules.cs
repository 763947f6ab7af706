/*
 * Gives remote callers read and write access to stored schedules, including their specific run
 * dates and times, and recomputes their next run dates. Add, Update and Delete check the caller's
 * roles through Authorize, then validate through ScheduleValidate. ScheduleValidate appends
 * messages to this instance's shared errors list, and any message makes the facade throw
 * Validation. Writes run inside a lock token taken on a ScheduleListManager instance under the
 * name "Schedule". Updates raise changedSchedule asynchronously to each subscribed handler,
 * carrying the record in a ScheduleChangedEventArgs, and a handler whose invocation throws is
 * unsubscribed.
 */
namespace AlneNo.SmartBatch.Facade
{
	using System;
	using System.Collections;
	using System.Runtime.Remoting;
	using System.Runtime.Serialization;
	using System.Security.Principal;
	using System.Threading;		

	using AlneNo.SmartBatch.Data;
	using AlneNo.SmartBatch.DataServices;
	using AlneNo.SmartBatch.Security;
	using AlneNo.SmartBatch.Util;

	/// <summary>
	/// Schedule constructs all the classes which make up the Facade pattern.
	/// </summary>
	public class Schedules : MarshalByRefObject, ISchedules
	{
		/// <summary>
		/// Returning null gives the remoted object an unlimited lease, so remoting never
		/// disconnects it for inactivity.
		/// </summary>
		public override object InitializeLifetimeService() 
		{
			return null;
		}

		#region PUBLIC INTERFACE
        /// <summary>
        /// Returns the schedule list that ScheduleListManager holds for appName. Any exception is
        /// traced and swallowed, so on failure the caller gets null rather than an error.
        /// </summary>
        public SortedList Items(string appName)
        {			
			Authorize.CheckSecurity(Roles.All);
			SortedList sl = null;
            try
			{
                sl = ScheduleListManager.Instance(appName).ScheduleList;
			}
            catch ( Exception e )
            {
                MyTrace.WriteLineError(e.ToString());
            }

            return sl;
		}

        /// <summary>
        /// Unlike Items, this reads the row through ScheduleReader, and exceptions from the read
        /// reach the caller.
        /// </summary>
        public IData Item(string appName, string name) 
        {
			Authorize.CheckSecurity(Roles.All);

            // This will read all the columns for the row.
			return ScheduleReader.ReadRow(appName, name);
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Dispose(bool) does nothing yet, so suppressing finalization only skips a finalizer call
		/// that would also do nothing.
		/// </summary>
		public void Dispose() 
		{
			Dispose( true );
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) 
		{
			// none yet
		}
		#endregion


		#region NOTIFY
        // Whenever an update is done, we want to notify 
        // each listner that one of the table items has changed.
        // If the notify fails, then the listner is assumed to be dead
        // and is removed from the multicastdelegates target list.
        private void Notify(ScheduleData scheduleData)
        {
            ScheduleChangedEventArgs e = new ScheduleChangedEventArgs();
            e.ScheduleData = scheduleData;
            // Every notification raised in this class is marked Update, including those sent from
            // the UpdateNextRunDate overloads.
            e.EventChangedType = EventChangedTypes.Update;
            OnEventScheduleChanged(e);
        }

		#endregion
		#region ADD

        /// <summary>
        /// Inserts the schedule row, passing true where UpdateSched passes false. It then replaces
        /// the specific dates and times, writing new sets only when they are non-empty. The lock is
        /// taken on the parameterless ScheduleListManager instance, while UpdateSched locks the
        /// instance for sd.AppName.
        /// </summary>
        private void AddSched(ScheduleData sd)
		{
			// Checked again here as well as in the callers. A call through AddEx therefore needs a
			// role found in both sets, meaning Administrators or Operators.
			Authorize.CheckSecurity( new string[]{Roles.Administrators, Roles.Operators, Roles.EndUser} );

			using( LockTokenOn lockToken = new SyncLockOn(ScheduleListManager.Instance(), "Schedule", Database.DefaultLockObjectTimeout).Lock() )
			{
				ScheduleWriter.Write(sd, true);

                // Existing dates are deleted before writing, so re-adding a schedule replaces
                // stale dates instead of merging with them.
                SpecificDateWriter.Delete(sd);
                if (sd.SpecificDates != null && sd.SpecificDates.Count > 0)
                {
                    SpecificDateWriter.Write(sd.SpecificDates);
                }

                SpecificTimesWriter.Delete(sd);
                if (sd.SpecificTimes != null && sd.SpecificTimes.Count > 0)
                {
                    SpecificTimesWriter.Write(sd.SpecificTimes);
                }
            }
		}

		/// <summary>
		/// Casting to ScheduleData throws InvalidCastException for any other IData type. Validate
		/// also fills a blank ModUser from the current principal, which is why the audit entry
		/// after the write can name the user. If validation or the write throws, no audit entry is
		/// made.
		/// </summary>
		public void Add(IData scheduleData)
		{
			Authorize.CheckSecurity( new string[]{Roles.Administrators, Roles.Operators, Roles.EndUser} );

            ScheduleData sd = (ScheduleData)scheduleData;
            this.Validate(sd);
            AddSched(sd);
            Audit.WriteToAudit(HistoryEvents.AuditAdd, sd.AppName, sd.SchedName, "Schedule", sd.ModUser);

		}

        /// <summary>
        /// Same steps as Add, but restricted to Administrators and Operators. It returns
        /// NextRunDate as it stands on the record after the write.
        /// </summary>
        public DateTime AddEx(ScheduleData scheduleData)
        {
            Authorize.CheckSecurity(new string[] { Roles.Administrators, Roles.Operators });

            ScheduleData sd = (ScheduleData)scheduleData;
            this.Validate(sd);
            AddSched(sd);
            Audit.WriteToAudit(HistoryEvents.AuditAdd, sd.AppName, sd.SchedName, "Schedule", sd.ModUser);

            return sd.NextRunDate;
        }
		#endregion

		#region DELETE
		/// <summary>
		/// DeleteValidate rejects the delete while an operation, step or job still names this
		/// schedule. Inside the lock the code removes the row, its specific dates and times, and
		/// any runbook entries whose object is this schedule, then audits. Delete raises no
		/// changedSchedule event, so listeners hear only about updates.
		/// </summary>
		public void Delete(IData scheduleData)
		{
			Authorize.CheckSecurity(new string[]{Roles.Administrators, Roles.Operators, Roles.EndUser});

            ScheduleData sd = (ScheduleData)scheduleData;
            DeleteValidate(sd);

			using( LockTokenOn lockToken = new SyncLockOn(ScheduleListManager.Instance(), "Schedule", Database.DefaultLockObjectTimeout).Lock() )
			{
				ScheduleWriter.Delete(sd);
                SpecificDateWriter.Delete(sd);
                SpecificTimesWriter.Delete(sd);

                // Runbook entries are matched by object name, the type "Schedule" and the
                // application name, so only this schedule's entries go.
                Runbooks rb = new Runbooks();
                RunbookData rbData = new RunbookData();
                rbData.ObjectName = sd.SchedName;
                rbData.ObjectType = "Schedule";
                rbData.AppName = sd.AppName;
                rb.Delete(rbData);

                Audit.WriteToAudit(HistoryEvents.AuditDelete, sd.AppName, sd.SchedName, "Schedule", sd.ModUser);
			}
		}
		#endregion

		#region UPDATE

        /// <summary>
        /// Specific dates and times are always deleted, then rewritten whenever their collections
        /// are non-null, even if empty, unlike AddSched's non-empty test. Listeners are notified
        /// while the lock is held, and the audit is written after it is released.
        /// </summary>
        private void UpdateSched(ScheduleData sd)
        {
            Authorize.CheckSecurity(new string[] { Roles.Administrators, Roles.Operators, Roles.EndUser });

            Validate(sd);
            // The old row must be read before ScheduleWriter.Write. Otherwise WriteAuditChange
            // would compare the new values with themselves.
            ScheduleData sdOld = ScheduleReader.ReadRow(sd.AppName, sd.SchedName);
            using (LockTokenOn lockToken = new SyncLockOn(ScheduleListManager.Instance(sd.AppName), "Schedule", Database.DefaultLockObjectTimeout).Lock())
            {
                ScheduleWriter.Write(sd, false);

                SpecificDateWriter.Delete(sd);
                SpecificTimesWriter.Delete(sd);
                if (sd.SpecificDates != null)
                {
                    SpecificDateWriter.Write(sd.SpecificDates);
                }
                if (sd.SpecificTimes != null)
                {
                    SpecificTimesWriter.Write(sd.SpecificTimes);
                }

                Notify(sd);
            }

            Audit.WriteAuditChange( FacadeUrl.Schedules, sdOld, sd );
        }
		/// <summary>
		/// Has no role check of its own; UpdateSched performs it.
		/// </summary>
		public void Update(IData scheduleData)
		{
			ScheduleData sd = (ScheduleData)scheduleData;
            UpdateSched(sd);
        }

        public DateTime UpdateEx(ScheduleData scheduleData)
        {
            ScheduleData sd = scheduleData;
            UpdateSched(sd);

			return sd.NextRunDate;
        }

        /// <summary>
        /// A null record or an empty SchedName returns ScheduleData.HighDate without taking the
        /// lock. Specific-date schedules are pruned and rewritten. For other types, completed only
        /// stores the next run date, without Validate or Notify, while not completed delegates to
        /// the overload that validates and notifies.
        /// </summary>
        public DateTime UpdateNextRunDate(ScheduleData scheduleData, bool completed)
        {
            if (scheduleData == null || scheduleData.SchedName.Length == 0)
                return ScheduleData.HighDate;

            ArrayList dateList;
            SpecificDateData sdd;

            DateTime rundate;
            using (LockTokenOn lockToken = new SyncLockOn(ScheduleListManager.Instance(), "Schedule", Database.DefaultLockObjectTimeout).Lock())
            {
                DateTime today = DateTime.MinValue;
                if (scheduleData.FrequencyType == ScheduleTypes.SpecificDate)
                {
                    // Reloads the stored row through Item, so pruning works on persisted dates
                    // rather than the caller's copy. Item also applies the Roles.All check.
                    scheduleData = (ScheduleData)Item(scheduleData.AppName, scheduleData.SchedName);
                    if (scheduleData.SpecificDates != null)
                    {
                        dateList = new ArrayList();
                        foreach (DictionaryEntry de in scheduleData.SpecificDates)
                        {
                            sdd = (SpecificDateData)de.Value;

                            // remove dates up to today whose start time of day has already passed
                            today = sdd.Date;
                            today = today.Date;
                            // Only the schedule's StartTime is compared, not each date's time.
                            // Example: today is the 10th and it is 09:30 with StartTime 08:00.
                            // Dates on the 9th and 10th are queued for removal, while a date on
                            // the 11th stays. At 07:00 nothing is removed.
                            if (DateTime.Today.Date.CompareTo(today) >= 0)
                            {
                                today = scheduleData.StartTime;
                                if (today.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay) <= 0)
                                {
                                    // The key is AppName + SchedName + the date as yyyy-MM-dd +
                                    // Type. If it does not match a key in SpecificDates,
                                    // SortedList.Remove finds nothing and the date stays.
                                    dateList.Add(sdd.AppName + sdd.SchedName + sdd.Date.ToString("yyyy-MM-dd") + sdd.Type.ToString());
                                }
                            }
                        }
                        // Removal happens after enumeration ends, because changing a SortedList
                        // while enumerating it makes the enumerator throw.
                        foreach (string s in dateList)
                        {
                            scheduleData.SpecificDates.Remove(s);
                        }

                        ScheduleWriter.Write(scheduleData, false);
                        SpecificDateWriter.Delete(scheduleData);
                        SpecificTimesWriter.Delete(scheduleData);

                        SpecificDateWriter.Write(scheduleData.SpecificDates);
                        SpecificTimesWriter.Write(scheduleData.SpecificTimes);

                        Notify(scheduleData);

                        rundate = scheduleData.NextRunDate;
                        return rundate;
                    }
                    else
                    {
                        // A specific-date schedule with no stored dates only has its next run date
                        // written.
                        ScheduleWriter.UpdateNextRunDate(scheduleData);

                        Notify(scheduleData);

                        rundate = scheduleData.NextRunDate;
                        return rundate;
                    }
                }
                else
                {
                    if (completed)
                    {
                        ScheduleWriter.UpdateNextRunDate(scheduleData);

                        rundate = scheduleData.NextRunDate;
                        return rundate;
                    }
                    else
                    {
                        // Called while this method still holds its lock; the overload takes the
                        // lock again.
                        rundate = UpdateNextRunDate(scheduleData);
                        return rundate;
                    }
                }
            }
        }

        /// <summary>
        /// Validates, then stores a next run date computed from startDate cut to midnight. For
        /// example, a startDate at 14:30 is passed as 00:00 of the same day.
        /// </summary>
        public DateTime UpdateNextRunDate(ScheduleData scheduleData, DateTime startDate)
            {
            Validate(scheduleData);
            DateTime sd;
            using (LockTokenOn lockToken = new SyncLockOn(ScheduleListManager.Instance(), "Schedule", Database.DefaultLockObjectTimeout).Lock())
            {
                sd = startDate.Date;
                ScheduleWriter.UpdateNextRunDate(scheduleData, sd);

                Notify(scheduleData);

                return scheduleData.NextRunDate;
            }
        }

        /// <summary>
        /// Validate may fill ModUser. The return value is NextRunDate as ScheduleWriter leaves it
        /// on the record.
        /// </summary>
        public DateTime UpdateNextRunDate(ScheduleData scheduleData)
        {
            Validate(scheduleData);
            DateTime rundate;
            using (LockTokenOn lockToken = new SyncLockOn(ScheduleListManager.Instance(), "Schedule", Database.DefaultLockObjectTimeout).Lock())
            {
                ScheduleWriter.UpdateNextRunDate(scheduleData);

                Notify(scheduleData);

                rundate = scheduleData.NextRunDate;
                return rundate;
            }
        }
		#endregion

		/// <summary>
        /// Removes specific dates that are in the past.
        /// </summary>
        public void DeleteSpecificDatesLessThanToday()
		{
            // Takes neither the schedule lock nor a role check, unlike Add, Update and Delete.
            SpecificDateWriter.DeleteLessThanToday();
        }
		#region VALIDATE
        /// <summary>
        /// Requires Thread.CurrentPrincipal to be a GenericPrincipal, since any other principal
        /// type makes the cast throw. An existing ModUser is kept as given.
        /// </summary>
        private void CheckUser(ScheduleData scheduleData)
        {
            // If we add to the list, we want to get the user first
            if (scheduleData.ModUser == null || scheduleData.ModUser.Length == 0)
            {
                GenericPrincipal p = (GenericPrincipal)Thread.CurrentPrincipal;
                scheduleData.ModUser = p.Identity.Name;
            }
        }

        /// <summary>
        /// When deleting a schedule, only check the names and that no object still uses the schedule.
        /// </summary>
        /// <param name="scheduleData">ScheduleData object of data to delete</param>
        private void DeleteValidate(ScheduleData scheduleData)
        {
            // s.errors is this facade's errors list, so clearing it discards messages left by an
            // earlier call.
            ScheduleValidate s = new ScheduleValidate(errors);
            s.errors.Clear();
            s.CheckAppName(scheduleData.AppName);
            s.CheckName(scheduleData.SchedName);
            s.CheckScheduledObjects(scheduleData);

            if (s.errors.Count != 0)
            {
                // Validation gets the same list, so it carries every message collected by the
                // three checks.
                throw new Validation(errors);
            }
            // The user is filled in only after validation passes.
            CheckUser(scheduleData);
        }

        /// <summary>
        /// Validates the schedule data.
        /// </summary>
        /// <param name="scheduleData">Accept an ScheduleData object from which to retrieve data.</param>
        private void Validate(ScheduleData scheduleData)
        {
            // Cleared first because this long-lived remoted object reuses the list across calls.
            errors.Clear();
            ScheduleValidate s = new ScheduleValidate(errors);
            s.CheckAppName(scheduleData.AppName);
            s.CheckName(scheduleData.SchedName);
            s.CheckDescription(scheduleData.Description);
            s.CheckDates(scheduleData);
            s.CheckMinutesSize(scheduleData.FreqMinutes);

            if (s.errors.Count != 0)
            {
                throw new Validation(errors);
            }
            CheckUser(scheduleData);
        }
		#endregion

        #region EVENT NOTIFY - handle changedSchedule event

        /// <summary>
        /// Handlers may live in remote clients. A handler whose BeginInvoke throws is removed in
        /// OnEventScheduleChanged.
        /// </summary>
        public event ScheduleChangedEventHandler changedSchedule;

        //This is the method that actually fires the event.
        //ISynchronizeInvoke is not inherited because it is not supported by MarshalByRef.
        private void OnEventScheduleChanged(ScheduleChangedEventArgs e)
        {
            // With no subscribers, the error trace is written only when GetLifetimeService returns
            // a lease object.
            if (changedSchedule == null)
            {
                // no one is receiving
                if (GetLifetimeService() != null)
                {
                    MyTrace.WriteLineError("Unable to raise changedSchedule event as there are no listners.");
                }
            }
            else
            {
                // GetInvocationList returns an array snapshot, so removing a failed handler does
                // not disturb this loop.
                IEnumerator ie = changedSchedule.GetInvocationList().GetEnumerator();
                ScheduleChangedEventHandler ClientCall;
                while (ie.MoveNext())
                {
                    ClientCall = (ScheduleChangedEventHandler)ie.Current;
                    // BeginInvoke only starts the call, so this catch sees failures to dispatch
                    // it. Exceptions thrown later inside the handler never reach here.
                    try
                    {
                        // BeginInvoke's returns a return object (of type IAsyncResult) immediately. 
                        // Callers can retrieve the output parameters, invoke a callback, or simply fire and forget.
                        // BeginInvoke simply takes each of the ref or out parameters of the original method, 
                        // adds them to the parameter list, and then adds two additional parameters at the end of the list.
                        ClientCall.BeginInvoke(this, e, null, null);
                    }
                    catch (Exception ex)
                    {
                        MyTrace.WriteLineError("Unable to notify listner of changed schedule request.  " + ex.ToString());

                        // The listner is dead or whatever, remove it from the list of accepted
                        // listners (i.e the multicast target list).
                        changedSchedule -= ClientCall;
                    }
                }
            }
        }
		#endregion

		#region ERROR PROCESSING
        /// <summary>
        /// One list per facade instance, shared by Validate, DeleteValidate and each
        /// ScheduleValidate they create. Concurrent calls on the same remoted object therefore use
        /// the same list.
        /// </summary>
        private ArrayList errors = new ArrayList();
        #endregion
        ~Schedules() { Dispose(false); }
		#region CONSTRUCTOR
		public Schedules() { }
		#endregion
    }

    /// <summary>
    /// Each Check method appends at most one message to the list it was given and does not throw on
    /// failed input. The serialization constructor and GetObjectData carry that list under the key
    /// "errors".
    /// </summary>
    [Serializable]
    public class ScheduleValidate : Validate
    {
        /// <summary>
        /// Filled by ValidateField through ref and reused by every check. It is read only right
        /// after a failed check.
        /// </summary>
        private string message;
        public ScheduleValidate(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            errors = (ArrayList)info.GetValue("errors", typeof(ArrayList));
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("errors", errors);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Stores the caller's list reference, so messages added here show up in the facade's
        /// errors list.
        /// </summary>
        internal ScheduleValidate(ArrayList errors)
        {
            this.errors = errors;
        }

        internal void CheckAppName(string appName)
        {
            // Application names and schedule names share the limit 32, while descriptions use 64.
            if (!ValidateField.CheckSizeAndName(appName, 32, "Application Name", ref message))
            {
                errors.Add(message);
            }
        }

        internal void CheckName(string name)
        {
            if (!ValidateField.CheckSizeAndName(name, 32, "Name", ref message))
            {
                errors.Add(message);
            }
        }

        internal void CheckMinutesSize(int value)
        {
            // The number is passed as text because CheckNumber takes a string.
            if (!ValidateField.CheckNumber("Every nn Minutes", value.ToString(), 1445, ref message))
            {
                errors.Add(message);
            }
        }

        internal void CheckDescription(string description)
        {
            if (!ValidateField.CheckSizeAndName(description, 64, "Description", ref message))
            {
                errors.Add(message);
            }
        }

        /// <summary>
        /// At most one operation, one step and one job are looked up. Each one found adds message
        /// 1028 naming the schedule, the object type and the object's name, so up to three messages
        /// can result.
        /// </summary>
        internal void CheckScheduledObjects(ScheduleData scheduleData)
        {
            OperationData operationData = OperationReader.ReadWithSchedule(scheduleData.AppName, scheduleData.SchedName);
            if (operationData != null)
            {
                string[] s = { scheduleData.SchedName, ObjectTypes.Operation.ToString(), operationData.Name };
                errors.Add(Msg.GetMsg(1028, s));
            }

            StepData stepData = StepReader.ReadWithSchedule(scheduleData.AppName, scheduleData.SchedName);
            if (stepData != null)
            {
                string[] s = { scheduleData.SchedName, ObjectTypes.Step.ToString(), stepData.Name };
                errors.Add(Msg.GetMsg(1028, s));
            }

            JobData jobData = JobReader.ReadWithSchedule(scheduleData.AppName, scheduleData.SchedName);
            if (jobData != null)
            {
                string[] s = { scheduleData.SchedName, ObjectTypes.Job.ToString(), jobData.Name };
                errors.Add(Msg.GetMsg(1028, s));
            }
        }


        /// <summary>
        /// Validate the dates etc for when the schedule is supposed to be run
        /// </summary>
        internal void CheckDates(ScheduleData sd)
        {
            // check start date
            if (!ValidateField.CheckDateValue(sd.StartDate, ScheduleData.LowDate, ScheduleData.HighDate, "StartDate", ref message))
            { errors.Add(message); }

            // check durstart date
            if (!ValidateField.CheckDateValue(sd.DurStartDate, ScheduleData.LowDate, ScheduleData.HighDate, "DurStartDate", ref message))
            { errors.Add(message); }

            // check durend date
            if (!ValidateField.CheckDateValue(sd.DurEndDate, ScheduleData.LowDate, ScheduleData.HighDate, "DurEndDate", ref message))
            { errors.Add(message); }

            // check enddate
            if (!ValidateField.CheckDateValue(sd.EndDate, ScheduleData.LowDate, ScheduleData.HighDate, "EndDate", ref message))
            { errors.Add(message); }

            // check at least 1 day of week is true
            if (sd.FrequencyType == ScheduleTypes.Weekly && sd.DayOfWeek == ScheduleOnDayOfWeek.None)
            {
                errors.Add(Msg.GetMsg(1016));
            }

            // check a day number is given
            if (sd.FrequencyType == ScheduleTypes.MonthlyDOM && sd.DayOfMonth <= 0)
            {
                errors.Add(Msg.GetMsg(185));
            }

            // A specific-date schedule with null dates returns at once, skipping every later
            // check, including the duration checks. An empty collection adds the same message but
            // continues.
            if (sd.FrequencyType == ScheduleTypes.SpecificDate && sd.SpecificDates == null)
            {
                errors.Add(Msg.GetMsg(1017));
                return;
            }
            else if (sd.FrequencyType == ScheduleTypes.SpecificDate && sd.SpecificDates.Count == 0)
            {
                errors.Add(Msg.GetMsg(1017));
            }

            // Normalizes FromTime on the caller's record: RunOnce clears it, and any other option
            // turns None into StartTime. The row written afterwards keeps this value.
            if (sd.RunBetween == ScheduleRecurringOptions.RunOnce)
            {
                sd.FromTime = ScheduleRecurringTime.None;
            }
            else
            {
                if (sd.FromTime == ScheduleRecurringTime.None)
                {
                    sd.FromTime = ScheduleRecurringTime.StartTime;
                }
            }

            // The loop stops at the first failing date, so at most one date message is added.
            if (sd.SpecificDates != null)
            {
                string t;
                foreach (DictionaryEntry de in sd.SpecificDates)
                {
                    SpecificDateData sdd = (SpecificDateData)de.Value;
                    if (sdd.Type == RunOnDateType.RunOnDate)
                    {
                        t = "1";
                    }
                    else
                    {
                        t = "0";
                    }
                    if (sd.SpecificDates.ContainsKey(sdd.AppName + sdd.SchedName + t + sdd.Date.ToShortDateString()))
                    {
                        errors.Add(Msg.GetMsg(63, sdd.Date.ToShortDateString()));
                        break;
                    }
                    else if (sdd.Date.CompareTo(sd.DurStartDate) < 0 || sdd.Date.CompareTo(sd.DurEndDate) >= 0)
                    {
                        errors.Add(Msg.GetMsg(62, sdd.Date.ToShortDateString()));
                        break;
                    }
                    else if (sdd.Date.Date.CompareTo(DateTime.Now.Date) <= 0 && sd.StartTime.TimeOfDay.CompareTo(DateTime.Now.TimeOfDay) <= 0)
                    {
                        errors.Add(Msg.GetMsg(64, sdd.Date.ToShortDateString() + " " + sd.StartTime.ToShortTimeString(), DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString()));
                        break;
                    }
                }
            }

            // Compares the full DateTime. A DurEndDate of today at midnight is already in the past
            // by mid-morning.
            if (sd.DurEndDate.CompareTo(DateTime.Now) <= 0)
            {
                errors.Add(Msg.GetMsg(67, sd.DurEndDate.ToShortDateString()));
            }

            // Equal start and end dates are also rejected.
            if (sd.DurStartDate >= sd.DurEndDate)
            {
                errors.Add(Msg.GetMsg(65, sd.DurStartDate.ToShortDateString(), sd.DurEndDate.ToShortDateString()));
            }

            // A weekly schedule with specific times needs at least one time, and each time must
            // fall on a selected weekday. Both checks return on the first failure.
            if (sd.FrequencyType == ScheduleTypes.Weekly && sd.RunBetween == ScheduleRecurringOptions.RunSpecificTimes)
            {
                if (sd.SpecificTimes.Count == 0)
                {
                    errors.Add(Msg.GetMsg(183));
                    return;
                }

                foreach (DictionaryEntry entry in sd.SpecificTimes)
                {
                    SpecificTimeData sdt = (SpecificTimeData)entry.Value;
                    // Treats ScheduleOnDayOfWeek as bit flags with bit n for day value n. Example:
                    // a day value of 3 gives 2^3 = 8, and 8 must be set in sd.DayOfWeek.
                    if ((System.Convert.ToInt32(Math.Pow(2, (int)(sdt.DayOfWeek))) & (int)(sd.DayOfWeek)) == 0)
                    {
                        errors.Add(Msg.GetMsg(184, sd.DayOfWeek.ToString()));
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marked Serializable so it can be passed by value to event handlers across the remoting
    /// boundary.
    /// </summary>
    [Serializable]
    public class ScheduleChangedEventArgs : System.EventArgs
    {
        private ScheduleData scheduleData;
        public ScheduleData ScheduleData
        {
            get { return scheduleData; }
            set { scheduleData = value; }
        }
        private EventChangedTypes eventChangedType;
        public EventChangedTypes EventChangedType
        {
            get { return eventChangedType; }
            set { eventChangedType = value; }
        }
        public ScheduleChangedEventArgs()
        {
        }
    }

}
