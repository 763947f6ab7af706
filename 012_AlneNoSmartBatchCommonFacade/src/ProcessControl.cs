/*
 * Ends a process by id by asking its main window to close and polling for up to about twenty
 * seconds, killing it if it is still running. It returns an empty string on success or an error
 * message otherwise.
 */
using System;
using System.Diagnostics;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.CommonFacade
{
  public class ProcessControl
  {
    public string Terminate(int pid)
    {
      Process process = null;
      try
      {
        process = Process.GetProcessById(pid);
        process.CloseMainWindow();
        // give the application about 20 seconds to respond.
        for(int i = 0; !process.HasExited && i < 20; i++)
        {
          System.Threading.Thread.Sleep(1000);
        }
        // Kill is used only when the polite close did not end the process within the polling loop.
        if(!process.HasExited)
          process.Kill();
      }
      catch(Exception ex)
      {
        MyTrace.WriteLineErrorEx("Unable to terminate process (" + pid.ToString() + "). " + ex.Message, ex);
        return ex.Message;
      }
      // Reached only when no exception was thrown, so an exited process yields the empty string.
      if(process.HasExited)
        return "";
      else
        return "Could not terminate process (" + pid.ToString() + ").";
    }
    public void Suspend(Int32 threadId)
    {
    }
    public void Resume(Int32 threadId)
    {
    }
  }
}
