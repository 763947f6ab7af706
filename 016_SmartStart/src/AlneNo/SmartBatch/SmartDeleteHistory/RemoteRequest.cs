namespace AlneNo.SmartBatch.SmartDeleteHistory
{
  using AlneNo.SmartBatch.Util;
  using System;
  using System.Configuration;
  using AlneNo.SmartBatch.Facade;

  /// <summary>
  /// The action to be executed.
  /// </summary>
  public enum RemoteAction
  {
    /// <summary>
    /// Add object remote action.
    /// </summary>
    Add,
    /// <summary>
    /// Update object remove action.
    /// </summary>
    Update,
    /// <summary>
    /// Delete object remove action.
    /// </summary>
    Delete
  };

  /// <summary>
  /// eStacks Request remote object.
  /// </summary>
  /// <remarks>
  /// This object maintains a transparent layer that will retrieve the proper remote facade object based upon
  /// the object that is being served.
  /// </remarks>
  public class RemoteRequest 
  {
    /// <summary>
    /// Lazy singleton with no locking. Concurrent first calls to Instance may each create a
    /// separate object.
    /// </summary>
    static RemoteRequest remoteRequest;
    int timeout;
    static string esPort;
    
    private RemoteRequest()
    {
      // The RemoteTimeout setting (default 60) is multiplied by 10, so the default gives 600.
      timeout    = Configuration.GetIntAppSetting("RemoteTimeout", 60) * 10;
    }

    public static RemoteRequest Instance()
    {
      if(remoteRequest == null)
      {
        remoteRequest = new RemoteRequest();
      }

      return remoteRequest;
    }

    private static string GetEsPort()
    {
      // Read from the config once and then cached. If ESPort is missing, GetValue throws rather
      // than returning null.
      if(esPort == null)
      {
        AppSettingsReader appSettings = new AppSettingsReader();
        esPort = (string)appSettings.GetValue("ESPort",typeof(System.String));
      }
      return esPort;
    }

    public IFacade GetFacadeObject(string url)
    {
        // Uses the one-argument Url overload, so the port and computer come from the url string
        // itself, not from GetEsPort.
        return (IFacade) Activator.GetObject(typeof(IFacade),Remote.Url(url));
    }

  }
}
