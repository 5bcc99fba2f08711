/*
 * Builds a data file path from the data directory, the resolved user's Domain and UserId, then the
 * file name, joined with "//" separators.
 */
using System.Text;
using BRIBERIO.Services;
using BRIBERIO.Utils;
using BRIBERIO.ViewModel.Auth;

namespace SitesValidationTool.PresentationRealisations
{
    public class PresentationGetDataFile : IGetDataFile
    {
        public string Get(string fileName)
        {
            var userViewModel = BRIBERIO.IOC.IocCore.Instance.Resolve<UserViewModel>();
            return new StringBuilder(FilesSettings.DataDirectory).Append(userViewModel.Domain).Append("//").Append(userViewModel.UserId).Append("//").Append(fileName).ToString();
        }
    }
}
