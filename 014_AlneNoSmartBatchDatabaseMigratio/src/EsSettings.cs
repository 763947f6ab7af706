/*
 * Writes database connection settings into the esservice.xml file that sits beside the running
 * program. It loads the file, replaces the text of the DatabaseType, Connect, DatabaseUser and
 * DatabasePassword elements, and encrypts the password before storing it. If IntegratedSecurity is
 * absent it is created, and the document is saved back over the same file.
 */
using System.IO;
using System.Windows.Forms;
using System.Xml;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.DatabaseMigration
{
    public class EsSettings
    {
        internal EsSettings()
        {

        }

        internal static void SaveSettings
        (
             string connect,
             string dbType,
             string user,
             string password,
             bool integratedSecurity
        )
        {
            


            // Takes the directory of the running executable's configuration file, so esservice.xml
            // must sit beside the program (where the server reads it) rather than in the working
            // directory.
            string lPath = Path.GetDirectoryName(System.AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

            lPath = Path.Combine(lPath, "esservice.xml");
            
            
            // When the file is missing, the method logs an error and returns without writing
            // anything, and the caller gets no exception.
            if (!File.Exists(lPath))
            {
                MyTrace.WriteLineError("The Executive Server configuration file (" + lPath + ") was not found and is required to be in the location.");
                return;
            }
            XmlDocument xDoc = new XmlDocument();
            // With a null resolver, loading does not fetch external DTDs or entities.
            xDoc.XmlResolver = null;
            xDoc.Load(lPath);

            //  find config key setting
            XmlNode xNode = xDoc.GetElementsByTagName("DatabaseType").Item(0);
            // Only the first element with each tag name is changed.
            xNode.InnerText = dbType;
            
            xNode = xDoc.GetElementsByTagName("Connect").Item(0);
            xNode.InnerText = connect;

            xNode = xDoc.GetElementsByTagName("DatabaseUser").Item(0);
            xNode.InnerText = user;

            xNode = xDoc.GetElementsByTagName("DatabasePassword").Item(0);
            // The password is stored as Crypto.Encrypt output, not as plain text.
            xNode.InnerText = Crypto.Encrypt(password);


            xNode = xDoc.GetElementsByTagName("IntegratedSecurity").Item(0);
            // When no such element exists, one is appended as the last child of the root element.
            if (xNode == null)
            {
                XmlNode element = xDoc.CreateNode(XmlNodeType.Element, "IntegratedSecurity", null);
                // bool.ToString writes "True" or "False".
                element.InnerText = integratedSecurity.ToString();
                xDoc.DocumentElement.AppendChild(element);
            }
            else
            {
                xNode.InnerText = integratedSecurity.ToString();
            }

            xDoc.Save(lPath);
        }
    }
}
