using AlneNo.SmartBatch.Data;

namespace AlneNo.SmartBatch.CommonFacade
{
  /// <summary>
  /// File browsing, reading, saving and compiling calls. Listings come back as FileReference arrays
  /// and file contents as FileInfoData, so callers handle one shape for each kind of result.
  /// </summary>
  public interface IFileData
  {
    /// <summary>
    /// Returns one FileReference per drive.
    /// </summary>
    FileReference[] GetDrives();

    /// <summary>
    /// Returns a list of directories and their FileReferences in the given location
    /// </summary>
    FileReference[] GetDirectories(string start);

    /// <summary>
    /// Returns a list of files and their FileReferences in the given location
    /// </summary>
    FileReference[] GetFiles(string start);

    /// <summary>
    /// Returns a list of files that match a given name in the given location
    /// </summary>
    FileReference[] GetMatchingFiles(string location, string match);

    /// <summary>
    /// This call will return the application log file in its entirety.
    /// </summary>
    FileInfoData GetApplicationLogFile(HistoryData historyData);

    /// <summary>
    /// This call will return the contents of the file specified.
    /// </summary>
    FileInfoData GetFile(string fileName);

    /// <summary>
    /// This call will return the necessary reference files;
    /// </summary>
    FileInfoData GetReferenceFile(string fileName);

    /// <summary>
    /// This call will attempt to save the file indicated with the
    /// contents if the file is writeable.
    /// </summary>
    void SaveFile(string fileName, string contents);

    /// <summary>
    /// This call will write the references selected to the references file.
    /// </summary>
    void SaveReferenceFile(string fileName, string[] references);

    /// <summary>
    /// This call will compile the passed in file, and return the errors.
    /// </summary>
    FileInfoData Compile(string fileName, string outFileName);
  }
}
