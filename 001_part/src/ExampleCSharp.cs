using System;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Security.Principal;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;

/// <summary>
/// Sample client that asks the local batch-job server to run the "test" operation; exits 0 once the
/// request is sent, -1 on any exception.
/// </summary>
public class ExampleCSharp
{
 public static  int Main(String[] args)
 {
  try
  {
   System.String currentDir=Environment.CurrentDirectory.ToString();
   System.String logFile="Samples.log";
   
      
   MyTrace.SetDefaultListner(currentDir,logFile,32768,"Samples");
   // Get the configuration so we can use .Net Remoting 
   String configFile = System.Reflection.Assembly.GetEntryAssembly().Location + ".config";
   // Must run before Activator.GetObject so the remoting channels from the config file exist.
   RemotingConfiguration.Configure(configFile,false);
   

   Console.WriteLine("Number of command line parameters = {0}",args.Length);
   for(int i = 0;i<args.Length;i++)
   {
    Console.WriteLine(String.Format("Arg({0}) = {1}",i,args[i]));
   }
    
   //--------------------------------START MODULE---------------------
   // Return a proxy object to the AlneNo.SmartBatch.Facade.Operations Remote Object on this
   // computer ("local"; Mono resolves the computer's own name to its network address only)
   Operations operations = 
    (Operations)Activator.GetObject(typeof(IFacade),Remote.Url("Operations","local","3230"));
    
    OperationData operation = new OperationData();
    operation.Name = "test";
    operation.AppName   = "Default";
    // The request names the current Windows account as its user.
    operation.ModUser = WindowsIdentity.GetCurrent().Name;
   //  call the execute function
    operations.Execute(operation);

    MyTrace.WriteLineInfo("Execute was initiated.");


  }
 catch(Exception ex)
 {
  Console.WriteLine(ex.Message);
  // Only the exception message is printed; nothing is written to the trace log here.
  return -1;
 }
 return 0;
 }
}
