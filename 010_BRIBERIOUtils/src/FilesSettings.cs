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

        public static string DataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BRIBERIO") + Path.DirectorySeparatorChar;

        public static string SnapshotsDirectory => Path.Combine(DataDirectory, "snapshots") + Path.DirectorySeparatorChar;

        public static string TempDirectory => Path.Combine(DataDirectory, "temp") + Path.DirectorySeparatorChar;
    }
}
