using System;
using AlneNo.SmartBatch.Data;
using AlneNo.SmartBatch.Util;

namespace AlneNo.SmartBatch.CommonFacade
{
  /// <summary>
  /// The files of this computer for remote clients (the web admin's file viewers, the
  /// notification server): served as "FileData" by the Executive Server. Only the calls that
  /// the clients make are carried out.
  /// </summary>
  public class FileData : MarshalByRefObject, IFileData
  {
    public FileInfoData GetApplicationLogFile(HistoryData historyData)
    {
      return GetFile(historyData.OutputFile);
    }

    public FileInfoData GetFile(string fileName)
    {
      FileInfoData fileInfoData = new FileInfoData();
      fileInfoData.Contents = new FileUtil().GetFileContents(fileName);
      // The notification server attaches the file's bytes.
      fileInfoData.ContentsBinary = new FileUtil().GetBinaryFile(fileName);
      return fileInfoData;
    }

    public FileReference[] GetDrives() { throw new NotSupportedException(); }
    public FileReference[] GetDirectories(string start) { throw new NotSupportedException(); }
    public FileReference[] GetFiles(string start) { throw new NotSupportedException(); }
    public FileReference[] GetMatchingFiles(string location, string match) { throw new NotSupportedException(); }
    public FileInfoData GetReferenceFile(string fileName) { throw new NotSupportedException(); }
    public void SaveFile(string fileName, string contents) { throw new NotSupportedException(); }
    public void SaveReferenceFile(string fileName, string[] references) { throw new NotSupportedException(); }
    public FileInfoData Compile(string fileName, string outFileName) { throw new NotSupportedException(); }
  }
}
