/*
 * Lists the modules loaded by the process with the given id. For each one it copies the name, file
 * path, memory size and base address into a ProcessModuleData.
 */
using System;
using System.Collections;
using System.Diagnostics;
using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.CommonFacade
{
  /// <summary>
  /// Provides an ArrayList of ProcessModuleData, one for each module loaded by a process.
  /// </summary>
  public class ProcessModuleReader
  {
    public ArrayList GetProcessModuleDetails(int pid)
    {
      ArrayList result = new ArrayList();
      // GetProcessById throws when no process has this id, so the caller gets an exception rather
      // than an empty list.
      ProcessModuleCollection pmc = Process.GetProcessById(pid).Modules;

      ProcessModuleData pmd;
      for(int i = 0; i < pmc.Count; i++)
      {
        ProcessModule pm = pmc[i];
        try
        {
          pmd = new ProcessModuleData();
          pmd.ModuleName = pm.ModuleName;
          pmd.FileName = pm.FileName;
          pmd.ModuleMemorySize = pm.ModuleMemorySize;
          pmd.BaseAddress = pm.BaseAddress.ToString();

          result.Add(pmd);
        }
        catch(Exception ex)
        {
          // One failing module aborts the whole list, and the new exception carries only the
          // original message.
          throw new Exception(ex.Message);
        }
      }
      return result;
    }
  }
}
