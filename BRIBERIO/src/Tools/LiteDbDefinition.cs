using BRIBERIO.Abstract;
using BRIBERIO.Utils;

namespace BRIBERIO.Tools
{
    public class LiteDbDefinition : IDatabaseDefinition
    {
        public string Get()
        {
            // Joined without a separator, so DataDirectory must end with one.
            return FilesSettings.DataDirectory + "data.db";
        }
    }
}
