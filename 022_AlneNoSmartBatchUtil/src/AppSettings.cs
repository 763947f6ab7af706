/*
 * Holds the key names that settings are looked up by in the application configuration, next to
 * fallback values for some of them. MyTrace passes the event-log keys to
 * Configuration.GetStringAppSetting. Apart from one static field, every member is a constant.
 */
namespace AlneNo.SmartBatch.Util {
/// <summary>
/// Definition of the Application Settings.
/// </summary>
public struct AppSettings {
	public const string BaseProductName = "BaseProductName";
	public const string HtmlPath = "HtmlPath";
	/// <summary>
	/// This is a value rather than a key, and a relative one, so where it points depends on the
	/// directory it is resolved against.
	/// </summary>
	public const string DefaultPath = @"..\..\Html";

	public const string RemoteTimeout = "RemoteTimeout";
	/// <summary>
	/// Fallback for the RemoteTimeout key.
	/// </summary>
	public const int RemoteTimeoutDefault = 60;

	/// <summary>
	/// Controls how fast the Server statistics will be gathered
	/// in milliseconds.
	/// </summary>
	public const int DefaultStatusRefreshInterval = 2*1000;
	/// <summary>
	/// Key for the status refresh interval; it falls back to DefaultStatusRefreshInterval when absent.
	/// </summary>
	public const string StatusRefreshInterval = "StatusRefreshInterval";

	/// <summary>
	/// The field name differs from the key string it holds, so search configuration files for
	/// "ThreadPoolSize", not "NumThreads".
	/// </summary>
	public const string NumThreads = "ThreadPoolSize";
	public const string EsLogFile = "EsLogFile";
	public const string MaxLogFileSize = "MaxLogFileSize";
	public const string ESPort = "EsPort";

	/// <summary>
	/// MyTrace reads these five keys once each and caches the result, falling back to "SmartBatch"
	/// when a key is absent.
	/// </summary>
	public const string ESEventLogSource = "ESEventLogSource";
	public const string NSEventLogSource = "NSEventLogSource";
	public const string RAEventLogSource = "RAEventLogSource";
	public const string AdminEventLogSource = "AdminEventLogSource";
	public const string EventLogName = "EventLogName";

	/// <summary>
	/// Each service has a Name key and a DisplayName key, and each key has a matching ...Default
	/// fallback below.
	/// </summary>
	public const string ESServiceName = "ExecutiveServerName";
	public const string ESServiceDisplayName = "ExecutiveServerDisplayName";

	public const string NSServiceName = "NotificationServerName";
	public const string NSServiceDisplayName = "NotificationServerDisplayName";

	public const string RAServiceName = "RemoteAgentName";
	public const string RAServiceDisplayName = "RemoteAgentDisplayName";

	public const string ESServiceNameDefault = "Sb32ExecutiveSvr";
	public const string ESServiceDisplayNameDefault = "SamrtBatch32 Executive Server";

	public const string RAServiceNameDefault = "SmartBatchRemoteAgent";
	public const string RAServiceDisplayNameDefault = "SmartBatch Remote Agent";

	public const string NSServiceNameDefault = "SmartBatchNotificationServer";
	public const string NSServiceDisplayNameDefault = "Notification Server";

	public const string ESSqlLog = "ESSqlLog";
	public const string RAPort = "RaPort";
	public const string RAUpPort = "RAUpPort";
	public const string DeleteQueueOnStart = "DeleteQueueOnStart";
	public const string AllowUser = "AllowUser";
	public const string StatsUpdateTime = "StatsUpdateTime";
	public const string AppGridCpuThreshold = "AppGridCpuThreshold";

	public const string RemoteAgentNoResponse = "RemoteAgentNoResponse";

	public const string UIRoundingKey = "UITextboxRounding";

	/// <summary>
	/// Unlike everything else here, this field is mutable, and as a static field it is shared by
	/// the whole process rather than held per struct value.
	/// </summary>
	public static string helpFile;

	public const string DirectoryServicesLocation = "DirectoryServicesLocation";
	public const string DirectoryServicesLocationDefault = "";

	public const string DirectoryServicesProvider = "DirectoryServicesProvider";
	/// <summary>
	/// Fallback for the DirectoryServicesProvider key; it is the directory-services provider prefix
	/// that paths are built on.
	/// </summary>
	public const string DirectoryServicesProviderDefault = "WinNT://";

	public const string DependencyDelay = "DependencyDelay";

	/// <summary>
	/// Internal, so only code in this assembly can reference it.
	/// </summary>
	internal const string InternalNonBaseDefault = "<INTERNAL_NON_BASE_DEFAULT>";
} // struct AppSettings
} // namespace AlneNo.SmartBatch.Util
