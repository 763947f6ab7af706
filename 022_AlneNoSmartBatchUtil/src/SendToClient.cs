using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Threading;

namespace AlneNo.SmartBatch.Util
{
    /// <summary>
    /// Sends wakeup and control messages to the server components over TCP.
    /// </summary>
    public class SendToClient
    {
        /// <summary>
        /// Serializes SendWakeupEx, which shares the static client, connected and waitConnect
        /// fields.
        /// </summary>
        static object typeLockObject = new object();

        private static int port = 0;
        private static int portRAUp = 0;
        private static int portESUp = 0;

        /// <summary>
        /// Zero doubles as "not loaded". When NsPort is missing the default "0" is kept, so the
        /// setting is read again on every call. Non-numeric text throws FormatException to the
        /// caller.
        /// </summary>
        private static int GetPort()
        {
            if (port == 0)
                port = Convert.ToInt32(Configuration.GetStringAppSetting("NsPort", port.ToString()));
            
            return port;
        }

        /// <summary>
        /// Wakes the local Notification Server with the SBNT code at the address it listens on
        /// (NotifyUtil.GetIPAddress; Mono resolves this computer's name to its network address
        /// only). Returns true only when the connection opened and the code was written.
        /// </summary>
        internal static bool SendWakeupNS()
        {
            string sendStatus = null;
            MyTrace.WriteLineError("SendWakeupNS - started");
            return SendWakeup(GetPort(), NotifyUtil.GetIPAddress().ToString(), ref sendStatus, NotifyMessageCode.SBNT);
        }

        /// <summary>
        /// Checks the connectivity by making a socket connection to the specific port number.  Should
        /// only be used on components that are waiting to "accept" socket connections at the specified port
        /// numbers.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="port"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        private static bool IsServerUp(string server, int port, int timeout, ref string msg)
        {
            // isUp is set on the callback thread. The timeout is in milliseconds and logged in
            // whole seconds, so 2500 logs as "2".
            bool isUp = false;

            try
            {
                // The socket object handles by having the beginConnect 
                // method call a method in an async fashion when the connect
                // responds.  This results in the connectDone.Set() being called.
                AutoResetEvent connectDone = new AutoResetEvent(false);
                TcpClient client = new TcpClient();

                client.BeginConnect(server, port, ar =>
                {
                    try
                    {
                        // If EndConnect throws, the event is never set, and the wait below runs
                        // the full timeout before returning false.
                        client.EndConnect(ar);
                        isUp = true;
                        connectDone.Set();
                    }
                    catch (Exception exc)
                    {
                        MyTrace.WriteLineErrorEx(String.Format("Exception occurred attempting to reach RA computer {0}, port {1}, timeout {2}. {3}.", server, port.ToString(), (timeout/1000).ToString(), exc.Message), exc); 
                    }
                    return;
                }, client);

                // If the connection doesn't complete within the timeout value,
                // report the timeout and return false.
                if (!connectDone.WaitOne(timeout))
                {
                    msg = String.Format("Network timeout error occurred.  RA computer {0}, port {1}, timeout {2}.", server, port.ToString(), (timeout / 1000).ToString());
                    MyTrace.WriteLineError(msg);
                    return false; 
                }
            }
            catch (Exception exc)
            {
                msg = exc.Message;
                
                MyTrace.WriteLineErrorEx(String.Format("Exception occurred attempting to reach RA computer {0}, port {1}, timeout {2}. {3}.", server, port.ToString(), (timeout/1000).ToString(), exc.Message), exc);
                return false;
            }

            return isUp;
        }

        public static bool QuickConnectCheck(string computer, int port, int timeout, bool raUpCheck, ref string msg)
        {
            // With the check disabled, the target is reported as up without any network traffic.
            if( raUpCheck == false )
                return true;
            
            Socket socket = null;
            
            try
            {

                return IsServerUp(computer, port, timeout, ref msg);
            }
            catch (Exception exc)
            {
                msg = exc.Message;

                MyTrace.WriteLineErrorEx(String.Format("Exception occurred attempting to reach RA computer {0}, port {1}, timeout {2}. {3}.", computer, port.ToString(), timeout.ToString(), exc.Message), exc);
                return false;
            }
            finally
            {
                if( socket != null )
                    socket.Close();
            }
        }

        public static bool ContactRA(string computer, ref string msg, NotifyMessageCode raMsg)        
        {
            // If the computer name is null, local, or the machine name then 
            // don't make the socket connection check.  The RA is running local to 
            // NS, we can assume it running.
            if (computer == null || computer.ToLower() == Environment.MachineName.ToLower() ||
                computer == Msg.DefaultValues.localSelection || computer.ToLower() == "local" ||
                computer.ToLower() == "localhost")
            {
                return true;
            }
            
            // Read once and cached; the default is 3233 when RaUpPort is missing.
            if( portRAUp == 0 )
                portRAUp = Convert.ToInt32(Configuration.GetStringAppSetting("RaUpPort","3233"));

            return SendWakeup(portRAUp, computer, ref msg, raMsg);
        }

		/// <summary>
		/// Send message to ES to handle.  
		/// </summary>
		/// <param name="computer"></param>
		/// <param name="msg"></param>
		/// <param name="esMsg"></param>
		/// <returns></returns>
		public static bool ContactES( string computer, ref string msg, NotifyMessageCode esMsg)
		{
			// If the computer name is null, local, or the machine name then 
			// don't make the socket connection check.  The ES is running local to 
			// NS, we can assume it running.
			if (computer == null || computer.ToLower() == Environment.MachineName.ToLower() ||
				computer == Msg.DefaultValues.localSelection || computer.ToLower() == "local" ||
				computer.ToLower() == "localhost")
			{
				return true;
			}

            // Read once and cached; the default is 3234 when EsUpPort is missing.
            if( portESUp == 0 )
                portESUp = Convert.ToInt32(Configuration.GetStringAppSetting("EsUpPort","3234"));

			return SendWakeup(portESUp, computer, ref msg, esMsg);
		}

