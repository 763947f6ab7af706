/*
 * Hands out one shared RemoteRequest, made on first call to Instance, that turns a facade URL name
 * into an IFacade remoting proxy.
 */
using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;
using System.Runtime.Remoting;

namespace AlneNo.SmartBatch.SmartSetParameter
{
    internal class RemoteRequest
    {
        private static RemoteRequest remoteRequest;
        int timeout;

        RemoteRequest()
	    {
            // Reads RemoteTimeout from app settings, default 60, and multiplies it by ten, so the
            // default gives 600.
            this.timeout = Configuration.GetIntAppSetting("RemoteTimeout", 60) * 10;
	    }

        public static RemoteRequest Instance() 
        {
            if (remoteRequest == null)
            {
                remoteRequest = new RemoteRequest();
            }

            return remoteRequest;
        }

        public IFacade GetFacadeObject(String url) 
        {
            // Activator.GetObject builds a client proxy for the address from Remote.Url; the cast
            // requires the remote type to implement IFacade.
            return (IFacade) Activator.GetObject(typeof(IFacade),Remote.Url(url));
        }



    
    }
}
