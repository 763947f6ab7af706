/*
 * Exposes machine statistics to remote callers. ServerInfo keeps one shared RAServerData, and each
 * Item call has ServerStats refill it with the machine name, processor count, current total CPU
 * and processor level before returning it. Processor figures come from environment variables and
 * are cached once nonzero, and the CPU counter is created on first use.
 */
namespace AlneNo.SmartBatch.RemoteAgentFacade {

    using System;

    /// <summary>
    /// Because it derives from MarshalByRefObject, remote callers hold a proxy, so Item and Ping
    /// run in this process.
    /// </summary>
    public class ServerInfo : MarshalByRefObject, IServerInfo {

        private static AlneNo.SmartBatch.Data.RAServerData rasd;

        static ServerInfo() {
            rasd = new AlneNo.SmartBatch.Data.RAServerData();
        }

        /// <summary>
        /// Every caller gets the same static instance, overwritten on each call, not a fresh
        /// object.
        /// </summary>
        public AlneNo.SmartBatch.Data.RAServerData Item() {
            return ServerStats.Instance(rasd);
        }

        public char[] Ping() { return (new char[] { 'S', 'B', 'R', 'A' } ); }
    }

    public class ServerStats {

        private const string PROCESSOR_LEVEL = "PROCESSOR_LEVEL";
        private const string NUMBER_OF_PROCESSORS = "NUMBER_OF_PROCESSORS";

        private static System.Diagnostics.PerformanceCounter perf = null;

        private static string computer = System.Environment.MachineName.ToUpper();
        private static string GetComputer { get { return computer; } }

        private static int numProcessors = 0;
        private static int GetNumProcessors {
            get {
                try {
                    // A missing variable converts to 0, so the cache stays empty and the variable
                    // is read again on the next call.
                    if (numProcessors == 0) { numProcessors = Convert.ToInt16(System.Environment.GetEnvironmentVariable(NUMBER_OF_PROCESSORS)); }
                    return numProcessors;
                } catch(Exception ex) {
                    Util.MyTrace.WriteLineErrorEx(ex.Message, ex);
                }
                return numProcessors;
            }
        }

        private static int processorLevel = 0;
        private static int GetProcessorLevel {
            get {
                try {
                    if (processorLevel == 0) { processorLevel = Convert.ToInt16(System.Environment.GetEnvironmentVariable(PROCESSOR_LEVEL)); }
                    return processorLevel;
                } catch(Exception ex) {
                    Util.MyTrace.WriteLineErrorEx(ex.Message, ex);
                }
                return numProcessors;
            }
        }

        private static decimal GetCpu() {
            try {
                if (perf == null) {
                    // Created once and reused; a rate counter needs two samples, so the first
                    // NextValue reads 0.
                    perf = new System.Diagnostics.PerformanceCounter("Processor", "% Processor Time", "_Total", true);
                }
                return Convert.ToDecimal(ServerStats.perf.NextValue());
            }catch(Exception ex) {
                Util.MyTrace.WriteLineErrorEx(ex.Message, ex);
                // -1 tells callers the CPU figure could not be read.
                return decimal.MinusOne;
            }
        }

        public static AlneNo.SmartBatch.Data.RAServerData Instance(AlneNo.SmartBatch.Data.RAServerData sd) {
            sd.Computer = ServerStats.GetComputer;
            sd.NumProcessors = ServerStats.GetNumProcessors;
            sd.TotalCpu = ServerStats.GetCpu();
            sd.ProcessorLevel = ServerStats.GetProcessorLevel;
            return sd;
        }
    }
}
