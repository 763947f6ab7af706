using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.RemoteAgent
{
	/// <summary>
	/// Listens on RAUpPort for the Executive Server's wakeups (ContactRA, QuickConnectCheck). Each
	/// connection sets autoEvent, so the queue loop reads RAQueue at once instead of at its timeout.
	/// </summary>
	public class Listen
	{
		public static AutoResetEvent autoEvent = null;

		public static bool ContinueProcessing = true;

		// Thread signals
		private static ManualResetEvent allDone = new ManualResetEvent(false);

		public static void StartListening()
		{
			IPAddress ipa = NotifyUtil.GetIPAddress();

			int port = Convert.ToInt32(Configuration.GetStringAppSetting(AppSettings.RAUpPort, "3233"));

			Socket listener = new Socket(ipa.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

			try
			{
				listener.Bind(new IPEndPoint(ipa, port));

				listener.Listen(100);

				while (ContinueProcessing)
				{
					allDone.Reset();

					listener.BeginAccept(new AsyncCallback(AcceptCallback), listener);

					// Wait until a connection is made before continuing.
					allDone.WaitOne();
				}
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx(e.Message, e);
			}
			finally
			{
				listener.Close();
			}
		}

		/// <summary>
		/// Wakes the queue loop. What the server sends (a NotifyMessageCode name, or nothing for a
		/// connection check) is read without holding a thread, and the connection is then closed.
		/// </summary>
		public static void AcceptCallback(IAsyncResult ar)
		{
			allDone.Set();

			try
			{
				Socket handler = ((Socket)ar.AsyncState).EndAccept(ar);
				handler.BeginReceive(new byte[1024], 0, 1024, 0, new AsyncCallback(ReadCallback), handler);
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx(e.Message, e);
			}
			autoEvent.Set();
		}

		private static void ReadCallback(IAsyncResult ar)
		{
			Socket handler = (Socket)ar.AsyncState;
			try
			{
				handler.EndReceive(ar);
			}
			catch (Exception e)
			{
				MyTrace.WriteLineErrorEx(e.Message, e);
			}
			handler.Close();
		}
	}
}