        public static void StopNS()
        {
            // sendStatus stays empty on success, so it is logged only when the send failed.
            string sendStatus = string.Empty;
            SendWakeup(GetPort(), NotifyUtil.GetIPAddress().ToString(), ref sendStatus, NotifyMessageCode.NSStop);
            if (sendStatus.Length > 0)
                MyTrace.WriteLineInfo(sendStatus);
        }

        private static bool connected = false;

        private static AutoResetEvent waitConnect = null;

        /// <summary>
        /// Opens a TCP connection to the computer at the given port and writes the message code to it.
        /// </summary>
        /// <param name="sendPort"></param>
        /// <param name="computer"></param>
        /// <param name="msg"></param>
        /// <param name="raMsg"></param>
        /// <returns></returns>
        private static bool SendWakeup(int sendPort, string computer, ref string msg, NotifyMessageCode raMsg)
        {
            TcpClient client = null;
            StreamWriter writer = null;
            
            try
            {
                // The TcpClient constructor connects synchronously and throws on failure. The wait
                // loop allows at most 11 one-second sleeps before it gives up.
                client = new TcpClient(computer, sendPort);
                int count = 0;
                while (!client.Connected)
                {
                    if (count > 10)
                    {
                        msg = string.Format("Warning: unable to connect to {0} at port {1}.  Message {2}",
                            computer, sendPort.ToString(), msg);
                        return false;
                    }
                    count++;
                    Thread.Sleep(1000);
                }
                writer = new StreamWriter(client.GetStream());
                // Writing the enum writes its member name as text, for example "NSStop", not its
                // numeric value.
                writer.Write(raMsg);
                writer.Flush();
            }
            catch (Exception ex)
            {
                MyTrace.WriteLineErrorEx("Warning:  Unable to communicate with computer (" + 
                    computer + ") on port (" + sendPort.ToString() + ").  " + ex.Message, ex);

                // On success msg is left as passed in. On failure it holds the exception text.
                msg = ex.Message;
                return false;
            }
            finally
            {
                // Closing the writer also closes the network stream; the client is then closed
                // separately.
                if (writer != null) writer.Close();
                if (client != null) client.Close();
            }

            return true;
        }

        private static int sendTimeout = 2000;

        private static bool SendWakeupEx(int sendPort, string computer, ref string msg, NotifyMessageCode raMsg)
        {
            lock (typeLockObject)
            {
                try
                {
                    if (waitConnect == null)
                    {
                        waitConnect = new AutoResetEvent(false);
                    }
                    waitConnect.Reset();
                    connected = false;

                    #region Setup Client

                    // Resolves the name twice to reach the canonical host and takes its first
                    // address, which may be IPv6. The socket family follows that address.
                    IPAddress ipAddress = Dns.GetHostEntry(Dns.GetHostEntry(computer).HostName).AddressList[0];
                    IPEndPoint ep = new IPEndPoint(ipAddress, sendPort);

                    client = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                    if (sendTimeout == 0)
                    {
                        sendTimeout = Convert.ToInt32(Configuration.GetStringAppSetting("SocketSendTimeout", "2000"));
                    }
                    client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendTimeout, sendTimeout);

                    client.BeginConnect(ep, connectedCallback, raMsg);
                    // Waits up to sendTimeout milliseconds. The connected flag is set only by
                    // ConnectCallback.
                    waitConnect.WaitOne(sendTimeout, false);
                    #endregion

                    if (connected)
                    {
                        // Sends the enum member name as ASCII bytes, the same text SendWakeup
                        // writes.
                        client.Send(Encoding.ASCII.GetBytes(raMsg.ToString()));
                    }
                    else
                    {
                        MyTrace.WriteLineInfo("Warning:  Unable to communicate with computer (" +
                            computer + ") on port (" + sendPort.ToString() + ").  The server (NS or RA) did not respond.");

                        client.Close();
                        return false;
                    }
                    connected = false;
                    if (client != null && client.Connected)
                    {
                        client.Shutdown(SocketShutdown.Both);
                        client.Close();
                    }
                }
                catch (Exception ex)
                {
                    MyTrace.WriteLineErrorEx("Warning:  Unable to communicate with computer (" +
                        computer + ") on port (" + sendPort.ToString() + ").  " + ex.Message, ex);

                    msg = ex.Message;

                    return false;
                }
                finally
                {
                    // Dropping the event makes the next call create a fresh one. It also stops a
                    // late callback from signalling a later caller's wait.
                    waitConnect = null;
                }

                return true;
            }
        }

        private static Socket client = null;

        /// <summary>
        /// Completes the asynchronous connect started by SendWakeupEx.
        /// </summary>
        /// <param name="result"></param>
        private static void ConnectCallback(IAsyncResult result)
        {
            try
            {
                if (client.Connected)
                {
                    client.EndConnect(result);
                    connected = true;
                }
            }
            catch (SocketException se)
            {
                MyTrace.WriteLineErrorEx("Socket Exception.  " + se.Message, se);
            }
            catch (Exception e)
            {
                MyTrace.WriteLineErrorEx("Unable to notify.  " + e.Message, e);
            }
            finally
            {
                if (waitConnect != null)
                    waitConnect.Set();
            }
        }

        private static AsyncCallback connectedCallback = new AsyncCallback(ConnectCallback);
    }
}
