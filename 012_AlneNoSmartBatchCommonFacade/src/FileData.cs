using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.CommonFacade
{
  /// <summary>
  /// The FileData facade: hands this computer's files to the notification server (log files and
  /// attachments of its mails) and to the web admin's file viewer.
  /// </summary>
  public class FileData : MarshalByRefObject, IFileData
  {
    public override Object InitializeLifetimeService()
    {
      return null;
    }

    public FileInfoData GetApplicationLogFile(HistoryData historyData)
    {
      FileInfoData fileInfoData = new FileInfoData();
      fileInfoData.Contents = new FileUtil().GetFileContents(historyData.OutputFile);
      return fileInfoData;
    }

    public FileInfoData GetFile(string fileName)
    {
      FileInfoData fileInfoData = new FileInfoData();
      fileInfoData.ContentsBinary = new FileUtil().GetBinaryFile(fileName);
      return fileInfoData;
    }

    // Nothing calls the members below.
    public FileReference[] GetDrives() { throw new NotImplementedException(); }
    public FileReference[] GetDirectories(string start) { throw new NotImplementedException(); }
    public FileReference[] GetFiles(string start) { throw new NotImplementedException(); }
    public FileReference[] GetMatchingFiles(string location, string match) { throw new NotImplementedException(); }
    public FileInfoData GetReferenceFile(string fileName) { throw new NotImplementedException(); }
    public void SaveFile(string fileName, string contents) { throw new NotImplementedException(); }
    public void SaveReferenceFile(string fileName, string[] references) { throw new NotImplementedException(); }
    public FileInfoData Compile(string fileName, string outFileName) { throw new NotImplementedException(); }
  }
}
