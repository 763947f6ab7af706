using System;
using System.Configuration;

namespace AlneNo.SmartBatch.Util {

/// <summary>
/// Summary description for Configuration.
/// </summary>
public class Configuration {

	/// <summary>
	/// gets an int value of a Config file application setting. 
	/// </summary>
	public static int GetIntAppSetting(string setting, int defaultValue) {

		// A missing key keeps the default silently; only a parse or configuration error is logged.
		int retVal = defaultValue;		
		try {
			string val = ConfigurationManager.AppSettings[setting];
			if(val != null) { 
				retVal = int.Parse(val);
			}
		}
		catch(Exception e) {
			// Errors go to the event log under a fixed source, whichever process is reading.
			MyTrace.WriteEventLog("Executive Server", e.Message);
		}
		return retVal;
	}

	/// <summary>
	/// gets a string value of a Config file application setting. 
	/// </summary>
	public static string GetStringAppSetting(string setting, string defaultValue) {

		string retVal = defaultValue;		
		try {
			string val = ConfigurationManager.AppSettings[setting];
			if(val != null) { 
				// An empty string is present, not null, so it is returned instead of the default.
				return val;
			}
		}
		catch(Exception e) {
			MyTrace.WriteEventLog("Executive Server", e.Message);
		}
		return retVal;
	}
} // class
} // namespace AlneNo.SmartBatch.Util
