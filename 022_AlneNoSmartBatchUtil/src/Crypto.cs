using System;
using System.Xml;
using System.DirectoryServices;
using System.Diagnostics;  
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// All state is static, so every instance shares one key and one lock.
	/// </summary>
	[Serializable()]
	public class Crypto
	{
		/// <summary>
		/// Field initializers run first, so this replaces the empty default before any encryption
		/// call.
		/// </summary>
		static Crypto()
		{
			try
			{
				DEInternalValue = "REPLACE_WITH_ENCRYPTION_KEY";
			}
			catch (Exception exc)
			{
				MyTrace.WriteLineErrorEx("Unable to use Sb32SecUtil. " + exc.Message, exc);
			}
		}

#region FUNCTIONAL API METHODS ========================================


		/* Encryption Mehods: There are times that you may want to use 2-way encryption.  The SmartBatch2k 
		 * Code Generator automatically uses 2-way encryption on the database password in the dataConfig.xml 
		 * file as well as the password for XML Remoting transaction servers.  Below are simple encryption
		 * and decryption mehods.  Both of these methods MUST USE the same DEInternalValue.
		 */
		public string EncryptCOM(string stringToEncrypt)
		{
			return Encrypt(stringToEncrypt);
		}

		public string DecryptCOM(string stringToDecrypt)
		{
			return Decrypt(stringToDecrypt);
		}

		public static string Decrypt(string stringToDecrypt)
		{
			// Null, empty or whitespace-only input is returned unchanged, without decrypting.
			if(stringToDecrypt == null || stringToDecrypt.Trim().Length == 0)
				return stringToDecrypt;

			// Key and Mode on the shared provider are set on every call; the lock keeps them from
			// changing before this caller's transform is built.
			lock(typeLockObject)
			{
				try
				{
					// MD5 gives 16 bytes, which TripleDES takes as a two-part key; Encrypt must
					// hash the same value.
					des.Key = hashmd5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(DEInternalValue));
					des.Mode = System.Security.Cryptography.CipherMode.ECB; 
					ICryptoTransform desdecrypt = des.CreateDecryptor();
					byte[] resultDecrypt = Convert.FromBase64String(stringToDecrypt);
					return Encoding.ASCII.GetString(desdecrypt.TransformFinalBlock(resultDecrypt, 0, resultDecrypt.Length));
				}
				catch(Exception decryptionException)
				{
					MyTrace.WriteLineErrorEx("Unable to decrypt string.  ", decryptionException);
					MyTrace.WriteStackTrace(new StackTrace());
					// On any failure the input is returned as is, so text that was never encrypted
					// passes through.
					return stringToDecrypt;
				}
			}
		}


		/// <summary>
		/// A null input fails in GetBytes and comes back as null through the catch.
		/// </summary>
		public static string Encrypt(string stringToEncrypt)
		{
			lock(typeLockObject)
			{
				try
				{
					des.Key = hashmd5.ComputeHash(System.Text.Encoding.ASCII.GetBytes(DEInternalValue));
					des.Mode = System.Security.Cryptography.CipherMode.ECB; 
					ICryptoTransform desencrypt = des.CreateEncryptor();
					ASCIIEncoding asciiEnc = new ASCIIEncoding();
					// ASCII turns characters above 127 into '?', so such text does not survive the
					// round trip.
					byte[] original = System.Text.Encoding.ASCII.GetBytes(stringToEncrypt);
					return Convert.ToBase64String(desencrypt.TransformFinalBlock(original, 0, original.Length));
				}
				catch(Exception encryptionException)
				{						
					MyTrace.WriteLineErrorEx("Unable to encrypt string.  ", encryptionException);
					MyTrace.WriteStackTrace(new StackTrace());
					return stringToEncrypt;
				}
			}
		}


		/// <summary>
		/// Return an xml attribuete from an xml file.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="attribute"></param>
		/// <returns></returns>
		public static string GetAttribute(string fileName, string attribute)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// External entities and DTDs named in the file are not fetched.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(fileName);

			XmlNode xmlNode = null;
			try
			{
				// The argument is spliced into XPath as an element name; an invalid expression is
				// logged and yields null.
				xmlNode = xmlDoc.SelectSingleNode("descendant::" + attribute);
			}
			catch (Exception exc)
			{
				MyTrace.WriteLineErrorEx(exc.ToString(), exc);
			}
			
			if(xmlNode != null)
				return xmlNode.InnerText;
			else
				return null;
		}

		/// <summary>
		/// Extracts the computer name out of the license file.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static string GetComputerName(string fileName)
		{
			XmlNode xmlNode = null;
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(fileName);
				xmlNode = xmlDoc.SelectSingleNode("descendant::Computer");
			}
			catch (Exception exc)
			{
				MyTrace.WriteLineError(exc.ToString());
			}
			// Unlike GetAttribute, a missing node or unreadable file gives an empty string.
			if(xmlNode != null)
				return xmlNode.InnerText;
			else
				return string.Empty;
		}

		/// <summary>
		/// Extracts the expire date out of the license file.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns>The expire date if exists.  Otherwise it returns DateTime.Min.Value</returns>
		public static DateTime GetExpireDate(string fileName)
		{
			XmlNode xmlNode = null;
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(fileName);
				xmlNode = xmlDoc.SelectSingleNode("descendant::ExpireDate");
			}
			catch (Exception exc)
			{
				MyTrace.WriteLineError(exc.ToString());
			}

		
			if(xmlNode == null)
				return DateTime.MinValue;

			// The hyphen form reads year-month-day, using only the first two characters of the
			// day; the slash form is month/day/year. Parse errors here reach the caller.
			string[] parts = xmlNode.InnerText.Split("-".ToCharArray());
			if(parts.Length != 3)
			{
				parts = xmlNode.InnerText.Split("/".ToCharArray());
				if(parts.Length != 3)
					return DateTime.MinValue;

				// It is good practice to always test your input strings, however, this code does not do the input checking
				return new DateTime(Convert.ToInt16(parts[2]), Convert.ToInt16(parts[0]), Convert.ToInt16(parts[1]));
			}

			// It is good practice to always test your input strings, however, this code does not do the input checking
			return new DateTime(Convert.ToInt16(parts[0]), Convert.ToInt16(parts[1]), Convert.ToInt16(parts[2].Substring(0,2)));
		}


		/// <summary>
		/// Verify the signature that is found in the SignatureValue field, contained in
		/// the Signature node in an xml file.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static bool XmlSignatureVerify(string fileName)
		{
			// Any failure, including a missing Signature element, yields false; CheckSignature
			// uses the key carried in the signature.
			try
			{	
				// Create a new XML document.
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;

				// Load an XML file into the XmlDocument object.
				xmlDocument.Load(fileName);

				// Create a new SignedXml object and pass it
				// the XML document class.
				SignedXml signedXml = new SignedXml(xmlDocument);

				// Find the "Signature" node and create a new
				// XmlNodeList object.
				XmlNodeList nodeList = xmlDocument.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
					
				// Load the signature node.
				signedXml.LoadXml((XmlElement)nodeList[0]);

				// Check the signature and return the result.		
				if(signedXml.CheckSignature())
				{
					MyTrace.WriteLineInfo("Signature authenticated.");
					return true;
				}
				else
				{
					MyTrace.WriteLineError("Invalid signature (" + fileName + ")");
					return false;
				}
			}
			catch(Exception exc)
			{
				MyTrace.WriteLineErrorEx("Invalid signature (" + fileName + "). " + exc.Message, exc);
			}
			return false;
		}



#endregion

#region PRIVATE VARIABLES ========================================

		private static string DEInternalValue = "";
		private static TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
		private static MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
		private static object typeLockObject = new Object();

		#endregion
	}
}
