/*
 * Takes a snapshot of every running process, copying memory sizes, priority, times and counts into
 * one ProcessInfoData each, and returns them in an ArrayList. A process whose properties throw
 * while being read is left out, and the scan carries on with the next one.
 */
using System;
using System.Collections;
using AlneNo.SmartBatch.Data;
using System.Diagnostics;
using System.ComponentModel;

namespace AlneNo.SmartBatch.CommonFacade
{
  /// <summary>
  /// Provides an ArrayList of ProcessInfoData, one for each running process.
  /// </summary>
  public class ProcessInfoReader
  {
    /// <summary>
    /// Hours, minutes and seconds without zero padding, so 1 h 2 min 5 s gives "1:2:5"; whole days
    /// are dropped because only the Hours component is used.
    /// </summary>
    private string FormatTime(TimeSpan ts)
    {
      return ts.Hours.ToString() + ":" +
             ts.Minutes.ToString() + ":" +
             ts.Seconds.ToString();
    }
    public ArrayList GetProcessList()
    {
      ArrayList result = new ArrayList();

      ProcessInfoData pid;

      foreach (Process currentProcess in Process.GetProcesses())
      {
        try
        {
          pid = new ProcessInfoData();

          pid.BasePriority = currentProcess.BasePriority;
          // Id 0 is guarded here and below, so modules, affinity, exit code, handle and window
          // title are read only for non-zero ids.
          if(currentProcess.Id != 0)
            pid.ModuleCount = currentProcess.Modules.Count;
          pid.NonPagedSystemMemorySize = currentProcess.NonpagedSystemMemorySize64;
          pid.PagedMemorySize = currentProcess.PagedMemorySize64;
          pid.PagedSystemMemorySize = currentProcess.PagedSystemMemorySize64;
          pid.PrivateMemorySize = currentProcess.PrivateMemorySize64;
          pid.ProcessId = currentProcess.Id;
          pid.ProcessName = currentProcess.ProcessName;
          if(currentProcess.Id != 0)
            pid.ProcessorAffinity = currentProcess.ProcessorAffinity.ToInt32();
          // Hours, minutes, seconds and hundredths, for example 14:05:09:37.
          pid.StartTime = Convert.ToDateTime(currentProcess.StartTime).ToString("HH:mm:ss:ff");
          pid.UserProcessorTime = FormatTime(currentProcess.UserProcessorTime);
          pid.VirtualMemorySize = currentProcess.VirtualMemorySize64;
          pid.WorkingSet = currentProcess.WorkingSet64;
          // ExitCode -1 stands for a process that is still running or has id 0.
          if(currentProcess.Id != 0 && currentProcess.HasExited)
          {
            pid.ExitCode = currentProcess.ExitCode;
          }
          else
          {
            pid.ExitCode = -1;
          }

          // A Win32Exception while reading the handle sets Handle to 0 instead of dropping the
          // whole process.
          try
          {
            if(currentProcess.Id != 0)
              pid.Handle = currentProcess.Handle.ToInt32();
          }
          catch(Win32Exception)
          {
            pid.Handle = 0;
          }

          if(currentProcess.Id != 0)
            pid.Handle = currentProcess.HandleCount;

          if(currentProcess.Id != 0)
            pid.MainWindowTitle = currentProcess.MainWindowTitle;

          // Replaces a null title with an empty string, including for id 0, where no title is
          // read.
          if(pid.MainWindowTitle == null)
            pid.MainWindowTitle = "";

          pid.ThreadCount = currentProcess.Threads.Count;
          pid.ProcessorTime = FormatTime(currentProcess.TotalProcessorTime);

          result.Add(pid);
        }
        catch(Exception)
        {
        }

      }

      return result;
    }
  }
}
