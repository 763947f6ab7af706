using System;
using Microsoft.Win32;

namespace AlneNo.SmartBatch.Util {
	/// <summary>
	/// Returns information about the OS.
	/// </summary>
	public class OSInfo {
		private static bool IsOS64() {
			// Reads the first CPU's identifier string from the registry.
			RegistryKey rk= Registry.LocalMachine.OpenSubKey("HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0");
			// Greater than zero, not -1, so "64" at the very start does not count.
			if(rk.GetValue("Identifier").ToString().IndexOf("64")>0){
				return true;
			}

			return false;
		}

		/// <summary>
		///  The operating system is 64 bit.
		/// </summary>
		public static bool Is64Bit() {
			return IsOS64();
		}

		/// <summary>
		/// The operating system is 32 bit.
		/// </summary>
		public static bool Is32Bit() {
			return !IsOS64();
		}
	}
}
