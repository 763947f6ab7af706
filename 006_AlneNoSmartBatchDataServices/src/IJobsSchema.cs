namespace AlneNo.SmartBatch.DataServices
{
	/// <summary>
	/// The Job table's name and the names and sizes of its fields, for validation messages.
	/// </summary>
	public abstract class IJobsSchema
	{
		public const string TableName = "Job";
		public const string NameFieldName = "Name";
		public const int NameMaxLength = 32;
		public const string DescriptionFieldName = "Description";
		public const int DescriptionMaxLength = 64;
		public const string AppNameFieldName = "Application Name";
		public const int AppNameMaxLength = 32;
		public const string ComputerGroupFieldName = "Computer Group";
		public const int ComputerGroupMaxLength = 32;
		public const string ParamListFieldName = "Parameter List";
		public const int ParamListMaxLength = 32;
		public const string SchedNameFieldName = "Schedule Name";
		public const int SchedNameMaxLength = 32;
	}

	/// <summary>
	/// The JobStep table's name, for validation messages.
	/// </summary>
	public abstract class IJobStepsSchema
	{
		public const string TableName = "Job Step";
	}
}
