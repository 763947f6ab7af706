/*
 * Holds setting key strings for the executive server as constants; callers read these names
 * directly, since the struct has no instance data.
 */
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.ExecutiveServer
{
#pragma warning disable S1118
	public struct ESAppSettings
	{
		/// <summary>
		/// The constant's name differs from the key it holds.
		/// </summary>
		public const string NumThreads   = "ThreadPoolSize";
		public const string LogFile      = "LogFile";
		public const string MaxLogFileSize = "MaxLogFileSize";
        public const string DefaultName = "DefaultName";

	}

#pragma warning restore S1118

}
