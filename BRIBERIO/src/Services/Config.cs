/*
 * Holds a directory path; SessionSnapshotManager prefixes it to each snapshot file name.
 */
namespace BRIBERIO.Services
{
    public class Config
    {
        public string Path { get; set; }
    }
}
