/*
 * Provides login form descriptions for sign-in bridges. Two built-in bridges, created per
 * instance, are listed before any stored in bridges.db under FilesSettings.DataDirectory. The
 * built-in ones come from GetDefaultItems, so GetItems places them first and SaveItems leaves them
 * out when the same objects are passed back.
 */
using BRIBERIO.Model;
using BRIBERIO.Utils;
using System.Collections.Generic;

namespace BRIBERIO.Services
{
    public class SigningBridgeService : AbstractItemService<SigningBridge>
    {
        public static SigningBridgeService Instance;

        static SigningBridgeService()
        {
            Instance = new SigningBridgeService();            
            Instance = new SigningBridgeService();
        }

        /// <summary>
        /// Built-in bridge; its URLs are relative paths, and the Id values name the login form's
        /// inputs and button.
        /// </summary>
        private SigningBridge _dmsBridge;

        private SigningBridge _crmBridge;


        public override List<SigningBridge> GetDefaultItems() {
            return new List<SigningBridge>() { _dmsBridge, _crmBridge  };
        }

        protected override string GetDataFile()
        {
            // hardcoded, since this is not a MODEL DTO object            
            return FilesSettings.DataDirectory + "bridges.db";
        }

        protected override string GetLoadingError() {
            return "signing bridge loading error";
        }

        protected override string GetSavingError()
        {
            return "signing bridge saving error";
        }

        public SigningBridgeService()
        {
            _dmsBridge = new SigningBridge()
            {
                LoginFailUrl = "dms/login/process",
                LoginInputId = "login",
                LoginUrl = "dms/login",
                LoginSuccessfulUrl = "dms",
                Name = "DMS signing bridge",
                PasswordInputId = "password",
                SignInButtonId = "login2"
            };


            // Second built-in bridge with the same fields, here using query-string URLs.
            _crmBridge = new SigningBridge()
            {
                LoginFailUrl = "index.php?module=Users&action=Login",
                LoginInputId = "user_name",
                LoginUrl = "index.php?action=Login",
                LoginSuccessfulUrl = "index.php",
                Name = "CRM signing bridge",
                PasswordInputId = "user_password",
                SignInButtonId = "login_button"
            };

        }


    }
}
