using System;
using System.Collections;
using AlneNo.SmartBatch.Util;
using AlneNo.SmartBatch.Data;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Text;

namespace AlneNo.SmartBatch.CommonFacade
{
  /// <summary>
  /// Marshalled by reference so remote clients call into this process; each call builds a new
  /// reader, so no state is kept between calls.
  /// </summary>
  public class ProcessManager : MarshalByRefObject, IProcessManager, IDisposable
  {
		/// <summary>
		/// Executes with or without Finalization.
		/// </summary>
		/// <param name="disposing">true to execute Finalization.</param>
    protected virtual void Dispose(bool disposing) {}
		/// <summary>
		/// The public Dispose caller.
		/// </summary>
    public void Dispose()
    {
			Dispose(true);
			GC.SuppressFinalize(this);
    }

    ~ProcessManager()
    {
			Dispose(false);
    }
    public ArrayList GetProcessList()
    {
			return new ProcessInfoReader().GetProcessList();
    }

		/// <summary>
		/// Allows the infinite lifetime.
		/// </summary>
		public override Object InitializeLifetimeService()
		{
			// A null lease means the remoted object is never collected while the host runs.
			return null;
		}


    public ArrayList GetProcessDetails(int pid)
    {
			return new ProcessModuleReader().GetProcessModuleDetails(pid);
    }

    public void Terminate(int pid)
    {
      Process p = Process.GetProcessById(pid);

      // Only a running process is killed; a failed kill is logged and rethrown as
      // ApplicationException carrying the pid and reason.
      if(!p.HasExited)
      {
        try
        {
          p.Kill();
        }
        catch (Exception ex)
        {
          StringBuilder sb = new StringBuilder();
          sb.Append("Unable to terminate process (").Append(pid.ToString()).Append("). ").Append(ex.Message).ToString();
          MyTrace.WriteLineError(sb.ToString());
          throw new ApplicationException(sb.ToString());
        }
      }
    }

    /// <summary>
    /// This method is here to satisfy the interface for connecting to this process when running remotely.
    /// </summary>
    public void test()
    {
    }
  }
}
