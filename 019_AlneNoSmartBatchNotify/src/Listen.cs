/*
 * Runs a blocking TCP listener that accepts connections one at a time, reads one chunk from each
 * and either stops the application or tells the status form that an event arrived. StartListening
 * loops on the calling thread, starting an asynchronous accept and then waiting on allDone until
 * AcceptCallback signals it. AcceptCallback starts a receive that ReadCallback completes.
 * SetFormNotify must be called before StartListening, because every path writes to frmNotify.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Notify
{
	/// <summary>
	///  Listen class used to open up a port to 
	///  receive events from SmartBatch modules
	/// </summary>
	public class Listen
	{
		private static FrmNotifyStatus frmNotify = null;

		public static string data = null;

		// Thread signals
		public static ManualResetEvent allDone = new ManualResetEvent(false);

		/// <summary>
		/// Sets the status form that receives notifications.
		/// </summary>
		/// <param name="frmNotify">The status form.</param>
		public static void SetFormNotify(FrmNotifyStatus frmNotify)
		{
			Listen.frmNotify = frmNotify;
		}

		// This server waits for a connection and then uses asychronous operations to
		// listen for connections and receive data from the client.
		public static void StartListening()
		{
			string hostName;

			hostName = Dns.GetHostName(); // Retrieve the name of this host.

			IPHostEntry ipHostInfo = Dns.GetHostEntry(hostName);

			IPAddress ipa = NotifyUtil.GetIPAddress();

			// The port comes from the NsPort app setting, defaulting to 3231.
			int port = Convert.ToInt32(Configuration.GetStringAppSetting("NsPort","3231"));

			IPEndPoint localEndPoint = new IPEndPoint(ipa, port);

			// Create a TCP/IP socket.
			Socket listener = new Socket(ipa.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

			try 
			{
				listener.Bind(localEndPoint);

				listener.Listen(100);
				
				// Resetting before each BeginAccept and waiting on allDone keeps only one accept
				// pending; the loop ends only when an exception leaves it.
				while (true)
				{
					// Set the event to nonsignaled state.

					allDone.Reset();

					// Start an asynchronous socket to listen for connections.
					string ms = "Waiting for a notification event...";

					MyTrace.WriteLineInfo(ms);
					
					frmNotify.AddToStatus(ms);

					listener.BeginAccept(new AsyncCallback(AcceptCallback), listener);

					// Wait until a connection is made before continuing.
					allDone.WaitOne();
				}
			}
			catch(Exception e)
			{
				// Any bind, listen or accept failure ends listening permanently after it is
				// reported and traced.
				frmNotify.AddToStatus(e.Message);
				MyTrace.WriteLineErrorEx(e.Message, e);
			}
		}

		/// <summary>
		/// Setting allDone first lets the main loop start the next accept while this connection is
		/// still being read.
		/// </summary>
		public static void AcceptCallback(IAsyncResult ar) 
		{
			// Signal the main thread to continue.
			allDone.Set();
			
			// Get the socket that handles the client request.
			Socket listener = (Socket) ar.AsyncState;

			Socket handler = listener.EndAccept(ar);
			
			// Create the state object.
			StateObject state = new StateObject();

			state.workSocket = handler;

			handler.BeginReceive( state.buffer, 0, 1024, 0, new AsyncCallback(ReadCallback), state);
			
		}

		public static void ReadCallback(IAsyncResult ar) 
		{
			String content = String.Empty;

			// Retrieve the state object and the handler socket
			// from the asynchronous state object.

			StateObject state = (StateObject) ar.AsyncState;

			Socket handler = state.workSocket;

			// Read data from the client socket. 
			
			int bytesRead = handler.EndReceive(ar);

			// A zero-byte read means the client closed without sending, so the socket is just
			// closed.
			if (bytesRead > 0) 
			{
				string s = Encoding.ASCII.GetString(state.buffer,0,bytesRead);
				// Only this one receive is examined, so the whole chunk must equal nsstop in any
				// letter case, for example NSStop.
				if (s.ToLower() == "nsstop")
				{
					handler.Close();

					// Invoke runs StopApp on the form's UI thread, because this callback runs on a
					// thread-pool thread.
					frmNotify.Invoke(new MethodInvoker(StopApp));
					return;
				}
				else
				{
					// The received text is not passed on; any other non-empty message only
					// triggers the processing.
					frmNotify.pe.ProcessSocketReceived();
				}
			}

			handler.Close();
		}

		private static void StopApp()
		{
			frmNotify.trayIcon.Visible = false;

			frmNotify.ExitApp();
			frmNotify.Close();
		}

		/// <summary>
		/// SendCallback shuts down and closes the socket once sending completes, so the caller must
		/// not reuse it.
		/// </summary>
		private static void Send(Socket handler, String data)
		{
			// Convert the string data to byte data using ASCII encoding.
			byte[] byteData = Encoding.ASCII.GetBytes(data);
			// Begin sending the data to the remote device.
			handler.BeginSend(byteData, 0, byteData.Length, 0,
				new AsyncCallback(SendCallback), handler);
		}

		private static void SendCallback(IAsyncResult ar)
		{
			try 
			{
				// Retrieve the socket from the state object.
				Socket handler = (Socket) ar.AsyncState;
				
				// Complete sending the data to the remote device.
				int bytesSent = handler.EndSend(ar);
				Console.WriteLine("Sent {0} bytes to client.", bytesSent);
				handler.Shutdown(SocketShutdown.Both);
				handler.Close();

			} 
			catch (Exception e) 
			{
				MyTrace.WriteLineErrorEx(e.Message,e);
			}
		}
	}
}
