using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Net.Mail;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using AlneNo.SmartBatch.Data;
using System.Diagnostics;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Notify
{
	/// <summary>
	/// Main wrapper and logic for processing emails.
    /// </summary>
    [Serializable]
    public partial class ProcessEvents : IDisposable
	{
        #region Default Constructor
        public ProcessEvents()
		{
		}
        #endregion

        #region Constructor
        public ProcessEvents(FrmNotifyStatus frmNotifyStatus)
		{
            this.frmNotifyStatus = frmNotifyStatus;
            maxIterations = GetIterations();
            delayTime = GetDelayTime();
            // With UseDelayTime off, or DelayTime at 0, no timer is created, and events are
            // processed only through ProcessSocketReceived.
            if (delayTime != 0)
            {
                SetTimer();
            }
		}
        #endregion

		/// <summary>
		/// Implement IDisposable.
		/// </summary>
        #region Dispose
        public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
        #endregion

		/// <summary>
		/// Dispose implementing the dispose pattern.
		/// </summary>
        #region Dispose
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                frmNotifyStatus = null;
            }
        }
        #endregion
        [DllImport("kernel32.dll")]
        public static extern int SetProcessWorkingSetSize(IntPtr hWnd, int min, int max);
        #region GetIterations
        private int GetIterations()
        {
            AppSettingsReader appSettingsReader = new AppSettingsReader();
            // AppSettingsReader.GetValue throws when the "Iterations" key is absent, so that key
            // must exist for the constructor to finish.
            return (int)appSettingsReader.GetValue("Iterations", typeof(System.Int32));
        }
        #endregion

        #region GetDelayTime
        private int GetDelayTime()
        {
            // Only a value that Convert.ToBoolean reads as true enables polling. A missing key
            // falls back to "false", which returns 0.
            if ((Convert.ToBoolean(AlneNo.SmartBatch.Util.Configuration.GetStringAppSetting("UseDelayTime", "false"))) == false)
            {
                return 0;
            }
            return AlneNo.SmartBatch.Util.Configuration.GetIntAppSetting("DelayTime", 0);
        }

        #endregion
        #region SetTimer
        private void SetTimer()
        {
            // Create a timer that polls for data.
            if (myTimer == null)
            {
                myTimer = new System.Timers.Timer();
                myTimer.Elapsed += new ElapsedEventHandler(myTimer_Elapsed);
            }
            // Timer.Interval is in milliseconds, matching delayTime.
            myTimer.Interval = delayTime;
            myTimer.Enabled = true;
        }

        #endregion

        #region myTimer_Elapsed
        private void myTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Unlike the SocketReceived event, this interval "timer" could 
            // still be running if the event has not completed, so protect 
            // against another event running by using a flag.
            myTimer.Enabled = false;
            // The timer is disabled before Process runs and re-enabled in finally. The next
            // interval therefore starts after this run ends, and polling resumes even if Process
            // throws.
            try
            {
                if (processing)
                {
                    // don't allow overlapping interval events.
                    return;
                }
                processing = true;
                Process();
            }
            finally
            {
                processing = false;
                // processing is cleared on every exit, including the early return, before the
                // timer restarts.
                myTimer.Enabled = true;
            }
        }

        #endregion

        #region ProcessSocketReceived
        internal void ProcessSocketReceived()
        {
            try
            {
                if (processing)
                {
                    // don't allow overlapping interval events.
                    return;
                }
                processing = true;
                Process();
            }
            catch (Exception ex)
            {
                MyTrace.WriteLineErrorEx(ex.Message, ex);
                // Failures from Process on the socket path are logged and shown in the status
                // window rather than thrown to the listener.
                frmNotifyStatus.AddToStatus(ex.Message.ToString());
            }
            finally
            {
                processing = false;
            }

        }

        #endregion

        #region GetOperators
        private SortedList GetOperators(string appName, string alertList)
        {
            // A new remoting proxy is obtained for every lookup, and the result is cast to
            // Facade.Operators.
            Facade.Operators operatorFacade = (Facade.Operators)System.Activator.GetObject(typeof(IFacade), Remote.Url("Operators"));
            return operatorFacade.Items(appName, alertList);
        }

        #endregion

        #region IsAvailableToday
        private bool IsAvailableToday(OperatorData od)
        {
            // Seconds are dropped, so 17:00:45 counts as 17:00. Both bounds are inclusive: with a
            // window of 08:00 to 17:00, 17:00 passes and 17:01 fails. A window that crosses
            // midnight, such as 22:00 to 06:00, never passes, because both comparisons must hold.
            TimeSpan ts = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);  // removes seconds

            // does the operator want to be notified on this day of week?
            switch ((int)DateTime.Now.DayOfWeek)
            {
                case 0:  // Sunday
                    // Besides the day's time window, DaysAvailable is masked with MyMathUtil.Exp
                    // of the weekday index (Sunday 0 to Saturday 6). Any nonzero result counts as
                    // available.
                    if (od.NotifySunBTime.TimeOfDay.CompareTo(ts) <= 0
                        && od.NotifySunETime.TimeOfDay.CompareTo(ts) >= 0
                        && Convert.ToBoolean(od.DaysAvailable & MyMathUtil.Exp(System.Convert.ToInt32(DateTime.Now.DayOfWeek))))
                    {
                        return true;
                    }
                    break;
                case 1:  // Monday
                    if (od.NotifyMonBTime.TimeOfDay.CompareTo(ts) <= 0
                        && od.NotifyMonETime.TimeOfDay.CompareTo(ts) >= 0
                        && Convert.ToBoolean(od.DaysAvailable & MyMathUtil.Exp(System.Convert.ToInt32(DateTime.Now.DayOfWeek))))
                    {
                        return true;
                    }
                    break;
                case 2:  // Tuesday
                    if (od.NotifyTueBTime.TimeOfDay.CompareTo(ts) <= 0
                        && od.NotifyTueETime.TimeOfDay.CompareTo(ts) >= 0
                        && Convert.ToBoolean(od.DaysAvailable & MyMathUtil.Exp(System.Convert.ToInt32(DateTime.Now.DayOfWeek))))
                    {
                        return true;
                    }
                    break;
                case 3:  // Wednesday
                    if (od.NotifyWedBTime.TimeOfDay.CompareTo(ts) <= 0
                        && od.NotifyWedETime.TimeOfDay.CompareTo(ts) >= 0
                        && Convert.ToBoolean(od.DaysAvailable & MyMathUtil.Exp(System.Convert.ToInt32(DateTime.Now.DayOfWeek))))
                    {
                        return true;
                    }
                    break;
                case 4:  // Thursday
                    if (od.NotifyThuBTime.TimeOfDay.CompareTo(ts) <= 0
                        && od.NotifyThuETime.TimeOfDay.CompareTo(ts) >= 0
                        && Convert.ToBoolean(od.DaysAvailable & MyMathUtil.Exp(System.Convert.ToInt32(DateTime.Now.DayOfWeek))))
                    {
                        return true;
                    }
                    break;
                case 5:  // Friday
                    if (od.NotifyFriBTime.TimeOfDay.CompareTo(ts) <= 0
                        && od.NotifyFriETime.TimeOfDay.CompareTo(ts) >= 0
                        && Convert.ToBoolean(od.DaysAvailable & MyMathUtil.Exp(System.Convert.ToInt32(DateTime.Now.DayOfWeek))))
                    {
                        return true;
                    }
                    break;
                case 6:  // Saturday
                    if (od.NotifySatBTime.TimeOfDay.CompareTo(ts) <= 0
                        && od.NotifySatETime.TimeOfDay.CompareTo(ts) >= 0
                        && Convert.ToBoolean(od.DaysAvailable & MyMathUtil.Exp(System.Convert.ToInt32(DateTime.Now.DayOfWeek))))
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        #endregion

        #region IsOperatorAvailable
        private bool IsOperatorAvailable(OperatorData od)
        {
            // should this Operator be notified?
            if (od.Enabled == false)
            {
                return false;
            }

            if (IsAvailableToday(od))
            {
                return true;
            }
            else // not avaliabe to be notified
            {
                // Operators who are enabled but outside today's window are reported in the status
                // window and the trace. Disabled operators are skipped silently.
                string msg = Msg.GetMsg(135, od.Name, DateTime.Now.ToString("g"));
                frmNotifyStatus.AddToStatus(msg); // alert in status window
                MyTrace.WriteInfo(msg);
                return false;
            }
        }

        #endregion

        #region GetSendFromLocation
        /// <summary>
        /// Get machine and application name.
        /// </summary>
        private string GetSendFromLocation()
        {
            // The machine-and-product string is built once and cached for later messenger sends,
            // e.g. "HOST01-" followed by the product name.
            if (sendFromLocation == null)
            {
                sendFromLocation = new StringBuilder().Append(System.Environment.MachineName)
                    .Append("-").Append(Application.ProductName).ToString();
            }
            return sendFromLocation;
        }

        #endregion

        #region NotifyByEmail
        private void NotifyByEmail(ArrayList list, NotifyData nd, OperatorData od, bool isHtml, ListType listType)
        {
            // A null or empty list sends nothing, so the SMTP configuration is not fetched for it.
            if (list != null && list.Count != 0)
            {
                SmtpEmail.ParentForm = frmNotifyStatus;
                SmtpEmail.Send(GetNotifyConfig(od.AppName), nd, od, list, isHtml, listType);
            }
        }

        #endregion

        #region ProcessStart
        /// <summary>
        /// Entry point of thread.
        /// </summary>
        public void ProcessStart()
        {
            
			try
			{
				// This blocks in the listener for as long as it runs. Any exception it throws is
				// reported in the status window and the trace.
				Listen.StartListening();
			}
			catch (Exception ex)
			{
                frmNotifyStatus.AddToStatus(ex.Message);
				MyTrace.WriteErrorEx("Unexpected error", ex);
			}
        }

        #endregion

        #region Process
        internal void Process()
        {
            // take out a "lock" so this function will not be reentered by two threads at the same time.
            if (Interlocked.CompareExchange(ref isBusy, 1, 0) != 0)
            {
                MyTrace.WriteLineError("Skipping reentrant timer event.");
                return;
            }

            INotifications notificationsFacade = new Notifications();
            SortedList messages = null;
            NotifyData nd = null;
            OperatorData od = null;
            int failedPasses = 0;

            // Event reads and deletes go through this remoting proxy, which replaces the locally
            // created instance.
            notificationsFacade = (INotifications)System.Activator.GetObject(typeof(IFacade), Remote.Url("Notifications"));

           
            try
            {
                // loop until all of the incomming events have been processed.
                do
                {
                    try
                    {
                        // reads notifications from database
                        messages = notificationsFacade.Items();

                        if (messages != null)
                        {
                            foreach (DictionaryEntry de in messages)
                            {
                                nd = (NotifyData)de.Value;
                                Application.DoEvents();
                                frmNotifyStatus.AddToStatus(Msg.GetMsg(136, nd.SeqNbr.ToString()));
                                // Verify that we have a group of Operators to notify.
                                // We originally allowed SubGroups to be optional as well
                                // but it turns out this allows a notification event that
                                // is set up incorrectly to go unnoticed because it won't
                                // result in any Operator lists being empty.
                                if (nd.AlertListName.Trim().Length!=0)
                                {
                                    // get the Alert List of Operators
                                       if (nd.AppName == null || nd.AppName.Trim() == string.Empty)
                                    {
                                        // A blank AppName is written back into nd, so the operator
                                        // lookup and the later status lines all see "Default".
                                        nd.AppName = "Default";
                                    }
                                    operators = GetOperators(nd.AppName, nd.AlertListName);

                                    // Verify that there are Operators to notify.
                                    if (operators.Count == 0)
                                    {
                                        notificationsFacade.Delete(nd); // remove the notification

                                        MyTrace.WriteLineError(
                                            string.Format("A notification event was process but no Operators were found for Alert list ({0})." + Environment.NewLine + "Message: {1}.", nd.AlertListName, nd.MessageAlpha));
                                        // This leaves the foreach, so the rest of this batch is
                                        // not handled in this pass. The do loop then reads the
                                        // queue again, because this batch was not empty.
                                        break;
                                    }

                                    // clear the lists of email recipients
                                    pagerRecipientsText.Clear();
                                    // These lists, and the pager text list above, are fields
                                    // reused for every event. All of them must be cleared here, or
                                    // the previous event's operators would also receive this one.
                                    pagerRecipientsHtml.Clear();
                                    emailRecipientsText.Clear();
                                    emailRecipientsHtml.Clear();
                                    altRecipientsText.Clear();
                                    altRecipientsHtml.Clear();
                                    messengerLocs.Clear();

                                    // Populate the working lists of email notification recipients based 
                                    // on whether the operator is "available" now and the delivery desire.
                                    foreach (DictionaryEntry operatorsDE in operators)
                                    {
                                        Application.DoEvents();
                                        od = (OperatorData)operatorsDE.Value;

                                        // One operator can land in several lists at once: email,
                                        // pager, alternate and messenger. Any format other than
                                        // "html" (compared case-insensitively) goes to the text
                                        // list.
                                        if (IsOperatorAvailable(od))
                                        {
                                            // this operator, though available, still may not want to be notified

                                            // normal email address
                                            if (od.NotifyByEmail && od.EmailAddress != null && od.EmailAddress.Trim().Length != 0)
                                            {
                                                if (od.EmailFormat.ToString().ToLower() == "html")
                                                {
                                                    emailRecipientsHtml.Add(od);
                                                }
                                                else
                                                {
                                                    emailRecipientsText.Add(od);
                                                }
                                            }

                                            // pager email address
                                            if (od.NotifyByPager && od.PagerEmailAddress != null && od.PagerEmailAddress.Trim().Length != 0)
                                            {
                                                if (od.PagerFormat.ToString().ToLower() == "html")
                                                {
                                                    pagerRecipientsHtml.Add(od);
                                                }
                                                else
                                                {
                                                    pagerRecipientsText.Add(od);
                                                }
                                            }

                                            // alternate email address
                                            if (od.AlternateEmailAddress != null && od.AlternateEmailAddress.Trim().Length != 0)
                                            {
                                                if (od.AlternateEmailFormat.ToString().ToLower() == "html")
                                                {
                                                    altRecipientsHtml.Add(od);
                                                }
                                                else
                                                {
                                                    altRecipientsText.Add(od);
                                                }
                                            }

                                            // Messenger message
                                            if (od.NotifyByMsgr)
                                            {
                                                messengerLocs.Add(od);
                                            }
                                        }	// end if

                                    }	// end foreach

                                    // Notify Operators of the event by message type:
                                    NotifyByEmail(emailRecipientsText, nd, od, false, ListType.Email);
                                    NotifyByEmail(emailRecipientsHtml, nd, od, true, ListType.Email);
                                    NotifyByEmail(pagerRecipientsText, nd, od, false, ListType.Pager);
                                    NotifyByEmail(pagerRecipientsHtml, nd, od, true, ListType.Pager);
                                    NotifyByEmail(altRecipientsText, nd, od, false, ListType.AltEmail);
                                    NotifyByEmail(altRecipientsHtml, nd, od, true, ListType.AltEmail);

                                    // Messenger.
                                    Messenger.ParentForm = frmNotifyStatus;
                                    // Unlike the e-mail sends, this call is made even when
                                    // messengerLocs is empty.
                                    Messenger.Send(messengerLocs, GetSendFromLocation(), nd.MessageAlpha);


                                    frmNotifyStatus.AddToStatus(Msg.GetMsg(137, nd.SeqNbr.ToString()));
                                    // The event is deleted only after every send has returned. A
                                    // throw before this point leaves it in the queue to be read
                                    // again.
                                    notificationsFacade.Delete(nd); // done with this event avoid read lock
                                    frmNotifyStatus.AddToStatus(Msg.GetMsg(138, nd.SeqNbr.ToString()));
                                }
                                else
                                {
                                    // the notification event had no SubGroup mapped to the event so it cannot be processed
                                    frmNotifyStatus.AddToStatus(
                                        string.Format("A notification configuration problem may exist as a notification event cannot be processed with a blank Alert ListName.  Application Group ({0}), Operation ({1}).",
                                        nd.AppName, nd.OperationName));
                                    frmNotifyStatus.AddToStatus(Msg.GetMsg(138, nd.SeqNbr.ToString()));
                                    // Events with a blank alert list are deleted without notifying
                                    // anyone, so they are reported only in the status window.
                                    notificationsFacade.Delete(nd); // remove this event so it doesn't continue to occur
                                }
                            }	// end foreach
                        }

                    }
                    catch (SocketException socketEx)
                    {
                        // For this error code the process is ended outright, so no finally block
                        // runs. Other socket errors wait 3 seconds and the do loop reads the queue
                        // again.
                        if (socketEx.ErrorCode == 10061)
                        {
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                        System.Threading.Thread.Sleep(3000);
                    }
                    catch (Exception ex)
                    {
                        MyTrace.WriteLineErrorEx(ex.Message, ex);
                        // If a send or delete throws partway through a batch, the current event
                        // has not been deleted. messages still holds the batch, so the loop runs
                        // again, up to maxIterations failed passes, and that event is handled from the start.
                        if (++failedPasses >= maxIterations)
                        {
                            messages = null;
                        }
                        System.Threading.Thread.Sleep(5000);
                    }
                    // Relinquish the processor and notify GUI.
                    frmNotifyStatus.AddToStatus(Msg.GetMsg(139));

                    // Passing -1 for both sizes asks Windows to trim the process working set once
                    // per pass (other systems have no such call). The loop ends only when a read
                    // returns null or an empty list.
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                        SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);

                } while (messages != null && messages.Count != 0);
            }
            finally
            {
                // the work is complete so release the lock
                Interlocked.Exchange(ref isBusy, 0); 
            }
        }
        #endregion
        private int isBusy = 0; // lock for processing incomming events: 1 is in use, 0 is not in use.
        private SortedList operators;
        string sendFromLocation;
        bool processing = false;
        NotifyConfigData notifyConfigData;
        private FrmNotifyStatus frmNotifyStatus;
        private int delayTime;  // milliseconds
        private int maxIterations;
        public bool done = false;
        INotifyConfigs notifyConfigs = null;
        public System.Timers.Timer myTimer = null;

        ArrayList pagerRecipientsText = new ArrayList();
        ArrayList pagerRecipientsHtml = new ArrayList();
        ArrayList emailRecipientsText = new ArrayList();
        ArrayList emailRecipientsHtml = new ArrayList();
        ArrayList altRecipientsText = new ArrayList();
        ArrayList altRecipientsHtml = new ArrayList();
        ArrayList messengerLocs = new ArrayList();
        private DateTime lastTime = DateTime.MinValue;
    }
}
