/*
 * Builds customer details from attributes of a license.xml file beside the running executable. It
 * sends them, together with the product name, computer name and product version, through
 * FenvezaLicense.ProductAccess. Nothing is thrown to the caller: SOAP faults are logged as info
 * and any other exception as an error.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Web.Services.Protocols;

using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.CommonFacade
{
  /// <summary>
  /// Summary description for ProductAccess.
  /// </summary>
  public class ProductAccess
  {
    /// <summary>
    /// Static, so the resolved path is shared by every instance; empty means it has not been worked
    /// out yet.
    /// </summary>
    private static string licenseFile = String.Empty;

    public void CustomerProductAccess(string productName, string computerName)
    {
      try
      {
        
        FenvezaLicense ots = new FenvezaLicense();
  			CustomerData customerData = new CustomerData();

        // The path is stored before the existence check, so if license.xml is missing only the
        // first call returns early, and later calls go straight to reading the attributes.
        if(licenseFile.Length == 0)
        {
          licenseFile = Process.GetCurrentProcess().MainModule.FileName;
          // Keeps everything up to the last backslash, so C:\App\run.exe becomes
          // C:\App\license.xml.
          licenseFile = licenseFile.Substring(0, licenseFile.LastIndexOf("\\") + 1) + "license.xml";

          if(!File.Exists(licenseFile))
            return;
        }

        customerData.CustomerName = Crypto.GetAttribute(licenseFile, "CompanyName");
        customerData.Computer = computerName;
        customerData.ProductName = productName;
        // Joins the license's edition with the entry assembly's product version, for example "Pro,
        // 2.1.0".
        customerData.ProductEdition = Crypto.GetAttribute(licenseFile, "ProductEdition") + ", " + FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
        customerData.ContactEmail = Crypto.GetAttribute(licenseFile, "Contact");
        customerData.ContactName = Crypto.GetAttribute(licenseFile, "ContactName");
        customerData.Phone = Crypto.GetAttribute(licenseFile, "Phone");

  			ots.ProductAccess(customerData);
      }
      catch(SoapException ex)
      {
        MyTrace.WriteLineInfo("Info: " + ex.Message);
      }
      catch(Exception ex)
      {
        MyTrace.WriteLineErrorEx(ex.Message, ex);
      }
    }
  }
}
