/*
 * Console program that sets one named parameter of an application through a remote Params facade.
 * Main calls DoProcess, which wraps ProcessSetParameter so any exception is logged, the trace is
 * flushed and closed, and the outcome becomes exit code 0 or 1. ProcessSetParameter opens a log
 * beside the executable, sets up remoting, reads AppName, Name and one of Value or FileName from
 * the arguments, fetches the stored ParamData, replaces its value and sends it back with Update.
 * The fields carry the parsed arguments so GetFileContents can reach fileName.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.SmartSetParameter
{
	class SmartSetParameter
	{
		/// <summary>
		/// Used only when the MaxLogFileSize app setting is absent.
		/// </summary>
		private const int MaxLogFileSize = (16*1024*1024); // 16MB
	
        private string fileName;
        private string paramName;
        private string appName;
        private string paramValue;


		private void Usage(String[] args) 
		{
			String syntax = "usage: [path]SmartSetParameter.exe AppName=Default Name=<name> Value=<value> FileName=<fileName>";
            
            Console.WriteLine(syntax);
			Console.WriteLine("Arguments:");
            MyTrace.WriteLineInfo("Arguments:");
            for (int i = 0; i < args.Length; ++i) 
			{
				Console.WriteLine(i + ". " + args[i]);
                MyTrace.WriteLineInfo(i + ". " + args[i]);

			}
            MyTrace.WriteLineInfo(syntax);
            
			
		}

   

        internal void SetupRemoting() 
        {
            Remote.Initialize("0");
        } 


        /// <summary>
        /// Stores the trimmed text after "fieldName=" in userValue; an empty result logs an error,
        /// prints usage and returns false.
        /// </summary>
        private bool RequiredField(String fieldName, ref String userValue, String[] args) 
        {
			userValue = ParameterParser.GetPostfixText(fieldName + "=",args).Trim();
			if (userValue == null || userValue.Length == 0) 
			{
                MyTrace.WriteLineError(fieldName + " parameter is required.");
				Usage(args);
				return false;
            }

            return true;
        }



        internal String GetFileContents() 
        {
            String contents = new FileUtil().GetFileContents(fileName);
            // A file over 255 characters keeps only its first 254, so 300 characters become 254,
            // while exactly 255 stays whole.
            if (contents.Length > 255) 
            {
                contents = contents.Substring(0,254);
            }
            return contents;
        }
   
        
     
        internal bool ProcessSetParameter(String[] args) 
        {
            string exeName = Assembly.GetEntryAssembly().Location;
            // Keeps the executable's folder up to and including its last separator, so
            // C:\apps\SmartSetParameter.exe logs under C:\apps\SmartSetParameterLogs\.
            string logDir = exeName.Substring(0,exeName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1) + "SmartSetParameterLogs" + System.IO.Path.DirectorySeparatorChar;
            string name = exeName.Substring(exeName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1,exeName.Length - exeName.LastIndexOf(System.IO.Path.DirectorySeparatorChar) - 1);
            // The setting is read as text and converted; a non-numeric value throws, which
            // DoProcess logs and turns into failure.
            int maxLogFileSize = Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogFileSize",MaxLogFileSize.ToString()));

            // With the name from the path, SmartSetParameter.exe becomes the log file
            // SmartSetParameter.log.
            MyTrace.SetDefaultListner(logDir,name.Replace(".exe",".log"),maxLogFileSize,"SmartProcessMonitor");
            // Remoting is set up before the facade proxy is requested.
            SetupRemoting();

            String productName = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
            String productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
            MyTrace.WriteLineInfo(productName + " - V" + productVersion + " started.");

			if (!RequiredField("AppName",ref appName,args)) 
			{
				return false;
			}
			if (!RequiredField("Name",ref paramName,args)) 
			{
				return false;
			}
			// Value is not trimmed, so surrounding spaces reach the stored parameter.
			paramValue = ParameterParser.GetPostfixText("Value=",args);
            // The file name is trimmed and lowercased before it is read.
            fileName = ParameterParser.GetPostfixText("FileName=",args).Trim().ToLower();

            if (paramValue == null && fileName == null) 
			{
				MyTrace.WriteLineError("The Value or FileName must be specified.");
				return false;
			}
            // Both checks treat empty text as absent, so only a non-empty Value with a non-empty
            // FileName is rejected here.
            if (paramValue != null && paramValue.Length > 0 && fileName != null && fileName.Length > 0) 
			{
                MyTrace.WriteLineError("The Value or FileName must be specified -- not both.");
				return false;
			}
            
            ParamData data = null;

            // File contents replace any Value text.
            if (fileName != null && fileName.Length > 0) 
            {
                paramValue = GetFileContents();
            }

            global::AlneNo.SmartBatch.Facade.Params param = (global::AlneNo.SmartBatch.Facade.Params)RemoteRequest.Instance().GetFacadeObject(FacadeUrl.Parameters.ToString());
            // Fetches the existing record for this application and name, so only its value changes
            // before Update.
            data = (ParamData) param.Item(appName,paramName);

            data.ParamValue = paramValue;

            param.Update(data);


            return true;
        }


   

        internal bool DoProcess(String [] args) 
		{
            try 
			{
                return ProcessSetParameter(args);
            } 
			catch(Exception e) 
			{
                // Failures are logged and reported through the exit code.
                MyTrace.WriteLineErrorEx("Completed in error.",e);
                return false;
            }
            finally 
			{
                // Runs on success, on false returns and after exceptions, flushing buffered
                // entries before the trace closes.
                MyTrace.Flush();
                MyTrace.Close();
            }
		}


        [STAThread]
        static int Main(string[] args) 
        {
            SmartSetParameter main = new SmartSetParameter();
            // True maps to exit code 0, anything else to 1.
            return main.DoProcess(args) ? 0 : 1;
        }
   



    }
}
