/*
 * Command-line batch that deletes history records in a date range for one application group, or
 * for every group when AppName is "*". Main calls Process, which starts remoting, parses the
 * arguments into the date, app name and computer fields, and runs the delete only when parsing
 * succeeds. ProcessDelete either handles the single name or walks each group returned by the
 * ApplicationGroups facade. Each group ends in a DeleteAllInRange call on the remote History
 * object. Exceptions are logged rather than rethrown, and the trace is flushed and closed at the
 * end.
 */
namespace AlneNo.SmartBatch.SmartDeleteHistory
{
	using System;
	using System.Reflection;
	using AlneNo.SmartBatch.Data;
	using AlneNo.SmartBatch.Facade;
	using AlneNo.SmartBatch.Util;
	using System.Diagnostics;

	internal class SmartDeleteHistory
	{
		private string appName;
		private DateTime startDate = DateTime.MinValue;
		private DateTime endDate = DateTime.MinValue;
		private IHistory  history;
		private	int dateOffSet ;
		private string computer;
		/// <summary>
		/// This is the fallback for the MaxLogFileSize setting: 16777216 (16 × 1024 × 1024).
		/// </summary>
		private const int MaxLogFileSize = 16777216;
		/// <summary>
		/// Prints the usage line, then echoes each argument with its index, to both the console and
		/// the trace.
		/// </summary>
		private void Usage(string[] args)
		{
			string usage = "usage: [path]SmartDeleteLog.exe AppName=<appName or * for all> StartDate=<date> EndDate=<date> DateOffSet=<intValue> Computer=<ESComputer>";

			System.Console.WriteLine(usage);
			System.Console.WriteLine("Arguments:");
			MyTrace.WriteLineInfo("Arguments:");
			for (int i=0; i < args.Length; i++) 
			{
				System.Console.WriteLine(i + ". " + args[i]);
				MyTrace.WriteLineInfo(i + ". " + args[i]);
			}
			MyTrace.WriteLineInfo(usage);
		}

		internal void SetupRemoting()
		{
			// Concatenating 0 with "" passes the string "0".
			Remote.Initialize(0 + "");
		}

		private void ProcessAllApps()
		{
			IFacade facade = null;

			if (facade == null)
			{
				facade = RemoteRequest.Instance().GetFacadeObject("ApplicationGroups");
			}

			foreach (System.Collections.DictionaryEntry de in facade.Items(""))
			{
				// Each entry's Value must be ApplicationData. Any other type throws
				// InvalidCastException, which Process catches and logs.
				ApplicationData applicationData = (ApplicationData) de.Value;

				ProcessSingleApp(applicationData.AppName);
			}
		}

		internal void ProcessDelete()
		{
			if (appName == "*")
			{
				ProcessAllApps();
			}
			else
			{
				ProcessSingleApp(appName);
			}
		}

