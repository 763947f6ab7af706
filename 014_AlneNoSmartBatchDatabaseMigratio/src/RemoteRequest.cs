using System;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DatabaseMigration
{
	/// <summary>
	/// Hands out the facades of the Executive Server on a given computer.
	/// </summary>
	public class RemoteRequest
	{
		private static RemoteRequest remoteRequest;
		private static string esPort;

		private RemoteRequest()
		{
		}

		public static RemoteRequest Instance()
		{
			if (remoteRequest == null)
			{
				remoteRequest = new RemoteRequest();
			}

			return remoteRequest;
		}

		/// <summary>
		/// Reads EsPort from the app config once and caches it for later calls.
		/// </summary>
		public static string GetEsPort()
		{
			if (esPort == null)
			{
				System.Configuration.AppSettingsReader settingsReader = new System.Configuration.AppSettingsReader();
				esPort = (string) settingsReader.GetValue("EsPort", typeof(string));
			}

			return esPort;
		}

		/// <summary>
		/// Returns a proxy for the facade named url on computer; no call is made here.
		/// </summary>
		public IFacade GetFacadeObject(string url, string computer)
		{
			return (IFacade) Activator.GetObject(typeof(IFacade), Remote.Url(url, computer, GetEsPort()));
		}
	}
}
