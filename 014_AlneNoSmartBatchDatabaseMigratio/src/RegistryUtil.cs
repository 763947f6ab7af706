using Microsoft.Win32;
using System.Windows.Forms;

namespace AlneNo.SmartBatch.DatabaseMigration
{
  /// <summary>
  /// Reads what an earlier install of the product kept in the registry.
  /// </summary>
  internal class RegistryUtil
  {
    /// <summary>
    /// The earlier install's database (its file or connect string), or null when none is recorded.
    /// </summary>
    internal static string GetCurrentDatabase()
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + Application.CompanyName + @"\" + Application.ProductName))
      {
        return key == null ? null : key.GetValue("Database") as string;
      }
    }
  }
}
