/*
 * Reads and writes whole files as bytes or text. Failures are written to the MyTrace error trace
 * instead of being thrown, so callers see the outcome only through return values.
 */
using System;
using System.IO;
using System.Text;

namespace AlneNo.SmartBatch.Util
{
	/// <summary>
	/// Utilities for manipulating a file.
	/// </summary>
	public class FileUtil
	{
		/// <summary>
		/// Writes a file from memory.
		/// </summary>
		public void WriteBinaryFile(byte[] contents, string fileName) {
			FileStream fs = null;
			BinaryWriter writer = null;
			try {
				// File.Create truncates an existing file. If contents is null, the exception comes
				// only after this point, so an empty file is left behind and the error is logged.
				fs = File.Create(fileName);
				writer = new BinaryWriter(fs);
				for(int i = 0; i < contents.Length; i ++) {
					writer.Write(contents[i]);
				}
			}
			catch(Exception e) {
				StringBuilder msg = new StringBuilder();
				msg.Append("Unable to write file (").Append(fileName).Append("). ").Append(e.ToString()).ToString();
				MyTrace.WriteLineError(msg.ToString());
			}
			finally {
				// The writer is closed before the stream it wraps.
				if(writer != null) {
					writer.Close();
				}
				if(fs != null) {
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Gets a binary file and converts it to an byte array.
		///The file cannot exceed int.MaxValue.
		/// </summary>
		public byte[] GetBinaryFile(string fileName) {
			byte[] retVal = null;
			FileStream fs = null;
			BinaryReader reader = null;
			try {
				fs = File.OpenRead(fileName);
				reader = new BinaryReader(fs);
				FileInfo fi = new FileInfo(fileName);
				// The comparison is strict, so a file of exactly int.MaxValue bytes is also
				// rejected.
				if(Convert.ToDouble(fi.Length) < Convert.ToDouble(int.MaxValue)) {
					retVal = reader.ReadBytes(Convert.ToInt32(fi.Length));
				}
				else {
					// This exception is caught by the catch below, so an oversize file gives a
					// logged error and a null return, like any other read failure.
					throw new ArgumentOutOfRangeException(fileName, fi.Length.ToString(), string.Format("The file is too large.  It cannot be greater than {0}", int.MaxValue.ToString()));
				}
			}
			catch(Exception e) {
				StringBuilder msg = new StringBuilder();
				msg.Append("Unable to read file (").Append(fileName).Append("). ").Append(e.ToString()).ToString();
				MyTrace.WriteLineError(msg.ToString());
			}
			finally {
				if(reader != null) {
					reader.Close();
				}
				if(fs != null) {
					fs.Close();
				}
			}
			return retVal;
		}

		/// <summary>
		/// Read all the characters in a file and return a string.
		/// </summary>
		public string GetFileContents(string fileName) {
			// The default limit is 33554432 bytes, which is 32 × 1024 × 1024. A non-numeric
			// setting makes Convert.ToInt64 throw here, outside any try.
			long maxSize = Convert.ToInt64(Configuration.GetStringAppSetting("MaxAppLogFileSize", "33554432"));
			// A null or missing file returns "", not an error text.
			if ((fileName == null) || (! File.Exists(fileName))) {
				return "";
			}
			StringBuilder sb = new StringBuilder();
			FileInfo fi = new FileInfo(fileName);
			if(fi.Length > maxSize) {
				// The limit is compared with the file length in bytes. An oversize file returns
				// this message as though it were the file's content.
				return sb.Append("Error: The file information could not be returned as the content is larger than the maximum size of (").Append(maxSize.ToString()).Append(") characters.").ToString();
			}
			StreamReader reader = null;
			try {
				reader = new StreamReader(fileName);
				return reader.ReadToEnd();
			}
			catch(Exception e) {
				// On a read failure the error text itself is returned, so callers cannot tell it
				// apart from file content by type.
				sb.Append("Unable to read file (").Append(fileName).Append("). ").Append(e.ToString()).ToString();
				MyTrace.WriteLineError(sb.ToString());
				return sb.ToString();
			}
			finally {
				if(reader != null) {
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Writes a string as a file.
		/// </summary>
		public void WriteStringAsFile(string fileName, string contents) {
			if (fileName == null) {
				return;
			}
			StreamWriter writer = null;
			try {
				// false means overwrite: an existing file is replaced, not appended to.
				writer = new StreamWriter(fileName, false);
				writer.Write(contents);
			}
			catch(Exception e) {
				MyTrace.WriteLineError(new StringBuilder().Append("Unable to write the file (").Append(fileName).Append("). ").Append(e.ToString()).ToString());
			}
			finally {
				if(writer != null) {
					writer.Close();
				}
			}
		}

	} //class
} //namespace
