/*
 * Runs one operation (job step) from a request as a Windows process, watches it, and reports each
 * status change. Start calls the static Invoke, which retries CreateProcess. CreateProcess splits
 * the operation text into program and arguments and launches it, either as the agent's own account
 * or under the operation's user. Once the process runs, its Exited event and an optional
 * run-threshold timer lead to ProcessEndOfOperation or Threshold_Elapsed. These judge the outcome
 * and send it through NotifyEs, which writes the shared ResponseData to a queue and contacts the
 * ES computer. The native hProcess/hThread handles and statusData are shared by launch,
 * hold/resume, exit and threshold handling.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Timers;
using System.IO;
using System.ComponentModel;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.RemoteAgentDataServices;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.RemoteAgentFacade;

namespace AlneNo.SmartBatch.RemoteAgent
{
    /// <summary>
    /// Summary description for OperationObject (Operation/Job Step).
    /// </summary>
    public class OperationObject : IDisposable
    {
        /// <summary>
        /// Stops both timers, drops their references and disposes the Process wrapper. The native
        /// hProcess/hThread handles are closed elsewhere, in ProcessEndOfOperation or
        /// process_Exited.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (thTimer != null)
                {
                    thTimer.Enabled = false;
                    thTimer = null;
                }

                if (myTimer != null)
                {
                    myTimer.Enabled = false;
                    myTimer = null;
                }
                if (process != null)
                    process.Dispose();
            }
        }

        #region private vars
        /// <summary>
        /// Static, so one counter serves every OperationObject; Invoke resets it to zero at the
        /// start of each launch and counts attempts in it.
        /// </summary>
        private static int createProcessRetries = 0;
        /// <summary>
        /// A single double-quote character, used to detect operation text whose program path is
        /// quoted.
        /// </summary>
        private static string quote = "\"";
        private OperationData od;
        private RequestData rd;
        private ResponseData responseData = null;
        private StatusData statusData;
        private ServerInfo serverInfo;
        /// <summary>
        /// Set once PlaceOnHold has tried to suspend the thread; ResumeFromHold calls ResumeThread
        /// only when it is set.
        /// </summary>
        private bool suspended = false;
        /// <summary>
        /// Set by Threshold_Elapsed so that a later Exited event skips the success checks and only
        /// removes the request and closes handles.
        /// </summary>
        private bool runThresholdExceeded = false;
        /// <summary>
        /// Time-to-run timer armed through SetTimeToRun/SetTimer; it is disabled while the
        /// operation is on hold.
        /// </summary>
        internal System.Timers.Timer myTimer;
        /// <summary>
        /// Remembers whether myTimer was running when the operation was placed on hold, so
        /// ResumeFromHold restarts it only in that case.
        /// </summary>
        protected bool holdTimerEnabled = false;
        /// <summary>
        /// Assigned only in myTimer_Elapsed; IsValidRunThreshold measures the operation's run time
        /// from this moment.
        /// </summary>
        protected DateTime startTime;
        /// <summary>
        /// Moment of the last myTimer firing that was acted on; DateTimeMinValue means it has not
        /// fired yet.
        /// </summary>
        private DateTime lastTime = DateTimeValue.DateTimeMinValue;
        protected bool onHold = false;
        /// <summary>
        /// Native process and primary-thread handles returned by the Win32 create call; used for
        /// the exit code, suspend/resume and TerminateProcess.
        /// </summary>
        private IntPtr hProcess = IntPtr.Zero;
        private IntPtr hThread = IntPtr.Zero;
        private Process process = null;
        /// <summary>
        /// Run-threshold timer, armed only when MoreThan is positive; its Elapsed handler is
        /// Threshold_Elapsed.
        /// </summary>
        private System.Timers.Timer thTimer;

        #endregion

        /// <summary>
        /// Keeps the request and its OperationData and starts with an empty StatusData; nothing
        /// runs until Start is called.
        /// </summary>
        internal OperationObject(RequestData rd)
        {
            this.rd = rd;
            this.od = rd.OperationData;

            statusData = new StatusData();
        }

        #region private methods
        /// <summary>
        /// Creates the ResponseData once and then returns the same instance, so values set earlier,
        /// such as the success flags, are carried into later notifications.
        /// </summary>
        private ResponseData GetResponseData()
        {
            if (this.responseData == null)
            {
                this.responseData = new ResponseData();
            }

            return this.responseData;
        }
        #endregion

        #region Internal
        /// <summary>
        /// Launches the operation and leads to one of three outcomes: launch failure (Error
        /// reported, request removed), immediate exit (end-of-operation processing), or Running
        /// with the Exited handler attached.
        /// </summary>
        internal void Start()
        {
            if (od == null)
            {
                ArgumentNullException e = new ArgumentNullException("OperationData", "Operation Data must be provided in ctor.");
                throw e;
            }

            string msg = null;
            // Cleared so that the Exited event of this run goes through the normal
            // end-of-operation checks.
            runThresholdExceeded = false;
            // Invoke returns null when no process id was obtained or when GetProcessById no longer
            // finds the process. hProcess is filled only when a Win32 create call succeeded.
            process = OperationObject.Invoke(od, ref msg, ref hProcess, ref hThread);

            if (process == null)
            {
                // As of .NET Framework version 1.1 the Process.Start method sets 
                // hProcess to zero all the time even though the hProcess value is 
                // valid. So the only valid indicator that the process closed is the 
                // exit code.  If the process closed within a very short time after 
                // the Start method was called before Windows had time to complete 
                // setup of the process then hProcess will be zero.
                if (hProcess.ToInt64() > 0)
                {
                    // The Operation started completed so quickly the OS did not 
                    // have a chance to organize the process.  Since the Operation 
                    // is done we treat it as such from here on.
                    ProcessEndOfOperation();
                }
                else
                {
                    // Launch failure: msg holds the text CreateProcess built, and it becomes the
                    // detail of the Error notification before the request is removed from
                    // RAManager.
                    statusData.StatusDetail = msg;
                    statusData.StatusCode = StatusCodeValue.Error;
                    NotifyEs();
                    RAManager.Remove(rd);
                }
            }
            else
            {
                // Occasionally we would get an exception here that the handle 
                // was invalid even though the process was running.  We added 
                // the retry loop to deal with this error.
                for (int i = 0; i < 2; i++)
                {
                    // Two passes at most. An exception on the first pass is logged and the loop
                    // tries again; on the second pass it is reported as Error and the request is
                    // removed.
                    try
                    {
                        if (!process.HasExited)
                        {
                            try
                            {
                                // Process raises Exited only when EnableRaisingEvents is true, so
                                // it is set before the handler is attached.
                                process.EnableRaisingEvents = true;
                                process.Exited += new EventHandler(process_Exited);

                                // MoreThan is the maximum run time; zero disables the threshold.
                                // For example, MoreThan 5 in Minutes arms a 300000 ms timer.
                                if (od.MoreThan > 0)
                                {
                                    SetThresholdTimer(GetThresholdInterval());
                                }

                                // Running is reported only after the Exited handler is in place,
                                // so the exit of a started process is not missed.
                                statusData.StatusCode = StatusCodeValue.Running;
                                NotifyEs();

                                // Operation successfully started so we are done
                                break;
                            }
                            catch (Exception e)
                            {
                                // Logged, then the loop goes on to its next pass.
                                MyTrace.WriteLineErrorEx(e.Message, e);
                                continue;  // this trys again
                            }
                        }
                        else
                        {
                            // Operation completed so quickly the OS did not 
                            // have a chance to organize the process.  Since the 
                            // Operation is done we treat it as such from here 
                            // on.
                            processHasExited();

                            // Operation completed so we are done
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Only the first failure is retried; the second one ends the launch with
                        // an Error status.
                        if (i == 0)
                        {
                            MyTrace.WriteErrorEx(e.Message + " Retring...", e);
                        }
                        else
                        {
                            statusData.StatusDetail = e.Message;
                            statusData.StatusCode = StatusCodeValue.Error;
                            NotifyEs();
                            RAManager.Remove(rd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public entry for cleanup; runs the same steps as Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }


        #endregion

        #region protected methods
        /// <summary>
        /// Creates myTimer on the first call and attaches myTimer_Elapsed only then, so later calls
        /// change the interval without adding more handlers. Errors are logged rather than thrown.
        /// </summary>
        protected void SetTimer(long interval)
        {
            try
            {
                if (this.myTimer == null)
                {
                    this.myTimer = new System.Timers.Timer();
                    this.myTimer.Elapsed += new System.Timers.ElapsedEventHandler(myTimer_Elapsed);
                }

                // A zero or negative interval, such as a time to run already in the past, is raised
                // to 50 ms, so the timer fires almost at once instead of throwing.
                if (interval <= 0)
                    interval = 50;  // use a minumum interval to keep the myTimer thread from bogging down the system

                // System.Timers.Timer rejects an interval above Int32.MaxValue milliseconds (about
                // 24.8 days) by throwing, and the catch below logs that.
                this.myTimer.Interval = interval;
                this.myTimer.Enabled = true;
            }
            catch (Exception e)
            {
                MyTrace.WriteLineErrorEx(e.Message, e);
            }
        }

        /// <summary>
        /// Logs a generic line, the operation name when od is set, and the exception. With
        /// updateStatus, it passes an Error status and the exception message to UpdateStatus.
        /// </summary>
        protected void UnexpectedError(Exception ex, bool updateStatus)
        {
            MyTrace.WriteLineError("Unexpected error occurred in OperationObject.");

            // od can be null here because the Operation and operationData setters accept any
            // value.
            if (od != null)
                MyTrace.WriteLineError("Operation: " + od.Name);

            MyTrace.WriteLineErrorEx("Remote Agent unhandled exception: ", ex);

            if (updateStatus)
            {
                UpdateStatus(od, StatusCodeValue.Error, "Remote Agent unhandled exception: " + ex.Message, statusData);
            }
        }

        private void UpdateStatus(OperationData od, StatusCodeValue statusCode, String msg, StatusData statusData)
        {
        }

        /// <summary>
        /// Handler for myTimer. It disables the timer, ignores a firing that comes within 30
        /// seconds of the last one acted on, and otherwise records the time in lastTime and
        /// startTime. For example, firings at 10:00:00 and 10:00:05 give ts = 5 s, so the second
        /// one returns early.
        /// </summary>
        protected void myTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // event fires at least twice so don't do anything the 2nd time
                this.myTimer.Enabled = false;

                // On the first firing lastTime still holds the minimum value, so the 30-second
                // check is skipped.
                if (this.lastTime.CompareTo(DateTimeValue.DateTimeMinValue) != 0)
                {
                    TimeSpan ts = DateTime.Now.Subtract(this.lastTime);

                    // q: why the 30sec check
                    // a: for some reason the timer event firest twice at the same interval

                    if (ts.TotalSeconds < 30)
                        return;
                }

                // Recorded only for a firing that passes the check, so the next check measures
                // from it.
                this.lastTime = DateTime.Now;

                this.startTime = DateTime.Now;

            }
            catch (Exception ex)
            {
                MyTrace.WriteLineErrorEx(ex.Message, ex);
            }
        }

        // IntPtr hThread and IntPtr hProcess is incremented
        // for every thread/process creating so we need to close
        // the handles after they have been returned from CreateProcess call
        internal static uint CreateProcess(OperationData od, ref string msg
            , ref IntPtr hProcess, ref IntPtr hThread)
        {
            // Returns the new process id and fills hProcess/hThread on success. On failure it
            // returns 0 and leaves a non-empty msg, which is how Invoke tells success from
            // failure.
            try
            {
                // pi receives the handles and the process id; si.cb must hold the StartupInfo
                // size, as the Win32 call requires.
                WinProcess.ProcessInfo pi = new WinProcess.ProcessInfo();
                WinProcess.StartupInfo si = new WinProcess.StartupInfo();

                si.cb = Marshal.SizeOf(typeof(WinProcess.StartupInfo));

                // This stuff here is to set up the filename or program name 
                // and the command line (for multi word stuff) for the 
                // CreateProcess Win32 Api.  The hold n is the first space 
                // char encountered...
                int n = od.OperationText.Trim().IndexOf(" ");

                // is the whole Operation text a quoted string?
                if (od.OperationText.StartsWith(quote))
                {

                    // For quoted text the split point is just after the closing quote. Example: "a
                    // b.exe" -x has its closing quote at index 8, so n becomes 9, appName is "a
                    // b.exe" with quotes and commandLine is " -x". With no closing quote, IndexOf
                    // gives -1 and the launch is refused with msg set.
                    n = od.OperationText.IndexOf(quote, 1);
                    if (n <= 0)
                    {
                        msg = "The Operation text is not properly formed.  If the Operation is enclosed in quotes, make sure both the start and end quote exist.  Use the Preview Operation from the Operations Properties window to check your syntax.";
                        return 0;
                    }

                    n++;
                }

                string appName = String.Empty;
                string commandLine = String.Empty;

                // A positive n splits program and arguments; with no space (n = -1) the whole text
                // is the program name and the command line stays empty.
                if (n > 0)
                {
                    appName = od.OperationText.Substring(0, n);
                    commandLine = od.OperationText.Substring(n, od.OperationText.Length - n);
                }
                else
                {
                    appName = od.OperationText;
                }

                // Remove any quotes from begining and end of appName or the OS 
                // will not be able to locate the file
                if (appName.StartsWith(quote))
                {
                    // Strips one leading quote; the next check strips one trailing quote, leaving
                    // a b.exe in the example above.
                    appName = appName.Substring(1, appName.Length - 1);
                }
                if (appName.EndsWith(quote))
                {
                    appName = appName.Substring(0, appName.Length - 1);
                }

                // Blank working directory becomes null, which makes Windows start the process in
                // the agent's current directory.
                string workingDir = (od.WorkingDir.Trim().Length == 0
                    ? null : od.WorkingDir.Trim());

                // A non-blank value is passed as it was entered in od.WorkingDir, without the
                // trim.
                if (workingDir != null && workingDir.Length > 0)
                {
                    workingDir = od.WorkingDir;
                }

                MyTrace.WriteLineInfo("Operation text: " + appName);
                MyTrace.WriteLineInfo("Command line: " + commandLine);
                MyTrace.WriteLineInfo("User ID: " + od.UserId);

                // Password string returned by the data web service is always encrypted
                // so we decrypt it here
                string pwd = Crypto.Decrypt(od.Password);

                MyTrace.WriteLineInfo("Working Dir: " + workingDir);

                int lasterror = 0;
                bool ok = false;

                // With a user id the process is started under that account through one of two
                // credential paths; without one it runs under the agent's own account.
                if (od.UserId != null && od.UserId.Trim().Length > 0)
                {
                    if (od.Interact)
                    {
                        // winsta0\default is the interactive window station and desktop, so the
                        // process can show its windows on the logged-on session.
                        si.desktop = "winsta0\\default";
                    }

                    string dname = ".";     //local machine name
                    string uname = od.UserId;

                    if (od.UserId.IndexOf("\\") > 0)
                    {
                        string[] parts = uname.Split('\\');
                        dname = parts[0];
                        uname = parts[1];
                    }

                    bool startedWithLogon = false;

                    // Version 5.0 and 5.1 are Windows 2000 and XP. Only there, and only when the
                    // agent is not running as LocalSystem, is CreateProcessWithLogonW used; all
                    // other cases log on and call CreateProcessAsUser.
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 5)
                    {
                        if (Environment.OSVersion.Version.Minor == 0 || Environment.OSVersion.Version.Minor == 1)
                        {
                            if (!RAManager.isLocalSystem)
                            {
                                // Use LogonWithProfile on Win2k and WinXP becase all other methods`
                                // didn't work.
                                //
                                // According to MS, you can't load the user profile with this API 
                                // so in most cases the user profile does not need to be loaded.  
                                // True for Win2k, but not for XP since XP requires the registry 
                                // to execute the operation which is only in the profile.
                                // 
                                // For this version we will assume the user specified a valid account
                                // who wants to run an operation and we will assume they don't 
                                // want to load the users local data like the registry.

                                ok = WinProcess.CreateProcessWithLogonW(
                                    uname,
                                    dname,
                                    pwd,
                                    WinProcess.LogonFlags.WithProfile,
                                    appName,
                                    commandLine,
                                    Convert.ToInt32(od.Priority),
                                    IntPtr.Zero,
                                    workingDir,
                                    ref si, out pi);

                                // Set whether or not the call succeeded, so a failed logon-style
                                // launch does not fall through to the LogonUser path.
                                startedWithLogon = true;
                            }
                        }
                    }

                    if (!startedWithLogon)
                    {
                        IntPtr token = IntPtr.Zero;

                        // Interactive logon for the given account; the token is closed right after
                        // CreateProcessAsUser, whatever that call returns.
                        ok = WinProcess.LogonUser(uname, dname, pwd,
                            WinProcess.LogonType.LOGON32_LOGON_INTERACTIVE,
                            WinProcess.LogonProvider.LOGON32_PROVIDER_DEFAULT, out token);

                        if (ok)
                        {
                            ok = WinProcess.CreateProcessAsUser(token, appName
                                , commandLine, IntPtr.Zero, IntPtr.Zero
                                , 0, Convert.ToInt32(od.Priority), IntPtr.Zero, workingDir
                                , ref si, out pi);
                            WinProcess.CloseHandle(token);
                        }
                    }

                    // Read at once so that later calls cannot replace the thread's last Win32
                    // error.
                    lasterror = Marshal.GetLastWin32Error();
                }
                else
                {
                    // Without a user, the full operation text is passed as the command line with a
                    // null application name, so Windows parses the program path itself.
                    ok = WinProcess.CreateProcess(
                        null,   // appName is in commandline
                        od.OperationText,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        0,
                        Convert.ToInt32(od.Priority),
                        IntPtr.Zero,
                        workingDir,
                        ref si,
                        out pi);
                }

                // On success the handles go to the caller, which closes them in
                // ProcessEndOfOperation or process_Exited.
                if (ok)
                {
                    hProcess = pi.hProcess;
                    hThread = pi.hThread;
                    return pi.dwProcessId;
                }

                // A Win32Exception built without arguments reads the last Win32 error itself, so
                // its Message describes the same failure as lasterror.
                lasterror = Marshal.GetLastWin32Error();

                Win32Exception e = new Win32Exception();

                msg = new StringBuilder()
                    .Append("Unable to start operation (")
                    .Append(od.Name).Append("). ")
                    .Append("CreateProcess failed (")
                    .Append(lasterror.ToString())
                    .Append(" - ")
                    .Append(e.Message)
                    .Append(")")
                    .ToString();

                MyTrace.WriteLineError(Msg.GetMsg(92, "CreateProcess failed", lasterror.ToString(), e.Message));

                MyTrace.WriteLineError("CreateProcess failed with Operation text: " + appName);
                MyTrace.WriteLineError("CreateProcess failed with Command line: " + commandLine);
                MyTrace.WriteLineError("CreateProcess failed with Working Dir: " + workingDir);

                return 0;
            }
            catch (Win32Exception e)
            {
                // If empty operation text is specified we get this error
                // The system cannot find the file specified
                MyTrace.WriteLineError(Msg.GetMsg(92, e.Message, e.NativeErrorCode.ToString()));
                // The catches leave msg set, so Invoke treats the attempt as failed and may retry
                // it.
                msg = new StringBuilder().Append("Unable to start operation (").Append(od.Name).Append("). ").Append(e.Message).ToString();
            }
            catch (Exception e)
            {
                MyTrace.WriteLineError(Msg.GetMsg(128, e.ToString()));
                msg = new StringBuilder().Append("Unable to start operation (").Append(od.Name).Append("). ").Append(e.Message).ToString();
            }

            // Reached only after one of the catches; 0 marks the failure.
            return 0;
        }
        #endregion

        #region internal static methods
        /// <summary>
        /// Retries the launch until msg comes back empty or the attempts run out. With
        /// CreateProcessRetryTimes = 3 and every attempt failing, it makes three attempts and
        /// sleeps CreateProcessRetryDelay after each one, the last included. With a value of 0 or
        /// less it makes one attempt. A success breaks out before any delay.
        /// </summary>
        internal static Process Invoke(OperationData od, ref string msg
            , ref IntPtr hProcess, ref IntPtr hThread)
        {
            msg = "";

            createProcessRetries = 0;

            uint pid;

            do
            {
                msg = "";
                pid = CreateProcess(od, ref msg, ref hProcess, ref hThread);

                if( msg == null || msg.Length == 0 )
                    break;

                if (RAManager.CreateProcessRetryTimes <= 0 )
                    break;
                else
                {
                    MyTrace.WriteLineError(String.Format("Attempt {0}.  Delaying {1} milliseconds.", createProcessRetries + 1, RAManager.CreateProcessRetryDelay));
                    Thread.Sleep(RAManager.CreateProcessRetryDelay);
                }

            } while ( ++createProcessRetries < RAManager.CreateProcessRetryTimes );

            Process p = null;

            try
            {
                // A pid of 0 gives null. GetProcessById throws ArgumentException when the process
                // is no longer running, which also gives null, while hProcess may still hold a
                // handle that Start then checks.
                p = pid > 0 ? Process.GetProcessById(Convert.ToInt32(pid)) : null;
            }
            catch (ArgumentException)
            {
                //Ignore any errors...
                return null;
            }
            return p;
        }
        #endregion

        #region indternal methods
        /// <summary>
        /// Stops myTimer, suspends the process's primary thread through hThread and reports Hold.
        /// The thread handle came from the create call.
        /// </summary>
        internal void PlaceOnHold()
        {
            // Enabled must be read before the timer is disabled below, or holdTimerEnabled would
            // always be false.
            if (myTimer != null && myTimer.Enabled)
                holdTimerEnabled = true;

            if (myTimer != null)
                myTimer.Enabled = false;

            onHold = true;

            try
            {
                WinProcess.SuspendThread(hThread);
                suspended = true;
            }
            catch (Exception e)
            {
                MyTrace.WriteLineErrorEx("Unable to suspend process thread(s).", e);
            }

            statusData.StatusCode = StatusCodeValue.Hold;
            NotifyEs();
            suspended = true;
        }

        /// <summary>
        /// Kills a running process; with EnableRaisingEvents set, its Exited event then runs
        /// process_Exited as for any other exit.
        /// </summary>
        internal void Remove()
        {
            if (process != null && !process.HasExited)
                process.Kill();
        }

        /// <summary>
        /// Resumes the primary thread only if PlaceOnHold suspended it, reports Running, and
        /// restarts myTimer only if it was running when the hold began.
        /// </summary>
        internal void ResumeFromHold()
        {
            if (suspended)
            {
                try
                {
                    WinProcess.ResumeThread(hThread);
                }
                catch (Exception e)
                {
                    MyTrace.WriteLineErrorEx("Unable to suspend process thread(s).", e);
                }
            }
            suspended = false;
            onHold = false;

            statusData.StatusCode = StatusCodeValue.Running;
            NotifyEs();

            if (holdTimerEnabled)
            {
                holdTimerEnabled = false;
                if (myTimer != null)
                {
                    myTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Converts the delay to milliseconds; a delay of zero or less becomes 50 ms in SetTimer.
        /// </summary>
        internal void SetTimeToRun(TimeSpan ts)
        {
            SetTimer((long)ts.TotalMilliseconds);
        }
        #endregion

        #region public properties
        /// <summary>
        /// Reads and writes the same od field as the internal operationData property.
        /// </summary>
        public OperationData Operation
        {
            get { return od; }
            set { od = value; }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Asks Windows for the exit code through hProcess. While the process still runs, Windows
        /// reports STILL_ACTIVE (259), so notifications sent before the exit carry that value. A
        /// zero handle makes the call fail and leaves 0.
        /// </summary>
        private int GetExitCode()
        {
            IntPtr exitCode = IntPtr.Zero;

            WinProcess.GetExitCodeProcess(this.hProcess, ref exitCode);

            return exitCode.ToInt32();
        }

        /// <summary>
        /// Converts MoreThan to milliseconds: 30 Seconds gives 30000 and 2 Minutes gives 120000.
        /// Any unit other than Seconds is treated as minutes.
        /// </summary>
        private long GetThresholdInterval()
        {
            return od.MoreThanUnit == OperationRunTimeUnit.Seconds? od.MoreThan * 1000
                : od.MoreThan * 60 * 1000;
        }

        /// <summary>
        /// Stops the threshold timer first, so it cannot fire after the outcome has been judged,
        /// then processes the end of the operation.
        /// </summary>
        private void processHasExited()
        {
            if (thTimer != null)
            {
                thTimer.Enabled = false;
            }

            ProcessEndOfOperation();
        }

        /// <summary>
        /// Raised by Process on a worker thread. After a threshold timeout, Threshold_Elapsed has
        /// already reported Error, so this only removes the request and closes the handles.
        /// </summary>
        private void process_Exited(object sender, System.EventArgs e)
        {
            if (!runThresholdExceeded)
                processHasExited();
            else
            {
                RAManager.Remove(rd);
                WinProcess.CloseHandle(this.hProcess);
                WinProcess.CloseHandle(this.hThread);
            }
        }

        /// <summary>
        /// Computes the interval from MoreThan and its unit, the same conversion
        /// GetThresholdInterval makes, and creates the timer and its handler only once.
        /// </summary>
        private void SetThresholdTimer(long interval)
        {
            if (od.MoreThan == 0)
            {
                return;
            }
            if (this.thTimer == null)
            {
                this.thTimer = new System.Timers.Timer();
                this.thTimer.Elapsed
                    += new System.Timers.ElapsedEventHandler(Threshold_Elapsed);
            }

            if (od.MoreThanUnit == OperationRunTimeUnit.Seconds)
            {
                this.thTimer.Interval = od.MoreThan * 1000;
            }
            else
            {
                this.thTimer.Interval = od.MoreThan * 1000 * 60; //minutes
            }

            this.thTimer.Enabled = true;
        }

        /// <summary>
        /// Fires when the operation runs past MoreThan. For example, with MoreThan 10 in Seconds
        /// and a successful kill, the detail becomes "The Operation has exceeded its run threshold
        /// time of 10 Seconds. Operation was terminated successfully" and the status is Error.
        /// Without Terminate the process keeps running and the status is still Error.
        /// </summary>
        private void Threshold_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // if a process quits due to using all its allocated run threshold 
                //time the Exited event will be called for the operation

                //Don't give the process Exited event a chance to fire when we kill 
                //the process!!!
                thTimer.Enabled = false;
                // Set before events are touched, so any Exited event that still arrives takes the
                // cleanup-only branch of process_Exited.
                runThresholdExceeded = true;
                process.EnableRaisingEvents = false;

                if (this.od.Terminate)
                {
                    try
                    {
                        if (!process.HasExited)
                        {
                            // Kill does not wait for the exit; the 300 ms sleep gives it time
                            // before HasExited is checked again.
                            process.Kill();
                            System.Threading.Thread.Sleep(300); //allow time for process to terminate
                        }

                        if (!process.HasExited)
                        {
                            IntPtr exitCode = new IntPtr();
                            exitCode = IntPtr.Zero;
                            // Second attempt through the native handle when Kill has not ended the
                            // process in time.
                            WinProcess.TerminateProcess(this.hProcess, ref exitCode);

                            // Re-enabled so that process_Exited can remove the request and close
                            // the handles once the process does exit.
                            process.EnableRaisingEvents = true;
                        }
                        if (!process.HasExited)
                        {
                            statusData.StatusDetail = "Attempt to terminate Operation but the Operation may not have terminated.";
                        }
                        else
                        {
                            statusData.StatusDetail = "Operation was terminated successfully";
                            // The request is removed here only when the exit is confirmed.
                            RAManager.Remove(rd);
                        }
                    }
                    catch (Exception ex)
                    {
                        statusData.StatusDetail = "Attempt to terminate Operation but the Operation may not have terminated.";
                        MyTrace.WriteLineErrorEx(ex.Message, ex);
                    }
                }
                else
                {
                    // Without Terminate the process keeps running; re-enabling events lets its
                    // later exit reach the cleanup-only branch of process_Exited.
                    process.EnableRaisingEvents = true;
                }

                // Puts the threshold text in front of any detail written above.
                statusData.StatusDetail = new StringBuilder()
                    .Append("The Operation has exceeded its run threshold time of ")
                    .Append(od.MoreThan.ToString()).Append(" ").Append(od.MoreThanUnit.ToString()).Append(". ")
                    .Append(statusData.StatusDetail).ToString();

                statusData.StatusCode = StatusCodeValue.Error;
                NotifyEs();
            }
            catch (Exception ex)
            {
                UnexpectedError(ex, true);
            }
        }

        /// <summary>
        /// Creates the ServerInfo once and reuses it for every notification.
        /// </summary>
        private ServerInfo GetServerInfo()
        {
            if (this.serverInfo == null)
            {
                this.serverInfo = new ServerInfo();
            }

            return serverInfo;
        }

        /// <summary>
        /// Adds the request's step and operation numbers to the response, binary-serializes it into
        /// memory, and passes the stream with QueueData details to QueueWriter.
        /// </summary>
        private void WriteResponse(ResponseData responseData)
        {
            MemoryStream ms = new MemoryStream();

            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

            responseData.StepSeqNbr = rd.StepSeqNbr;
            responseData.OperationSeqNbr = rd.OperationSeqNbr;

            b.Serialize(ms, responseData);

            QueueData qd = new QueueData();

            qd.AppName = responseData.AppName;
            qd.ComputerName = responseData.Computer;
            qd.CreateDate = DateTime.Now;

            // The modifying user comes from the thread principal, then the process's Windows
            // identity, and finally the literal "system" when both names are empty.
            qd.ModUser = Thread.CurrentPrincipal.Identity.Name;

            if (qd.ModUser.Length == 0)
                qd.ModUser = WindowsIdentity.GetCurrent().Name; //system account

            if (qd.ModUser.Length == 0)
                qd.ModUser = "system";

            QueueWriter.Write(qd, ms);
        }

        /// <summary>
        /// Fills the shared response from the request, the current status and the exit code, queues
        /// it, then contacts the ES computer with JobStatusUpdate. Errors are logged and not
        /// thrown, so callers continue after a failed notification.
        /// </summary>
        private void NotifyEs()
        {
            try
            {
                GetResponseData().AppName = rd.OperationData.AppName;
                GetResponseData().JobName = rd.JobName;
                GetResponseData().StepName = rd.StepName;
                GetResponseData().OperationData = rd.OperationData;
                GetResponseData().ExitCode = GetExitCode();

                // A null detail is sent as an empty string.
                GetResponseData().Message = statusData.StatusDetail == null ? "" : statusData.StatusDetail;
                GetResponseData().Status = statusData.StatusCode;
                GetResponseData().Computer = RAManager.raComputerName;
                GetResponseData().ComputerGroupName = rd.ComputerGroupName;
                GetResponseData().RAServerData = GetServerInfo().Item();

                // Left untouched when the request has no dependency name; because the response
                // object is reused, an earlier value would stay.
                if (rd.DependencyName != null)
                    GetResponseData().DependencyName = rd.DependencyName;

                WriteResponse(GetResponseData());

                string error = string.Empty;

                SendToClient.ContactES(rd.EsComputer, ref error, NotifyMessageCode.JobStatusUpdate);

                if (error.Length != 0)
                    MyTrace.WriteLineError("Unable to notify ES of event.  " + (error));
            }
            catch (Exception ee)
            {
                MyTrace.WriteLineErrorEx("Unable to write to message queue for AppName ("
                    + od.AppName + ") Operation (" + od.Name + ").", ee);
            }
        }

        /// <summary>
        /// Runs the exit-code, keyword and minimum-run-time checks in that order; each check runs
        /// only if the ones before it passed. For example, a failed exit-code check sets all three
        /// flags to false without reading the log. The finally block notifies, removes the request
        /// and closes both handles, even after an exception.
        /// </summary>
        private void ProcessEndOfOperation()
        {
            try
            {
                bool isSuccess = IsSuccessExitCode();

                this.GetResponseData().SuccessExitCode = isSuccess;

                if (isSuccess)
                    isSuccess = IsSuccessKeyword();

                this.GetResponseData().SuccessKeyword = isSuccess;

                if (isSuccess)
                    isSuccess = IsValidRunThreshold();

                this.GetResponseData().SuccessRunThreshold = isSuccess;

                if (isSuccess)
                    statusData.StatusCode = StatusCodeValue.Completed;
                else
                    statusData.StatusCode = StatusCodeValue.Error;
            }
            catch (Exception ex)
            {
                UnexpectedError(ex, true);
            }
            finally
            {
                this.NotifyEs();

                RAManager.Remove(rd);

                WinProcess.CloseHandle(this.hProcess);
                WinProcess.CloseHandle(this.hThread);
            }
        }

        /// <summary>
        /// Counts the matches of the expression in text, compiling a new Regex on each call. An
        /// invalid pattern throws ArgumentException, which reaches the catch in
        /// ProcessEndOfOperation.
        /// </summary>
        protected int MyMatch(string text, string expression, RegexOptions options)
        {
            Regex regex = new Regex(expression, options);

            MatchCollection mcol = regex.Matches(text);

            return mcol.Count;
        }

        /// <summary>
        /// Passes when no keyword expression is set. Otherwise it reads the whole output log and
        /// compares the match count with KeywordMatchCount. Example: expression ERROR, EqualTo,
        /// count 0, and a log with two matches gives detail "Match count=2.  Expected match
        /// count=0" and false. A condition other than the three handled ones always fails.
        /// </summary>
        private bool IsSuccessKeyword()
        {
            if (od.KeywordExpression == null || od.KeywordExpression.Trim().Length == 0)
                return true;

            string log = null;
            StreamReader sr = null;

            string logfilename = od.OutputLogFile;

            try
            {
                // File.Exists is false for a null or empty path, so such a path gives the
                // not-found detail.
                if (File.Exists(logfilename))
                {
                    sr = new StreamReader(logfilename);
                    log = sr.ReadToEnd();
                }
                else
                {
                    statusData.StatusDetail = new StringBuilder()
                        .Append("The Application Log file (").Append(logfilename)
                        .Append(").  Was not found.").ToString();

                    return false;
                }
            }
            catch (Exception e)
            {
                statusData.StatusDetail = new StringBuilder()
                    .Append("Unable to access application log file(").Append(logfilename)
                    .Append("). ").Append(e.Message).ToString();

                return false;
            }
            finally
            {
                // Closed in finally so the log file is released on every path, including the early
                // returns.
                if (sr != null)
                    sr.Close();
            }

            int matchCount = 0;

            if (od.KeywordMatchCase)
                matchCount = MyMatch(log, od.KeywordExpression, RegexOptions.None);
            else
                matchCount = MyMatch(log, od.KeywordExpression, RegexOptions.IgnoreCase);

            string symb = "";

            if (od.KeywordCondition == ExitCondition.EqualTo)
            {
                symb = "=";
                if (matchCount == od.KeywordMatchCount)
                {
                    return true;
                }
            }

            if (od.KeywordCondition == ExitCondition.LessThan)
            {

                symb = "<";
                if (matchCount < od.KeywordMatchCount)
                {
                    return true;
                }
            }

            if (od.KeywordCondition == ExitCondition.GreaterThan)
            {
                symb = ">";
                if (matchCount > od.KeywordMatchCount)
                {
                    return true;
                }
            }

            statusData.StatusDetail = new StringBuilder()
                .Append("Keyword expression (")
                .Append(od.KeywordExpression)
                .Append(") did not match.  Match count=")
                .Append(matchCount.ToString())
                .Append(".  Expected match count")
                .Append(symb)
                .Append(od.KeywordMatchCount)
                .ToString();

            return false;
        }

        /// <summary>
        /// Applies the regex to the decimal exit code, e.g. "0" or "-1", ignoring case. Example:
        /// expression ^0$ with EqualTo and count 1 passes for exit code 0 (one match) and fails for
        /// exit code 2 (zero matches). A blank expression always passes.
        /// </summary>
        private bool IsSuccessExitCode()
        {
            if (od.ExitCodeExpression == null || od.ExitCodeExpression.Trim().Length == 0)
                return true;

            int matchCount = MyMatch(GetExitCode().ToString(), od.ExitCodeExpression, RegexOptions.IgnoreCase);

            string symb = "";

            if (od.ExitCodeCondition == ExitCondition.EqualTo)
            {
                symb = "=";
                if (matchCount == od.ExitCodeMatchCount)
                {
                    return true;
                }
            }

            if (od.ExitCodeCondition == ExitCondition.LessThan)
            {

                symb = "<";
                if (matchCount < od.ExitCodeMatchCount)
                {
                    return true;
                }
            }

            if (od.ExitCodeCondition == ExitCondition.GreaterThan)
            {
                symb = ">";
                if (matchCount > od.ExitCodeMatchCount)
                {
                    return true;
                }
            }

            statusData.StatusDetail = new StringBuilder()
                .Append("Exit code expression (")
                .Append(od.ExitCodeExpression)
                .Append(") did not match exit code (")
                .Append(GetExitCode().ToString()).Append(").  Match count=")
                .Append(matchCount.ToString())
                .Append(" expected count")
                .Append(symb)
                .Append(od.ExitCodeMatchCount)
                .ToString();

            return false;
        }

        /// <summary>
        /// LessThan is the minimum run time, and zero disables the check. Example: LessThan 30 in
        /// Seconds with 12 seconds since startTime fails with a detail. Units other than Seconds
        /// and Minutes always pass.
        /// </summary>
        private bool IsValidRunThreshold()
        {
            if (od.LessThan == 0)
            {
                return true;
            }

            TimeSpan ts = DateTime.Now.Subtract(startTime);

            if (od.LessThanUnit == OperationRunTimeUnit.Seconds
                && ts.TotalSeconds < od.LessThan)
            {
                statusData.StatusDetail = new StringBuilder()
                    .Append("The Operation did not run for the minimum time specified (")
                    .Append(od.LessThan.ToString())
                    .Append(") seconds.").ToString();

                return false;
            }

            if (od.LessThanUnit == OperationRunTimeUnit.Minutes
                && ts.TotalMinutes < od.LessThan)
            {
                statusData.StatusDetail = new StringBuilder()
                    .Append("The Operation did not run for the minimum time specified (")
                    .Append(od.LessThan.ToString())
                    .Append(") minutes.").ToString();

                return false;
            }
            return true;
        }
        #endregion

        #region internal properties
        /// <summary>
        /// Second accessor for the same od field as Operation.
        /// </summary>
        internal AlneNo.SmartBatch.Data.OperationData operationData
        {
            get { return this.od; }
            set { this.od = value; }
        }

        /// <summary>
        /// Read-only access to the request this operation was built from.
        /// </summary>
        internal RequestData GetRequestData
        {
            get { return this.rd; }
        }

        /// <summary>
        /// Replacing this object changes what later notifications report, since NotifyEs and the
        /// checks read statusData.
        /// </summary>
        internal StatusData RAStatusData
        {
            get
            {
                return statusData;
            }
            set
            {
                statusData = value;
            }
        }
        #endregion
    }
}
