/*
 * Launches one operation, step or job held by a remote scheduling service, chosen by command-line
 * arguments. Process sets up a size-limited log beside the executable, reads the arguments and the
 * port setting, validates them, initialises remoting and hands off to ProcessAction, which for the
 * execute action calls ExecuteObject. ExecuteObject obtains a remoting proxy for the matching
 * facade, looks the object up by application group and name, and runs it. The fields hold the
 * parsed arguments, so Process must fill them before any remoting call is made; the log is flushed
 * and closed whenever Process ends.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting;
using AlneNo.SmartBatch.Util;

namespace SmartStart
{
  using AlneNo.SmartBatch.Facade;
  using AlneNo.SmartBatch.Data;
  /// <summary>
  /// An application that launches other applications.
  /// </summary>
  /// <remarks>
  /// SmartStart takes as it's command line an objectType (operation, job, or step), an appGroup, and an objectName and launches
  /// that object.
  /// </remarks>
  internal class SmartStart
  {
    /// <summary>
    /// Default log size limit in bytes, 16 × 1024 × 1024; the MaxLogFileSize app setting overrides
    /// it.
    /// </summary>
    const int MaxLogFileSize = 16777216;

    string objectName = string.Empty;
    string objectType = string.Empty;
    string appGroup = string.Empty;
    string computer = string.Empty;
    string action = string.Empty;
    /// <summary>
    /// Fallback port used when the ESPort app setting is absent; Process replaces it before any
    /// proxy is built.
    /// </summary>
    string esPort = "3230";

    IOperations operation;
    ISteps step;
    IJobs job;

    /// <summary>
    /// Echoes every received argument, numbered from 0, to both the console and the trace log, so a
    /// rejected command line can be diagnosed from either.
    /// </summary>
    void Usage(string[] args)
    {
      string message = "usage: [path]SmartStart.exe objectName=<objectName> objectType=<objectType>";
      Console.WriteLine(message);
      MyTrace.WriteLineInfo("Argument count=" + args.Length);
      Console.WriteLine("Arguments:");
      if(args.Length>0)
      {
        MyTrace.WriteLineInfo("Arguments:");
      }
      for(int count=0;count<args.Length;++count)
      {
        Console.WriteLine(count + ". " + args[count] );
        MyTrace.WriteLineInfo(count + ". " + args[count] );
      }
      MyTrace.WriteLineInfo(message);
    }

    /// <summary>
    /// Setup remoting.
    /// </summary>
    internal void SetupRemoting()
    {
      Remote.Initialize("0");
    }

    /// <summary>
    /// Activator.GetObject only builds a proxy and does not contact the server, so an unreachable
    /// computer or port surfaces at the first facade call. Each call creates a new proxy and
    /// overwrites the field.
    /// </summary>
    AlneNo.SmartBatch.Facade.Operations GetOperation()
    {
      operation = (AlneNo.SmartBatch.Facade.IOperations)Activator.GetObject(typeof(AlneNo.SmartBatch.Facade.IOperations),Remote.Url(AlneNo.SmartBatch.Facade.FacadeUrl.Operations.ToString(),computer,esPort));
      return (AlneNo.SmartBatch.Facade.Operations)operation;
    }

    AlneNo.SmartBatch.Facade.Steps GetStep()
    {
      step = (AlneNo.SmartBatch.Facade.ISteps)Activator.GetObject(typeof(AlneNo.SmartBatch.Facade.ISteps),Remote.Url(AlneNo.SmartBatch.Facade.FacadeUrl.Steps.ToString(),computer,esPort));
      return (AlneNo.SmartBatch.Facade.Steps)step;
    }

    AlneNo.SmartBatch.Facade.Jobs GetJob()
    {
      job = (AlneNo.SmartBatch.Facade.IJobs)Activator.GetObject(typeof(AlneNo.SmartBatch.Facade.IJobs),Remote.Url(AlneNo.SmartBatch.Facade.FacadeUrl.Jobs.ToString(),computer,esPort));
      return (AlneNo.SmartBatch.Facade.Jobs)job;
    }

    internal void ExecuteObject()
    {
      // objectType must match exactly in lowercase; any other value, such as "Job", falls through
      // with no action and no error logged.
      switch(objectType)
      {
        case "operation":
          // A null result from Item is treated as not found; the facade is fetched again for
          // Execute, so lookup and execution go through separate proxies.
          OperationData operationData = (OperationData)GetOperation().Item(appGroup,objectName);
          if(operationData != null)
          {
            GetOperation().Execute(operationData,false);
          }
          else
          {
            MyTrace.WriteLineError("The Operation was not found or an error occurred trying to obtain the Operation.");
          }
          break;
        case "step":
          StepData stepData = (StepData)GetStep().Item(appGroup,objectName);
          if(stepData != null)
          {
            GetStep().Execute(stepData,false);
          }
          else
          {
            MyTrace.WriteLineError("The Step was not found or an error occurred trying to obtain the Step.");
          }
          break;
        case "job":
          JobData jobData = (JobData)GetJob().Item(appGroup,objectName);
          if(jobData != null)
          {
            GetJob().Execute(jobData,false);
          }
          else
          {
            MyTrace.WriteLineError("The Job was not found or an error occurred trying to obtain the job.");
          }
          break;
      }
    }

    internal void ProcessAction()
    {
      // Only the exact lowercase "execute" is handled; any other action is silently ignored, yet
      // Process still logs completion.
      if(action=="execute")
      {
        switch(action)
        {
          case "execute":
            ExecuteObject();
            MyTrace.WriteLineInfo(String.Format("Execute has been processed for object ({0}) type ({1}).",objectName,objectType));
            break;
        }
      }
    }

    /// <summary>
    /// The application entry point.
    /// </summary>
    /// <param name="args">Command line arguments.</param>
    internal void Process(string [] args)
    {
      try
      {
          // This is the full path of the executable. For /opt/app/SmartStart.exe the log folder
          // becomes /opt/app/SmartStartLogs/ and the log file SmartStart.log.
          string baseDir = Assembly.GetEntryAssembly().Location;
          string logFilePath = baseDir.Substring(0,baseDir.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1)+"SmartStartLogs"+System.IO.Path.DirectorySeparatorChar;
          string urlLogFileName = baseDir.Substring(baseDir.LastIndexOf(System.IO.Path.DirectorySeparatorChar)+1,baseDir.Length-baseDir.LastIndexOf(System.IO.Path.DirectorySeparatorChar)-1);
          // A non-numeric setting makes Convert throw; the catch below logs it and nothing is
          // launched.
          Int32 maxLogFileSize = Convert.ToInt32(Configuration.GetStringAppSetting("MaxLogFileSize",MaxLogFileSize.ToString()));
          MyTrace.SetDefaultListner(logFilePath,urlLogFileName.Replace(".exe",".log"),maxLogFileSize,"SmartStartLogs");
          string productName = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductName;
          string productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
          MyTrace.WriteLineInfo(productName+" - V"+productVersion+" started.");
          // Parameters use name=value form, e.g. objectName=Nightly objectType=job Action=execute.
          objectName        = ParameterParser.GetPostfixText("objectName=",args);
          objectType        = ParameterParser.GetPostfixText("objectType=",args);
          action            = ParameterParser.GetPostfixText("Action=",args);
          appGroup          = ParameterParser.GetPostfixText("AppGroup=",args);
          // Only an empty group gets the default; a group of spaces has nonzero length, skips
          // this, and is rejected by the trim check below.
          if(appGroup.Length==0)
          {
            appGroup = "default";
          }
          computer          = ParameterParser.GetPostfixText("computer=",args);
          esPort      = Configuration.GetStringAppSetting("ESPort",esPort);
          MyTrace.WriteLineInfo("Processing argument count="+args.Length);

          // Checks run in the order name, type, action, group; the first failure logs, prints
          // usage and returns, and the finally block still closes the log.
          if(objectName==null || objectName.Trim().Length==0)
          {
            MyTrace.WriteLineError("An objectName must be specified.");
            Usage(args);
            return;
          }

          if(objectType==null || objectType.Trim().Length==0)
          {
            MyTrace.WriteLineError("An objectType must be specified.");
            Usage(args);
            return;
          }


          if(action==null || action.Trim().Length==0) 
          {
            MyTrace.WriteLineError("An Action must be specified.");
            Usage(args);
            return;
          }

          if(appGroup ==null || appGroup.Trim().Length==0)
          {
            MyTrace.WriteLineError("An appGroup must be specified.");
            Usage(args);
            return;
          }

          // If no computer is given, the scheduling server is assumed to run on this machine
          // ("local": Mono resolves the machine's own name to its network address only).
          if(computer ==null || computer.Trim().Length==0)
          {
            computer = "local";
          }

          // Remoting must be initialised before ProcessAction creates any proxy.
          SetupRemoting();
          MyTrace.WriteLineInfo("Processing for objectName ("+objectName+").");
          MyTrace.WriteLineInfo("Processing for objectType ("+objectType+").");

          MyTrace.WriteLineInfo("Processing action: "+action+".");
          ProcessAction();
          MyTrace.WriteLineInfo("Completed.");
      }
      catch (Exception ex)
      {
        // Any exception, including remoting failures from the facade calls, is logged here rather
        // than propagated to Main.
        MyTrace.WriteLineErrorEx(ex.Message,ex);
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
      // Writes the user's domain name to the console before any logging is set up.
      Console.WriteLine(Environment.UserDomainName);
      SmartStart smartStart = new SmartStart();
      smartStart.Process(args);
    }
  }
}
