/*
 * Pairs a file type string with a path in a mutable, serializable object; neither value is checked
 * or interpreted here.
 */
namespace AlneNo.SmartBatch.CommonFacade
{
    using System;

    [Serializable]
    public class FileReference
    {
        private string fileType;
        private string path;

        /// <summary>
        /// Stores both arguments as given, so null or empty values pass through unchanged.
        /// </summary>
        public FileReference(string fileType, string path)
        {
            this.fileType = fileType;
            this.path = path;
        }

        public string FileType
        {
            get { return fileType; }
            set { fileType = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }
    }
}
