using System;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.WebAdmin
{
	/// <summary>
	/// Hands out proxies of the Executive Server's facades on the computer and port the page names.
	/// </summary>
	public class RemoteRequest
	{
		private static RemoteRequest remoteRequest = null;

		private RemoteRequest()
		{
		}

		public static RemoteRequest Instance()
		{
			if (remoteRequest == null)
				remoteRequest = new RemoteRequest();
			return remoteRequest;
		}

		public IFacade GetFacadeObject(string url, string computer, string port)
		{
			return (IFacade)Activator.GetObject(typeof(IFacade), Remote.Url(url, computer, port));
		}
	}
}
