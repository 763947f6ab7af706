/*
 * Waits for a number of seconds given on the command line, with optional trace logging. Main
 * creates an instance and calls Process, which reads the "log=" argument, sets up a log file
 * beside the executable if asked, then reads and checks "waitTime=" before sleeping. Bad or
 * missing wait values print usage and return early. Exceptions raised inside Process are caught
 * and sent to MyTrace.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using AlneNo.SmartBatch.Util;
using System.Threading;

namespace SmartWait
{
    internal class SmartWait
    {
        /// <summary>
        /// Fallback log size of 16 MiB (16 × 1024 × 1024 bytes), used when the MaxLogFileSize app
        /// setting is absent.
        /// </summary>
        private const int MaxLogFileSize = 16777216;

        /// <summary>
        /// Prints the expected syntax, then echoes every received argument with its index to both
        /// the console and the trace.
        /// </summary>
        private void Usage(String[] args)
        {
            String msg;

            msg = "usage: [path]SmartWait.exe WaitTime=<seconds> NoLog=true";
            Console.WriteLine(msg);
            Console.WriteLine("Arguments:");

            MyTrace.WriteLineInfo("Arguments:");
            for (int i = 0; i < args.Length; i++)
            {
                Console.WriteLine(i + ". " + args[i]);
                MyTrace.WriteLineInfo(i + ". " + args[i]);
            }

            MyTrace.WriteLineInfo(msg);
        }

        internal void Process(String[] args)
        {
            try
            {
                Boolean enableLog;
                // Defaults to "false" when absent; Convert.ToBoolean accepts "true" or "false" in
                // any case and throws FormatException otherwise, which the catch below handles.
                enableLog = Convert.ToBoolean(ParameterParser.GetPostfixText("log=", args, "false"));

                if (enableLog)
                {
                    String processFullName;
                    String logDir;
                    String progName;
                    int maxLogFileSize;
                    String progName1;
                    String progVersion;

                    processFullName = Assembly.GetEntryAssembly().Location;
                    // The log folder sits beside the executable, so the path is cut just after its
                    // last directory separator.
                    logDir = processFullName.Substring(0, processFullName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1) + "SmartWaitLogs" + System.IO.Path.DirectorySeparatorChar;
                    // Takes the file name after the last separator, e.g. "C:\bin\SmartWait.exe"
                    // gives "SmartWait.exe", so the log becomes "SmartWait.log".
                    progName = processFullName.Substring(processFullName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1, processFullName.Length - processFullName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) - 1);

                    maxLogFileSize = Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogFileSize", MaxLogFileSize.ToString()));
                    MyTrace.SetDefaultListner(logDir, progName.Replace(".exe", ".log"), maxLogFileSize, "SmartWaitLogs");

                    progName1 = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
                    progVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
                    MyTrace.WriteLineInfo(progName1 + " - V" + progVersion + " started.");
                }

                String waitTimeStr;
                waitTimeStr = ParameterParser.GetPostfixText("waitTime=", args);

                // Null or whitespace-only values are rejected here before conversion.
                if (waitTimeStr == null || waitTimeStr.Trim().Length == 0)
                {
                    if (enableLog)
                    {
                        MyTrace.WriteLineError("Invalid waitTime.  The value must be greater than 0.");
                    }
                    Usage(args);
                    return;
                }

                // Non-numeric text throws FormatException and ends in the catch block.
                int waitTime = Convert.ToInt32(waitTimeStr);

                if (waitTime <= 0)
                {
                    if (enableLog)
                    {
                        MyTrace.WriteLineError("Invalid waitTime.  The value must be greater than 0.");
                    }
                    Usage(args);
                    return;
                }

                if (enableLog)
                {
                    MyTrace.WriteLineInfo("Sleeping for (" + waitTime + ") ...");
                }
                // Seconds are turned into milliseconds, e.g. 5 becomes 5000.
                System.Threading.Thread.Sleep(waitTime * 1000);

                if (enableLog)
                {
                    MyTrace.WriteLineInfo("Completed.");
                }
            }
            catch (Exception ex)
            {
                // Errors are written through MyTrace whether or not "log=" enabled the file
                // listener.
                MyTrace.WriteLineErrorEx(ex.Message, ex);
            }
        }

        [STAThread]
        private static void Main(String[] args)
        {
            SmartWait prog = new SmartWait();
            prog.Process(args);
        }
    }
}
