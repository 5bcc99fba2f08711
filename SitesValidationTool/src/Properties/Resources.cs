using System.Resources;

namespace SitesValidationTool.Properties
{
    /// <summary>
    /// The texts in Resources.resx that the program reads.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must equal the embedded resource's full name, or every lookup fails.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("SitesValidationTool.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// GetString returns null for a key that is missing.
        /// </summary>
        internal static string SessionRunnerView_SessionRunnerView_Error_occured__ => resourceManager.GetString("SessionRunnerView_SessionRunnerView_Error_occured__");

        internal static string status_error => resourceManager.GetString("status_error");
    }
}
