namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// Help pages; each name is the page name (name + ".htm") in the help file.
	/// </summary>
	public enum HelpTopics
	{
		AdministratorTutorial,
		Copy_Manager,
		DbMigration,
		FrmDbCreate,
		MonitorStatus,
		NotificationSetup,
		NotifyServerAdm,
		hlpRunbookHtml
	}
}
