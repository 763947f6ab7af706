/*
 * Command-line tool that reads one text file, applies numbered find/replace pairs taken from
 * key=value arguments, and writes the result back over the same file. Main hands the arguments to
 * Process, which first sets up trace logging into a SmartReplaceLogs folder beside the executable.
 * Process then checks the file name and the first find/replace pair, printing usage and returning
 * when either is missing. The file is read once into a StringBuilder, the pairs are applied in
 * order from 1 upward, and WriteStringAsFile overwrites the file with the combined text. The
 * finally block flushes and closes the trace on every exit from Process, including early returns
 * and caught exceptions.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Reflection;
using AlneNo.SmartBatch.Util;

namespace SmartReplace {
    class SmartReplace
    {
        /// <summary>
        /// Fallback log size in bytes (16 × 1024 × 1024), used when the MaxLogFileSize app setting
        /// is absent.
        /// </summary>
        private const int MaxLogFileSize = 16777216;
        /// <summary>
        /// Simple usage display.
        /// </summary>
        private void Usage(string[] args) {
            string usageMessage = "usage: [path]SmartReplace.exe FileName=<fileName> Find1=<find1Value> Replace1=<replace1Value> Find2=<find2Value> Replace2=<replace2Value>";
            Console.WriteLine(usageMessage);
            Console.WriteLine("Arguments:");
            MyTrace.WriteLineInfo("Arguments:");
            // Echoes each received argument with its index to both the console and the trace, so a
            // malformed key is visible in either place.
            for (int i = 0; i < args.Length; i++) {
                Console.WriteLine(i.ToString() + ". " + args[i]);
                MyTrace.WriteLineInfo(i.ToString() + ". " + args[i]);
            }

            MyTrace.WriteLineInfo(usageMessage);
        }

        /// <summary>
        /// Write string as file.
        /// </summary>
        /// <param name="fileName">fileName</param>
        /// <param name="contents">contents</param>
        public void WriteStringAsFile(String fileName, String contents) {
            // Only an existing file is ever written; a null or missing path returns silently
            // without creating anything.
            if (fileName == null) {
                return;
            }

            if (!File.Exists(fileName)) {
                return;
            }

            try {
                // The false argument opens the writer in overwrite mode, so the old contents are
                // replaced rather than appended to.
                StreamWriter file = new StreamWriter(fileName, false);
                file.Write(contents);
                file.Flush();
            } catch (Exception ex) {
                MyTrace.WriteLineError("Unable to write the file (" + fileName + "). " + ex.ToString());
            }
        }

        /// <summary>
        /// Applies the numbered find and replace values to the contents of the given file.
        /// </summary>
        /// <param name="args">fileName, findN and replaceN key=value pairs.</param>
        internal void Process(string[] args) {
            try {

                //Logging
                string executeFileNamePathRoot = Assembly.GetEntryAssembly().Location;
                // The log folder sits beside the running executable, taken from the text up to and
                // including its last directory separator.
                string logFilePath = executeFileNamePathRoot.Substring(0, executeFileNamePathRoot.LastIndexOf(Path.DirectorySeparatorChar) + 1) + "SmartReplaceLogs" + Path.DirectorySeparatorChar;
                // Keeps the text after the last separator, e.g. "C:\tools\SmartReplace.exe" gives
                // "SmartReplace.exe", and the log is then named "SmartReplace.log".
                string executeFileName = executeFileNamePathRoot.Substring(executeFileNamePathRoot.LastIndexOf(Path.DirectorySeparatorChar) + 1, executeFileNamePathRoot.Length - executeFileNamePathRoot.LastIndexOf(Path.DirectorySeparatorChar) - 1);

                // A non-numeric setting makes Convert.ToInt32 throw, which the outer catch
                // records.
                int maxLogFileSize = Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogFileSize", SmartReplace.MaxLogFileSize.ToString()));
                MyTrace.SetDefaultListner(logFilePath, executeFileName.Replace(".exe", ".log"), maxLogFileSize, "SmartReplaceLogs");

                string productName = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
                string productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
                MyTrace.WriteLineInfo(productName + " - V" + productVersion + " started.");
                
                string fileName = ParameterParser.GetPostfixText("fileName=", args);
                if (fileName == null || fileName.Trim().Length == 0) {
                    MyTrace.WriteLineError("A file name must be specified.");
                    this.Usage(args);
                    return;
                }

                if (!File.Exists(fileName))
                {
                    MyTrace.WriteLineError("The file name (" + fileName + ") could not be found.");
                    this.Usage(args);
                    return;
                }

                
                FileUtil fileUtil = new FileUtil();
                // All replacements work on this in-memory copy; the file is written once, at the
                // end.
                StringBuilder builder = new StringBuilder(fileUtil.GetFileContents(fileName));

                String find = null;
                String replace = null;
                // Pair 1 is checked up front so at least one complete pair exists; the loop below
                // reads it again.
                find = ParameterParser.GetPostfixText("find1=", args);
                replace = ParameterParser.GetPostfixText("replace1=", args);
                if (find == null || find.Trim().Length == 0) {
                    MyTrace.WriteLineError("At least one find and replace value must be specified.");
                    this.Usage(args);
                    return;
                }

                if (replace == null || replace.Trim().Length == 0) {
                    MyTrace.WriteLineError("At least one find and replace value must be specified.");
                    this.Usage(args);
                    return;
                }

                MyTrace.WriteLineInfo("Processing argument count=" + args.Length);
                MyTrace.WriteLineInfo("Processing for file (" + fileName + ").");
                bool done = true;
                int i = 0;
                // Runs i = 1, 2, … and stops at the first index whose find or replace is missing
                // or blank. Given find1, replace1, find2 and no replace2, only pair 1 is applied
                // and find3 is never read.
                do
                {
                    i++;
                    find = ParameterParser.GetPostfixText("find" + i.ToString() + "=", args);
                    // The match ignores case and surrounding spaces, so " @domainname@ " also
                    // takes the user's domain as its replacement, and any replaceN for that index
                    // is ignored.
                    if (find != null && find.ToUpper().Trim() == "@DOMAINNAME@")
                    {
                        replace = Environment.UserDomainName;
                    }
                    else {
                        replace = ParameterParser.GetPostfixText("replace" + i.ToString() + "=", args);
                    }
                    if (find == null || find.Trim().Length == 0 || replace == null || replace.Trim().Length == 0)
                    {
                        done = false;
                    }
                    else
                    {
                        MyTrace.WriteLineInfo("Processing replace for find value (" + find + ") replace value (" + replace + ").");
                        // Pairs act on earlier results and match case exactly: with find1=a,
                        // replace1=b, find2=b, replace2=c, every original "a" ends up as "c".
                        builder.Replace(find, replace);
                    }
                } while (done);

                this.WriteStringAsFile(fileName, builder.ToString());
                MyTrace.WriteLineInfo("Completed.");
                return;
            } catch (Exception ex) {
                MyTrace.WriteLineErrorEx(ex.Message, ex);
            } finally {
                MyTrace.Flush();
                MyTrace.Close();
            }
        }

        /// <summary>
        /// Main entry point for this console application.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            // Prints the domain name before any processing, which shows the value an @DOMAINNAME@
            // find would receive.
            Console.WriteLine(Environment.UserDomainName);
            SmartReplace replace = new SmartReplace();
            replace.Process( args);
        }
    }
}
