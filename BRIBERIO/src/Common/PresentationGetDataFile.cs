/*
 * Builds the path to the current user's database file from the data directory and the user
 * resolved from the container on each call.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Ioc;
using BRIBERIO.Utils;
using BRIBERIO.ViewModel.Auth;
using System.Text;

namespace BRIBERIO.Common
{
    public class PresentationGetDataFile : IGetDataFile
    {
        public string Get(string fileName)
        {
            var userViewModel = IocCore.Instance.Resolve<UserViewModel>();
            // For domain "corp" and user id 7, the result is DataDirectory followed directly by
            // "corp//7//data.db", because no separator is added after DataDirectory.
            return new StringBuilder(FilesSettings.DataDirectory)
                    .Append(userViewModel.Domain).Append("//")
                    .Append(userViewModel.UserId).Append("//")
                    .Append("data.db").ToString();
        }
    }
}
