/*
 * Gives out one shared RemoteRequest that builds IFacade remoting proxies for named services and
 * keeps settings read once from configuration.
 */
namespace AlneNo.SmartBatch.SmartDeleteHistory
{
	using System;	
	using AlneNo.SmartBatch.Data;
	using AlneNo.SmartBatch.Facade;
	using AlneNo.SmartBatch.Util;
	
	public enum RemoteAction
	{		
		Add,
		Update,
		Delete
	}
	public class RemoteRequest
	{
		private static RemoteRequest remoteRequest;
		private int timeout;
		
		private static string esPort;
		private RemoteRequest()
		{
			// With no RemoteTimeout setting, the default 60 gives a timeout of 600.
			timeout = Configuration.GetIntAppSetting("RemoteTimeout", 60) * 10;
		}

		public static RemoteRequest Instance()
		{
			// The instance is built on the first call and reused for every later call.
			if (remoteRequest == null)
			{
				remoteRequest = new RemoteRequest();
			}

			return remoteRequest;
		}

		private static string GetEsPort()
		{
			// The ESPort setting is read from the app config once and cached in a static field.
			if (esPort == null)
			{
				// Open app config file.
				System.Configuration.AppSettingsReader settingsReader = new System.Configuration.AppSettingsReader();

				// Get the ESPort value.
				esPort = (string) settingsReader.GetValue("ESPort", typeof(string));
			}

			return esPort;
		}

		public IFacade GetFacadeObject(string url)
		{
			return (IFacade) Activator.GetObject(typeof(IFacade), Remote.Url(url));
		}
	}
}
