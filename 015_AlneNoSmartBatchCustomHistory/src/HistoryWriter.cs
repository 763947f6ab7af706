/*
 * Appends one formatted line per history event to a log file in a "CustomHistory" folder under the
 * process base directory, creating the folder and file when they are missing. The static
 * constructor fixes the path. Write then derives the folder, builds the line, opens the file for
 * create or append, writes and flushes it, and closes it in finally. Failures go to MyTrace
 * instead of reaching the caller.
 */
using System;
using System.IO;
using System.Text;

using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.CustomHistory
{
    public class HistoryWriter : ICustomHistory {

        private System.IO.StreamWriter sw = null;
        private static String path;

        private static string dir;

        /// <summary>
        /// The path is fixed once per process from the install folder, so every instance
        /// writes to the same file.
        /// </summary>
        static HistoryWriter()
        {
            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CustomHistory", "CustomHistory.log");
        }

        public void Write(Guid eventId, string operationName, string stepName, string jobName, HistoryEvents historyEvents, string message)
        {
            try
            {
                // The folder is derived lazily from the log path by cutting after its last
                // separator.
                if (dir == null || dir == string.Empty)
                {
                    // The +1 keeps the trailing separator, so a path such as
                    // C:\App\CustomHistory\CustomHistory.log gives C:\App\CustomHistory\.
                    dir = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                }

                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // Each field is wrapped in parentheses so that empty names still leave a visible
                // slot.
                var output = new StringBuilder()
                        .Append("History Event ID (")
                        .Append(eventId.ToString())
                        .Append(") Operation (")
                        .Append(operationName)
                        .Append(") Step (")
                        .Append(stepName)
                        .Append(") Job (")
                        .Append(jobName)
                        .Append(") - History event (")
                        .Append(Enum.GetName(typeof(HistoryEvents), historyEvents))
                        .Append(") Message:  ")
                        .Append(message).ToString();

                // CreateText starts a new file and AppendText adds to an existing one, so earlier
                // lines are kept.
                if (File.Exists(path) == false)
                {
                    sw = File.CreateText(path);
                }
                else
                {
                    sw = File.AppendText(path);
                }
                sw.WriteLine(output);
                sw.Flush();
            }
            catch (Exception e)
            {
                // Any failure in creating the folder, opening the file or writing is logged here
                // and swallowed.
                MyTrace.WriteLineError("Unable to process custom history. " + e.Message);
            }
            finally
            {
                // The writer is closed after every call to release the file handle, whether or not
                // the write succeeded.
                if (sw != null)
                    sw.Close();
            }
        }
    }
}
