namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// How AdminHelp.MyHelp opens the help file.
	/// </summary>
	public enum HelpTypes
	{
		Topic,
		Contents,
		Find,
		Index
	}
}
