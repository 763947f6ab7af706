using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

using System.Threading;
using System.Net.NetworkInformation;
using System.Text;

namespace AlneNo.SmartBatch.Util
{
    public class NotifyUtil
    {
        /// <summary>
        /// Serializes start attempts so two callers cannot both launch the server.
        /// </summary>
        private static object typeLockObject = new object();

        /// <summary>
        /// Holds the last process found or started. NotifyStop reads it; while it is null, the stop
        /// loop throws and only logs the error.
        /// </summary>
        private static Process nsProcess = null;

        public NotifyUtil()
        {
        }

        public static IPAddress GetIPAddress()
        {
            IPAddress ipAddr = null;

            try
            {
                NetworkInterface[] nic = NetworkInterface.GetAllNetworkInterfaces();
                IPAddress local = IPAddress.Parse("127.0.0.1");

                // Try to get IP from configuration.  This can only happen 
                // when the user hasn't provided a mechanism for identifying itself.
                string myip = Configuration.GetStringAppSetting("MyIPAddress", string.Empty);
                // A configured address always wins. Text that does not parse throws, and the
                // method then returns null.
                if (myip != string.Empty)
                {
                    return IPAddress.Parse(myip);
                }

                foreach (NetworkInterface nit in nic)
                {
                    if (nit.OperationalStatus == OperationalStatus.Up)
                    {
                        // Making this check due to virtual machines.  With a virtual machine
                        // there exists an adapter for it in addition to the actual machine NIC.
                        // We don't want the virtual machine IP Address, we want the host NIC IP.
                        // However when there is only one adapter, it is used.
                        if ((nit.Description.ToUpper().Contains("VMWARE") == true ||
                            nit.Description.ToUpper().Contains("VIRTUAL") == true) &&
                            nic.Length > 1)
                        {
                            continue;
                        }

                        for (int i = 0; i < nit.GetIPProperties().UnicastAddresses.Count; i++)
                        {
                            // 4294967295 equals uint.MaxValue. Only IPv4, non-loopback addresses
                            // with that lifetime are taken from the adapters.
                            if (nit.GetIPProperties().UnicastAddresses[i].AddressValidLifetime == 4294967295 &&
                                nit.GetIPProperties().UnicastAddresses[i].Address.AddressFamily == AddressFamily.InterNetwork &&
                                nit.GetIPProperties().UnicastAddresses[i].Address.Equals(local) == false)
                            {
                                ipAddr = nit.GetIPProperties().UnicastAddresses[i].Address;
                                return ipAddr;
                            }
                        }
                    }
                }

                if (ipAddr == null)
                {
                    IPHostEntry he = Dns.GetHostEntry(Dns.GetHostName());
                    // Falls back to DNS and prefers the first IPv4 entry. If there is none, the
                    // first address of any family is used.
                    ipAddr = he.AddressList[0];

                    // Prefer the first IPv4 address in the list.
                    for (int i = 0; i < he.AddressList.Length; i++)
                    {
                        if (he.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                        {
                            ipAddr = he.AddressList[i]; 
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MyTrace.WriteLineErrorEx(ex.Message, ex);
            }
            return ipAddr;
        }

        public static void NotifyToStop()
        {
            SendToClient.StopNS();
        }

        /// <summary>
        /// Wakes the Notification Server, starting it if requested and not running.
        /// </summary>
        /// <param name="startIt"></param>
        public static void NotifyStart(bool startIt)
        {
            NotifyStartIt(startIt, false);
        }

        /// <summary>
        /// Wakes the Notification Server, starting it if requested and optionally
        /// killing an existing process first.
        /// </summary>
        /// <param name="startIt"></param>
        /// <param name="killExistingProcess"></param>
        public static void NotifyStart(bool startIt, bool killExistingProcess)
        {
            NotifyStartIt(startIt, killExistingProcess);
        }

        private static void NotifyStartIt(bool startIt, bool killExistingProcess)
        {
            lock (typeLockObject)
            {
                // A successful wakeup means the server is already listening, so nothing is started
                // or killed.
                if (SendToClient.SendWakeupNS())
                    return;

                MyTrace.WriteLineError("SendWakeupNS - completed.");
            
                int index = 0;
                try
                {
                    string displayName = Configuration.GetStringAppSetting("NotificationServerDisplayName", "Notification Server");
                    // The install folder, with its trailing separator (mono-service leaves it off).
                    string path = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;

                    string processName = Configuration.GetStringAppSetting("NotificationServerName", "NS");
                    MyTrace.WriteLineError("GetProcessesByName - started.");
                    Process[] processes = Process.GetProcessesByName(processName);
                    MyTrace.WriteLineError("GetProcessesByName - completed.");
                    if (processes.Length != 0)
                    {
                        // The last process whose window title matches the display name wins. With
                        // no match, index stays 0.
                        for (int i = 0; i < processes.Length; i++)
                        {
                            if (processes[i].MainWindowTitle.ToLower() == displayName.ToLower())
                            {
                                index = i;
                                nsProcess = processes[i];
                            }
                        }
                    }
                    // Only a single running instance is killed. With several instances nothing is
                    // killed, yet the start branch below still runs when startIt is true.
                    if (processes.Length == 1)
                    {
                        nsProcess = processes[0];
                        if (killExistingProcess)
                        {
                            MyTrace.WriteLineError("Attempt to kill ns.exe as it was found running and the request was made to restart it.");
                            nsProcess.Kill();
                            Thread.Sleep(2000);
                        }
                    }

                    if (processes.Length != 0 && !killExistingProcess)
                    {
                        MyTrace.WriteLineError("Process responding (ns.exe).");
                        if (!processes[index].Responding)
                        {
                            MyTrace.WriteLineWarning("The Notification Server (" + processName + ".exe) may not be responding.");
                        }
                    }
                    else if (startIt)
                    {
                        StringBuilder fileName = new StringBuilder().Append(path).Append(processName).Append(".exe");

                        MyTrace.WriteLineError("Before start ns.exe.");
                        
                        Process nsproc = new Process();
                        // Without the shell, FileName must be a full path, so it is built from
                        // this executable's folder.
                        nsproc.StartInfo.UseShellExecute = false;
                        nsproc.StartInfo.FileName = fileName.ToString();
                        nsproc.Start();
                        nsProcess = nsproc;

                        MyTrace.WriteLineError("After start ns.exe.");
                    }
                }
                catch (System.Exception ex)
                {
                    MyTrace.WriteLineError("Failed in starting NotifyStart.  " + ex.Message);
                    MyTrace.WriteLineErrorEx("Unable to either start or determine the status of Notification Service.  " +
                        ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Asks the Notification Server to stop, killing the process if it doesn't exit.
        /// </summary>
        public static void NotifyStop()
        {
            try
            {
                NotifyToStop();

                // Give the processing a second to nicely exit.
                Thread.Sleep(1000);

                // Now give it three chances to either die or nicely
                // exit.
                for (int i = 0; i < 3; i++)
                {
                    if (nsProcess.HasExited)
                        break;

                    nsProcess.Kill();

                    if (nsProcess.HasExited == false)
                        Thread.Sleep(2000);
                }
            }
            catch (System.Exception ex)
            {
                MyTrace.WriteLineErrorEx("Unable to stop Notification Server.  " + ex.Message, ex);
            }
        }
    }
}
