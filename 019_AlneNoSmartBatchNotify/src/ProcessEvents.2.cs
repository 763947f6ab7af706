using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Notify
{
	public partial class ProcessEvents
	{
		/// <summary>
		/// The mail settings (SMTP server, port, sender, log-on) of an application group, read from
		/// the server's NotifyConfigs facade.
		/// </summary>
		private NotifyConfigData GetNotifyConfig(string appName)
		{
			notifyConfigs = (INotifyConfigs)System.Activator.GetObject(typeof(INotifyConfigs), Remote.Url(FacadeUrl.NotifyConfigs.ToString()));
			notifyConfigData = notifyConfigs.Item(appName);
			return notifyConfigData;
		}
	}
}
