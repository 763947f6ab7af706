/*
 * Runs as a command-line tool that reads key=value arguments, loads them into SmtpEmail's static
 * properties and then calls SmtpEmail.Send to mail them. Main creates an instance and calls
 * DoSendMail. DoSendMail runs ProcessArguments and flushes and closes the trace in its finally
 * block. ProcessArguments sets up the trace listener first, so every later log line goes to a
 * size-capped file next to the executable. If the To, From, Subject or Server value is missing,
 * the usage text is printed and the method returns before anything is sent.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Web.Mail;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SmartSendMail
{
	class SmartSendMail
	{
		/// <summary>
		/// Default log size cap in bytes (16 × 1024 × 1024), used when the MaxLogFileSize app
		/// setting is absent.
		/// </summary>
		const int MaxLogFileSize = 16777216;

		void Usage(string[] args)
		{
			string msg = "usage: SmartSendMail.exe To=<To>, From=<From>, Subject=<Subject>, FileName1=<FileName1>, Server=<Server>, BodyFileName=<BodyFileName>, Type=<html or text>";
			Console.WriteLine(msg);
			Console.WriteLine("Arguments:");

			MyTrace.WriteLineInfo("Arguments:");
			for(int i = 0; i < args.Length; i++)
			{
				Console.WriteLine(i.ToString() + ". " + args[i]);
				MyTrace.WriteLineInfo(i.ToString() + ". " + args[i]);
			}
			MyTrace.WriteLineInfo(msg);
		}

		/// <summary>
		/// Echoes the message to the console and to the error log, so an operator sees it both live
		/// and afterwards.
		/// </summary>
		void WriteIt(string msg)
		{
			System.Console.WriteLine(msg);
			MyTrace.WriteLineError(msg);
		}
		internal void ProcessArguments(string[] args)
		{
			// Where is this program located?
			string logDirectory = Assembly.GetEntryAssembly().Location;
			// Takes the text after the last separator. For a location ending in
			// "\bin\SmartSendMail.exe", myName becomes "SmartSendMail.exe".
			string myName = logDirectory.Substring(logDirectory.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1, logDirectory.Length - logDirectory.LastIndexOf(System.IO.Path.DirectorySeparatorChar)-1);

			// The log folder is the executable's folder plus "SmartSendMailLogs" and a trailing
			// separator. The log file name is the executable name with ".exe" replaced by ".log".
			logDirectory = logDirectory.Substring(0,logDirectory.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1) + "SmartSendMailLogs" + System.IO.Path.DirectorySeparatorChar;
			// A non-numeric setting makes Convert.ToInt32 throw, and DoSendMail catches that
			// exception.
			int maxLogFileSize = System.Convert.ToInt32(AlneNo.SmartBatch.Util.Configuration.GetStringAppSetting("MaxLogFileSize", MaxLogFileSize.ToString()));
			MyTrace.SetDefaultListner(logDirectory, myName.Replace(".exe",".log"), maxLogFileSize, "SmartSendMail");

			Exception e = new Exception("This is the outter message");
			MyTrace.WriteLineErrorEx("test", e);

			// Get product info.
			string productName;
			string productVersion;
			System.Diagnostics.FileVersionInfo myFileVersionInfo;
			myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
			productName = myFileVersionInfo.ProductName;
			productVersion = myFileVersionInfo.ProductVersion;
			MyTrace.WriteLineInfo(productName + " - V" + productVersion + " started.");

			// Check for valid arguments.
			if (args.Length == 0 || args.Length < 5)
			{
				WriteIt("Invalid number of arguments (" + args.Length + ").");
				this.Usage(args);
				return;
			}

			// A null or empty result for a key is treated as a missing argument.
			string sTo = ParameterParser.GetPostfixText("to=", args);
			if (sTo == null || sTo.Length == 0)
			{
				WriteIt("The SendTo argument must be supplied.");
				this.Usage(args);
				return;
			}

			string sFrom = ParameterParser.GetPostfixText("from=", args);
			if (sFrom == null || sFrom.Length == 0)
			{
				WriteIt("The SendFrom argument must be supplied.");
				this.Usage(args);
				return;
			}

			string sSubject = ParameterParser.GetPostfixText("subject=", args);
			if (sSubject == null || sSubject.Length == 0)
			{
				WriteIt("The Subject argument must be supplied.");
				this.Usage(args);
				return;
			}

			// at this point there is no limit on the number of parameters, because they are read until one is not found.
			int fileNumberIndex = 1;
			string fileName = null;
			ArrayList fileNames = new ArrayList();

			// Reads FileName1, FileName2 and so on, stopping at the first index with no value.
			// Given FileName1 and FileName3 but no FileName2, only FileName1 is attached.
			do
			{
				fileName = ParameterParser.GetPostfixText("filename" + fileNumberIndex.ToString() + "=", args);
				if(fileName != null && fileName.Length > 0)
				{
					fileNames.Add(fileName);
				}
				fileNumberIndex++;
			}
			while(fileName != null && fileName.Length > 0);

			string sServer = ParameterParser.GetPostfixText("server=", args);
			if (sServer == null || sServer.Length == 0)
			{
				MyTrace.WriteLineError("The Server argument must be supplied.");
				this.Usage(args);
				return;
			}

			// Optional. When it is absent, GetBodyText supplies an empty body.
			string bodyFileName = ParameterParser.GetPostfixText("bodyfilename=", args);

			// Defaults to "text". The == comparison is exact, so only "html" selects HTML, and
			// values such as "HTML" fall to text.
			string type = ParameterParser.GetPostfixText("type=", args);
			if (type == null || type.Trim().Length == 0)
			{
				type = "text";
			}
			
			// SmtpEmail keeps its state in static fields that Send reads, so every property must
			// be assigned before Send is called.
			try
			{
				SmtpEmail.BodyFileName = bodyFileName;
				SmtpEmail.Subject = sSubject;
				SmtpEmail.SendTo = sTo;
				SmtpEmail.SendFrom = sFrom;
				SmtpEmail.Server = sServer;
				SmtpEmail.FileName = (string[])fileNames.ToArray(typeof(string));
				if(type == "html")
				{
					SmtpEmail.EmailMessageFormat = MailFormat.Html;
				}
				else
				{
					SmtpEmail.EmailMessageFormat = MailFormat.Text;
				}
				
				SmtpEmail.Send();
			}
			catch(Exception ex)
			{
				// A failure is reported on the console and in the log, and the completion line
				// below is still written.
				WriteIt(ex.Message);
				MyTrace.WriteLineErrorEx(ex.Message, ex);
			}
			
			MyTrace.WriteLineInfo(productName + "." + productVersion + " completed.");
		}

		/// <summary>
		/// Wraps the whole run so that any exception is logged and the trace is always flushed and
		/// closed before the process ends.
		/// </summary>
		internal void DoSendMail(string[] args)
		{
			try
			{
				this.ProcessArguments(args);
				MyTrace.WriteLineInfo("Completed.");
			}
			catch(Exception ex)
			{
				MyTrace.WriteLineErrorEx("Complete in error.", ex);
			}
			finally
			{
				MyTrace.Flush();
				MyTrace.Close();
			}
		}

		[STAThread]
		static void Main(string[] args)
		{
			SmartSendMail c = new SmartSendMail();
			c.DoSendMail(args);
		}
	}
}
