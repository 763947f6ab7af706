/*
 * Contract for listing running processes, reading one process's details and terminating a process
 * by id.
 */
using System.Collections;

namespace AlneNo.SmartBatch.CommonFacade
{
  public interface IProcessManager
  {
    ArrayList GetProcessList();

    ArrayList GetProcessDetails(int pid);

    void Terminate(int pid);
  }
}
