using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Facade;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.Notify
{
	public partial class ProcessEvents
	{
		/// <summary>
		/// The mail settings (SMTP server, port, sender, log-on) of an application group, read from
		/// the server's NotifyConfigs facade. The facade keeps one setting, under "Default", that
		/// serves every application without one of its own.
		/// </summary>
		private NotifyConfigData GetNotifyConfig(string appName)
		{
			notifyConfigs = (INotifyConfigs)System.Activator.GetObject(typeof(INotifyConfigs), Remote.Url(FacadeUrl.NotifyConfigs.ToString()));
			notifyConfigData = notifyConfigs.Item(appName);
			if (notifyConfigData == null)
			{
				notifyConfigData = notifyConfigs.Item("Default");
			}
			return notifyConfigData;
		}
	}
}
