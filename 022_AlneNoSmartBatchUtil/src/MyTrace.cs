/*
 * Routes log messages at different levels through System.Diagnostics.Trace, filtered by one shared
 * TraceSwitch that stays null until SetDefaultListner or SetDefaultListnerES runs, so every Write
 * method does nothing before setup. Setup first rotates the existing log into numbered backups and
 * then adds a TextWriterTraceListener to the process-wide listener collection. Each message goes
 * through FormatLine, which ends it with punctuation and prefixes the local date and time.
 * Event-log names are read from configuration on first use and cached, and WriteEventLog writes to
 * the Windows event log whatever the switch is set to.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;

namespace AlneNo.SmartBatch.Util {

/// <summary>
/// Summary description for MyTrace.
/// </summary>
public class MyTrace {

	/// <summary>
	/// The fallback for all five lazily read names below.
	/// </summary>
	private static string defaultLogName = "SmartBatch";
	private static string eventLogName = null;
	private static string esEventLogSource = null;
	private static string nsEventLogSource = null;
	private static string raEventLogSource = null;
	private static string adminEventLogSource = null;

	/// <summary>
	/// Null until a setup call. Each setup call replaces it, and its level comes from the
	/// configured switch named "generalSwitch".
	/// </summary>
	private static TraceSwitch generalSwitch;

	/// <summary>
	/// Frames are logged at Info level, so nothing is written when the switch is set below Info.
	/// </summary>
	public static void WriteStackTrace(StackTrace trace) {
		for(int idx = 0; idx < trace.FrameCount; idx++) {
			StackFrame frame = trace.GetFrame(idx);
			WriteLineInfo("MethodName: " + frame.GetMethod());                  
		}
	}

	/// <summary>
	/// Returns the Event Log source of the ES.
	/// </summary>
	public static string ESEventLogSource {
		get {
			if (esEventLogSource == null) {
				// The value is read once and cached, so configuration changes after the first read
				// are not seen.
				esEventLogSource = Configuration.GetStringAppSetting(AppSettings.ESEventLogSource, defaultLogName);
			}
			return esEventLogSource;
		}
	}

	/// <summary>
	/// Returns the Event Log source of the NS.
	/// </summary>
	public static string NSEventLogSource {
		get {
			if (nsEventLogSource == null) {
				nsEventLogSource = Configuration.GetStringAppSetting(AppSettings.NSEventLogSource, defaultLogName);
			}
			return nsEventLogSource;
		}
	}

	/// <summary>
	/// Returns the Event Log source of the RA.
	/// </summary>
	public static string RAEventLogSource {
		get {
			if (raEventLogSource == null) {
				raEventLogSource = Configuration.GetStringAppSetting(AppSettings.RAEventLogSource, defaultLogName);
			}
			return raEventLogSource;
		}
	}

	/// <summary>
	/// Returns the Event Log source of the Admin.
	/// </summary>
	public static string AdminEventLogSource {
		get {
			if (adminEventLogSource == null) {
				adminEventLogSource = Configuration.GetStringAppSetting(AppSettings.AdminEventLogSource, defaultLogName);
			}
			return adminEventLogSource;
		}
	}

	/// <summary>
	/// Returns the Name of the Event Log.
	/// </summary>
	public static string EventLogName {
		get {
			if (eventLogName == null) {
				eventLogName = Configuration.GetStringAppSetting(AppSettings.EventLogName, defaultLogName);
			}
			return eventLogName;
		}
	}

	/// <summary>
	/// Rotates the service trace files.
	/// </summary>
	public static void RotateESLog(string logDir, string fileName, int maxSize) {
		// Service logs keep 30 numbered backups, while client logs keep 6.
		RotateLog(logDir, fileName, maxSize, 30);
	}

	/// <summary>
	/// Roates the trace logs.
	/// </summary>
	private static void RotateLog(string logDir, string fileName, int maxSize, int count) {
		// Example: fileName "SmartBatch.log" with a 1200-byte current log and maxSize 1000 deletes
		// SmartBatch.30, shifts .29→.30 down to .1→.2, closes the trace listeners, then renames
		// SmartBatch.log to SmartBatch.1.
		if (!Directory.Exists(logDir)) {
			Directory.CreateDirectory(logDir);
		}
		// fileName must contain a dot; otherwise LastIndexOf returns -1 and Substring throws. The
		// extension is dropped and ".log" is used below, whatever the original extension was.
		fileName = fileName.Substring(0, fileName.LastIndexOf("."));
		if (logDir.EndsWith(Path.DirectorySeparatorChar.ToString())) {
			fileName = logDir + fileName;
		} else {
			fileName = logDir + Path.DirectorySeparatorChar + fileName;
		}
		// When no .log file exists, the shifting still runs; moves of missing files fail inside
		// RenameFile and are only logged.
		if (File.Exists(fileName + ".log")) {
				FileInfo info = new FileInfo(fileName + ".log");
				if (info.Length <= maxSize) {
					return;
				}
		}
		DeleteFile(fileName + "." + count.ToString());
		// Renaming from the highest number down keeps each target free, since the top backup was
		// deleted just above.
		for (int ii = count; ii > 1; ii--) {
				RenameFile(fileName + "." + (ii-1).ToString(), fileName + "." + (ii).ToString());
		}
		// This closes every Trace listener, releasing the handle on the current log so it can be
		// renamed.
		Close();
		RenameFile(fileName + ".log", fileName + ".1");
	}

	/// <summary>
	/// Rotates the client log files.
	/// </summary>
	public static void RotateLog(string logDir, string fileName, int maxSize) {
		RotateLog(logDir, fileName, maxSize, 6);
	}

	/// <summary>
	/// Delete a file
	/// </summary>
	private static void DeleteFile(string fileName) {
		try	{
				File.Delete(fileName);
		}
		catch(Exception e) {
				// Failures are reported through the trace itself, and rotation carries on.
				WriteLineError(e.Message);
		}
	}

	/// <summary>
	/// Rename a File
	/// </summary>
	private static void RenameFile(string sourceFileName, string destFileName) {
		try	{
				// File.Move throws if the source is missing or the target exists; either failure
				// leaves that backup where it was.
				File.Move(sourceFileName, destFileName);
		}
		catch(Exception e) {
				WriteLineError(e.Message);
		}
	}

	/// <summary>
	/// Sets the default log file for the executive server.
	/// </summary>
	public static void SetDefaultListnerES(string logDir, string fileName, int maxSize, string name) {
		generalSwitch = new TraceSwitch("generalSwitch", name);

		// A trailing separator is added so that logDir + fileName below forms a path.
		if (!logDir.EndsWith(Path.DirectorySeparatorChar.ToString())) {
			logDir += Path.DirectorySeparatorChar;
		}
		// Rotation acts on base name + ".log", so it rotates the file this listener writes only
		// when fileName ends in ".log".
		RotateESLog(logDir, fileName, maxSize);
		// Listeners accumulate in the process-wide Trace.Listeners collection across calls.
		Trace.Listeners.Add(new TextWriterTraceListener(logDir + fileName, name));
	}

	/// <summary>
	///  Sets the default log file for applications.
	/// </summary>
	public static void SetDefaultListner(string logDir, string fileName, int maxSize) {
		generalSwitch = new TraceSwitch("generalSwitch", "SmartBatch Logging");

		if (!logDir.EndsWith(Path.DirectorySeparatorChar.ToString())) {
			logDir += Path.DirectorySeparatorChar;
		}
		RotateLog(logDir, fileName, maxSize);
		// The client overload names its listener "generalSwitch".
		Trace.Listeners.Add(new TextWriterTraceListener(logDir + fileName, "generalSwitch"));
	}

	/// <summary>
	/// Same as the overload above, except that the listener and the switch description take the
	/// given name.
	/// </summary>
	public static void SetDefaultListner(string logDir, string fileName, int maxSize, string name) {
		generalSwitch = new TraceSwitch("generalSwitch", name);

		if (!logDir.EndsWith(Path.DirectorySeparatorChar.ToString())) {
			logDir += Path.DirectorySeparatorChar;
		}
		RotateLog(logDir, fileName, maxSize);
		Trace.Listeners.Add(new TextWriterTraceListener(logDir + fileName, name));
	}

	/// <summary>
	/// Formats a line of log text.
	/// </summary>
	private static string FormatLine(string msg) {
		// msg must not be null. Example: "Disk full" becomes "<short date> <long time>: Disk
		// full.", using the current culture's formats.
		if (!msg.EndsWith(".") && !msg.EndsWith(":") && !msg.EndsWith(";") &&
			!msg.EndsWith(",") && !msg.EndsWith("?") && !msg.EndsWith("!")) {
			msg += ".";
		}
		DateTime now = DateTime.Now;
		StringBuilder fmtMsg = new StringBuilder();
		fmtMsg. Append(now.ToShortDateString()) .Append(" ")
				.Append(now.ToLongTimeString()) .Append(": ")
				.Append(msg);
		return fmtMsg.ToString();
	}

	/// <summary>
	/// Write a message to the Event log.
	/// </summary>
	/// <remarks><code>
	///	EventLog.WriteEntry("MyApp", "You are going to crash.");
	///	EventLog.WriteEntry("MyApp", "You have crashed.",
	///	EventLogEntryType.Error);
	///	EventLog.WriteEntry("MyApp", "Have a nice crash.",
	///	EventLogEntryType.Warning);
	///	</code>
	///</remarks>
	public static void WriteEventLog(string source, string msg) {
		// Every exception is swallowed, so a failed event-log write never reaches the caller and
		// leaves no trace.
		try {
			EventLog.WriteEntry(source, msg);
		}
		catch(Win32Exception) {
		}
		catch(Exception) {
		}
	}

	/// <summary>
	/// Write an Error level trace.
	/// </summary>
	public static void WriteErrorEx(string msg) {
		if(generalSwitch == null) {
			return;
		}
		try {
			if(generalSwitch.TraceError) {
				// The Write variants add no newline, so consecutive messages run together on one
				// line.
				Trace.Write(FormatLine(msg));
			}
		}
		catch(Win32Exception e) {
			// Only Win32Exception is caught here; other exceptions from listeners reach the
			// caller.
			int hr = e.NativeErrorCode;
		}
	}
	/// <summary>
	/// Write an Error level trace with a New Line.
	/// </summary>
	public static void WriteLineError(string msg) {
		if(generalSwitch == null) {
			return;
		}
		try {
			if(generalSwitch.TraceError) {
				Trace.WriteLine(FormatLine(msg));
			}
		}
		catch(Win32Exception e) {
			int hr = e.NativeErrorCode;
		}
	}
		public static void WriteErrorEx(string msg, Exception e) {
			if(generalSwitch == null) {
					return;
			}
			try {
				if(generalSwitch.TraceError) {
					Trace.Write(FormatLine(msg));
				}
				if(generalSwitch.TraceVerbose) {
					// At Verbose level, the stack trace captured from the exception e follows the
					// message.
					Trace.Write(new StackTrace(e).ToString());
				}
			}
			catch(Win32Exception wx) {
				int hr = wx.NativeErrorCode;
			}
		}
		public static void WriteLineErrorEx(string msg, Exception e) {
			if(generalSwitch == null) {
					return;
			}
			try {
				if(generalSwitch.TraceError) {
					Trace.WriteLine(FormatLine(msg));
				}
				if(generalSwitch.TraceVerbose) {
					Trace.WriteLine(new StackTrace(e).ToString());
				}
			}
			catch(Win32Exception wx) {
				int hr = wx.NativeErrorCode;
			}
		}
		public static void WriteInfo(string msg) {
			if(generalSwitch == null) {
				return;
			}
			try {
				// TraceInfo is true when the switch level is Info or Verbose.
				if(generalSwitch.TraceInfo) {
					Trace.Write(FormatLine(msg));
				}
			}
			catch(Win32Exception e) {
				int hr = e.NativeErrorCode;
			}
		}
		public static void WriteLineInfo(string msg) {
			if(generalSwitch == null) {
				return;
			}
			try {
				if(generalSwitch.TraceInfo) {
					Trace.WriteLine(FormatLine(msg));
				}
			}
			catch(Win32Exception e) {
				int hr = e.NativeErrorCode;
			}
		}
		public static void WriteLineVerbose(string msg) {
			if(generalSwitch == null) {
				return;
			}
			try {
				if(generalSwitch.TraceVerbose) {
					Trace.WriteLine(FormatLine(msg));
				}
			}
			catch(Win32Exception e) {
				int hr = e.NativeErrorCode;
			}
		}
		public static void WriteWarning(string msg) {
			if(generalSwitch == null) {
				return;
			}
			try {
				// TraceWarning is true at the Warning, Info or Verbose level.
				if(generalSwitch.TraceWarning) {
					Trace.Write(FormatLine(msg));
				}
			}
			catch(Win32Exception e) {
				int hr = e.NativeErrorCode;
			}
		}
		public static void WriteLineWarning(string msg) {
			if(generalSwitch == null) {
				return;
			}
			try {
				if(generalSwitch.TraceWarning) {
					Trace.WriteLine(FormatLine(msg));
				}
			}
			catch(Win32Exception e) {
				int hr = e.NativeErrorCode;
			}
		}
		public static void Flush() {
			try {
				Trace.Flush();
			}
			catch(Win32Exception e) {
				int hr = e.NativeErrorCode;
			}
		}
		public static void Close() {
			// RotateLog calls this before renaming the current log file.
			Trace.Close();
		}
	} //end class
} //namespace
