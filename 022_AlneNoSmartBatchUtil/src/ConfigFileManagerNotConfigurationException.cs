/*
 * Exception whose Message always returns the same fixed text that ConfigFileManager lacks
 * configuration.
 */
using System;

namespace AlneNo.SmartBatch.Util
{
	
	public class ConfigFileManagerNotConfigurationException : System.ApplicationException
	{
		public override string Message
		{
			get
			{
				return "The ConfigFileManager instance has not been properly Configuration.";
			}
		}
	}

}
