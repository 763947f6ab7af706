/*
 * Hands out one shared object that builds remoting proxies to an IFacade service, using timeout
 * and port values from application settings.
 */
using System;
using System.Configuration;
using AlneNo.SmartBatch.Facade ;
using AlneNo.SmartBatch.Util;
    namespace SmartStart
{
	public class RemoteRequest 
	{
		private static RemoteRequest remoteRequest =null;
		private static string esPort=null;
		int timeout=0;
		private RemoteRequest()
		{
			// RemoteTimeout defaults to 60 and is multiplied by ten, so 60 becomes 600.
			timeout=AlneNo.SmartBatch.Util.Configuration.GetIntAppSetting("RemoteTimeout",60)*10;
		}
        	public static RemoteRequest Instance()
		{
			if(remoteRequest==null){
				remoteRequest=new RemoteRequest();
			}
			return remoteRequest;
		}
		private static string GetEsPort(){
			// ESPort is read once, then cached.
			if(esPort==null){
				AppSettingsReader ar=new AppSettingsReader();
				esPort=(string)ar.GetValue("ESPort",typeof(string));
			}
			return esPort;
		}
        	public IFacade GetFacadeObject(string url)
        	{
			// The proxy is created without contacting the server.
			return (IFacade)Activator.GetObject(typeof(IFacade),Remote.Url(url));
		}
	}
	public enum RemoteAction{
		Add=0,
		Update=1,
		Delete=2
	}
}