		private bool ProcessArgs(string[] args)
		{
			string MAINPROCESS = Assembly.GetEntryAssembly().Location;
			// The log folder sits beside the executable. For example, C:\bin\Tool.exe gives
			// C:\bin\SmartDeleteHistoryLogs\.
			string IMPORT_LOG_PATH = MAINPROCESS.Substring(0,MAINPROCESS.LastIndexOf(System.IO.Path.DirectorySeparatorChar))+ System.IO.Path.DirectorySeparatorChar + "SmartDeleteHistoryLogs" + System.IO.Path.DirectorySeparatorChar;
			
			// This takes the file name after the last separator, for example Tool.exe, which
			// becomes Tool.log below.
			string IMPORT_LOG_FILE = MAINPROCESS.Substring((MAINPROCESS.LastIndexOf(System.IO.Path.DirectorySeparatorChar))+1,MAINPROCESS.Length-(MAINPROCESS.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) -1);
			
			//get the configuration file elements using the common configuration class "Configration"
			int maxLogFileSize = Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogFileSize", MaxLogFileSize.ToString()));
	
			
			MyTrace.SetDefaultListner(IMPORT_LOG_PATH, IMPORT_LOG_FILE.Replace(".exe", ".log") , maxLogFileSize,"SmartDeleteHistory");					
		
			string title = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
			string version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
			
			
			MyTrace.WriteLineInfo(title + " - V" + version + " started.");

			
			string dateOffSetString = ParameterParser.GetPostfixText("dateoffset=", args);
			if (dateOffSetString !=null  && dateOffSetString.Trim().Length != 0) 
			{
				dateOffSet = Convert.ToInt32(dateOffSetString);			
			
			}

			string startDateString	= ParameterParser.GetPostfixText("startDate=", args);
			string endDateString	= ParameterParser.GetPostfixText("endDate=", args);
			
			// A day offset and explicit dates are mutually exclusive, so giving both stops the
			// run.
			if (dateOffSetString !=null  && dateOffSetString.Trim().Length != 0 &&
				((startDateString != null && startDateString.Trim().Length != 0
				 || endDateString != null && endDateString.Trim().Length != 0)
			   ))
			{
				MyTrace.WriteLineError("You cannot specify a DateOffSet with a Start Date or EndDate");
				Usage(args);
				return false;
				
			}
			if (dateOffSetString.Trim().Length == 0
				&& startDateString.Trim().Length == 0
				&& endDateString.Trim().Length == 0)
			{
				MyTrace.WriteLineError("No parameters provided.");
				Usage(args);

				return false;
			}

			// For example, an offset of 3 on the 10th gives the 7th at 23:59:59. A zero or
			// negative offset keeps today at 23:59:59.
			if (dateOffSet > 0)
			{
				endDate = new DateTime(DateTime.Now.Year,DateTime.Now.Month, DateTime.Now.Day,23,59,59);
				endDate = endDate.Subtract(new TimeSpan(dateOffSet,0,0,0));	
			
			}
			else
			{
			endDate = new DateTime(DateTime.Now.Year,DateTime.Now.Month, DateTime.Now.Day,23,59,59);
			
			}
		// The start date is 1900-01-01 unless StartDate is given; EndDate replaces the cut-off.
		startDate = new DateTime(1900,1,1,0,0,0);
			if (startDateString != null && startDateString.Trim().Length != 0)
			{
				// Convert.ToDateTime parses the date with the current culture. A malformed date
				// throws FormatException, which Process logs.
				startDate = Convert.ToDateTime(startDateString);
			}
			if (endDateString != null && endDateString.Trim().Length != 0)
			{
				endDate = Convert.ToDateTime(endDateString);
			}
			// Get app group name.
			appName = ParameterParser.GetPostfixText("appName=", args);
			// AppName is checked only after the dates, so date errors are reported first.
			if (appName == null || appName.Trim().Length == 0)
			{
				MyTrace.WriteLineError("The AppName argument was not specified.");
				Usage(args);

				return false;
			}

			 computer = ParameterParser.GetPostfixText("computer=", args);
			// A missing value, or "local" or "localhost" in any case, falls back to this machine's
			// name.
			if (computer == null || computer.Trim().Length == 0 || computer.ToLower() == "local" || computer.ToLower() == "localhost")
			{
				computer = System.Environment.MachineName;
			}

			// This is set before ProcessDelete asks for any remote object.
			Remote.EsComputer = computer;
            MyTrace.WriteLineInfo("Computer: " + computer);
			
			return true;
		}
		internal bool Process(string[] args)
		{
			try
			{
				SetupRemoting();

				// When ProcessArgs returns false it has already logged the reason and the usage
				// text, so nothing is deleted.
				if (ProcessArgs(args))
				{
					ProcessDelete();
				}
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx(e.Message, e);
			}
			finally
			{
				MyTrace.Flush();
				MyTrace.Close();
			}
			// The method returns true whatever happened, and Main ignores the value.
			return true;
		}

		private History GetHistory()
		{
			// A new proxy is fetched on each call and kept in the history field, then cast to the
			// History class.
			history = (IHistory) Activator.GetObject(typeof(IHistory), Remote.Url("History"));
			return (History) history;
		}

		private void ProcessSingleApp(string appName)
		{
			MyTrace.WriteLineInfo("Deleting Histroy for Application Group (" + appName + ") Start Date (" + startDate.ToShortDateString() + ") End Date (" + endDate.ToShortDateString() + ").");
			GetHistory().DeleteAllInRange(appName, startDate, endDate);
			MyTrace.WriteLineInfo("Delete completed successfully for Application Group (" + appName + ").");
		
		}

		[STAThread]
		private static void Main(string[] args)
		{
			SmartDeleteHistory main = new SmartDeleteHistory();

			main.Process(args);
		}
	}	
}
