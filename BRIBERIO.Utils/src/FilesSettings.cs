using System;
using System.IO;

namespace BRIBERIO.Utils
{
    /// <summary>
    /// Folders the program keeps its files in. Every directory ends with a separator.
    /// </summary>
    public static class FilesSettings
    {
        public const string SNAPSHOT_EXTENSION = ".snap";

        private static string _dataDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BRIBERIO") + Path.DirectorySeparatorChar;

        /// <summary>
        /// Created when it is read, so the store can open its file there.
        /// </summary>
        public static string DataDirectory
        {
            get { Directory.CreateDirectory(_dataDirectory); return _dataDirectory; }
            set { _dataDirectory = value; }
        }

        public static string SnapshotsDirectory => Path.Combine(DataDirectory, "snapshots") + Path.DirectorySeparatorChar;

        public static string TempDirectory => Path.Combine(DataDirectory, "temp") + Path.DirectorySeparatorChar;
    }
}
