using System.Net.Sockets;

namespace AlneNo.SmartBatch.Notify
{
	/// <summary>
	/// The socket of an accepted connection and the buffer its data is read into (see Listen).
	/// </summary>
	public class StateObject
	{
		public Socket workSocket = null;

		public byte[] buffer = new byte[1024];
	}
}
