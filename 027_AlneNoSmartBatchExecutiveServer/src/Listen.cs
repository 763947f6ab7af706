using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.ExecutiveServer
{
	/// <summary>
	/// Opens the EsUpPort, where the Remote Agents tell the server that they wrote to the
	/// response queue, and wakes the queue reader through autoEvent.
	/// </summary>
	internal class Listen
	{
		internal static AutoResetEvent autoEvent = null;

		internal static void StartListening()
		{
			IPAddress ipa = NotifyUtil.GetIPAddress();
			int port = Convert.ToInt32(Configuration.GetStringAppSetting("EsUpPort", "3234"));
			Socket listener = new Socket(ipa.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				listener.Bind(new IPEndPoint(ipa, port));
				listener.Listen(100);
				byte[] buffer = new byte[1024];
				while (true)
				{
					using (Socket handler = listener.Accept())
					{
						int bytesRead = handler.Receive(buffer);
						if (bytesRead > 0)
						{
							MyTrace.WriteLineInfo("Received " + Encoding.ASCII.GetString(buffer, 0, bytesRead) + " on port " + port.ToString());
							autoEvent.Set();
						}
					}
				}
			}
			catch (ThreadAbortException)
			{
				MyTrace.WriteLineInfo("Stopped listening on port " + port.ToString());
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
	}
}
