using System;
using System.Threading;

namespace AlneNo.SmartBatch.Util {

	/// <summary>
	/// Returns whether the registered edition is a certain edition.
	/// </summary>
	public class Edition {

		private static string licenseFile = string.Empty;
		private static string edition = string.Empty;
		private static string esFile = string.Empty;

		/// <summary>
		/// Whether the installed Edition is the Enterprise edition.
		/// </summary>
		public static bool EnterpriseEdition(bool checkCpuCount) {
			// The license is looked for beside the running process's executable, so only processes
			// run from that folder find it.
			esFile =  System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
			try {
				// License and edition are read once and cached; later calls only redo the CPU
				// check.
				if(licenseFile.Length == 0 || edition.Length == 0) {
					//esFile is the Executive Server.
					licenseFile = esFile.Substring(0,esFile.LastIndexOf("\\"));
					string name = Configuration.GetStringAppSetting("LicenseFile", "license.xml");
					licenseFile = licenseFile + "\\" + name;
					if(! System.IO.File.Exists(licenseFile)) {
						string msg = "Could not find license file (" + licenseFile + ").";
						MyTrace.WriteLineError(msg);
						// A missing license aborts the calling thread; the abort is caught by the
						// catch below and re-raised after it, so no default edition is returned.
						Thread.CurrentThread.Abort();
					}
					edition = Crypto.GetAttribute(licenseFile, "ProductEdition");
				}
				if(checkCpuCount) {
					short installedProcessors = Convert.ToInt16(Crypto.GetAttribute(licenseFile, "CPUs"));
					int currProcessors = Convert.ToInt32(Environment.GetEnvironmentVariable("NUMBER_OF_PROCESSORS"));
					// A CPU-count mismatch is only logged; it does not change the edition.
					if(installedProcessors != currProcessors) {
						string msg = "Available processors (" + currProcessors.ToString() + ") on computer (" + Environment.MachineName + ").";
						MyTrace.WriteLineError(msg);
					}
				}
			}
			catch(Exception e) {
				MyTrace.WriteLineErrorEx(e.ToString(), e);
			}
			// Any failure to read the edition yields "enterprise".
			if(edition == null || edition.Length == 0) {
				edition = "enterprise";
			}
			MyTrace.WriteLineInfo("Edition=" + edition);
			// Case-sensitive, while the other edition checks lowercase first; every value but
			// exactly "standard" counts as Enterprise.
			if(edition == "standard") {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Whether the installed Edition is the Free edition.
		/// </summary>
		public static bool FreeEdition() {
			// Loads the edition on first use without the CPU check.
			if(edition.Length == 0) {
				EnterpriseEdition(false);
			}
			if(edition.ToLower() == "free") {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Whether the installed Edition is the Lite edition.
		/// </summary>
		public static bool LiteEdition() {
			if(edition.Length == 0) {
				EnterpriseEdition(false);
			}
			if(edition.ToLower() == "lite" ) {
				return true;
			}
			return false;
		}

    /// <summary>
    /// Whether the installed Edition is the Standard edition.
    /// </summary>
    public static bool StandardEdition() {
      if (edition.Length == 0) {
        EnterpriseEdition(false);
      }
      if (edition.ToLower() == "standard") {
        return true;
      }
      return false;
    }
	}
}
