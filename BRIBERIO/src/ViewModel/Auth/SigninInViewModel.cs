using System;
using System.Threading.Tasks;
using BRIBERIO.API.XLOOAPI;
using BRIBERIO.Ioc;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using BRIBERIO.Utils.Security;

namespace BRIBERIO.ViewModel.Auth
{
    /// <summary>
    /// Signs in to the service at Domain and fills the shared UserViewModel; setupAction runs after
    /// a successful sign-in.
    /// </summary>
    public class SigninInViewModel : BindableBase
    {
        private readonly UserViewModel _user;
        private readonly Action _setupAction;
        private readonly Encryption _encryption;

        private string _domain;
        private string _login;
        private string _password;

        public SigninInViewModel(UserViewModel user, Action setupAction)
        {
            _user = user;
            _setupAction = setupAction;
            _encryption = IocCore.Instance.Resolve<Encryption>();
        }

        public string Domain
        {
            get { return _domain; }
            set { SetProperty(ref _domain, value); }
        }

        public string Login
        {
            get { return _login; }
            set { SetProperty(ref _login, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        /// <summary>
        /// With domain, login and password all given, signs in through ObnelioApi; otherwise the
        /// service is not called and error_message tells that the information is not full.
        /// </summary>
        public async Task<SignInResponse> SigningIn()
        {
            if (string.IsNullOrEmpty(Domain) || string.IsNullOrEmpty(Login) || string.IsNullOrEmpty(Password))
            {
                return new SignInResponse { error_message = Resource.Messagel_Authentication_information_is_not_full };
            }
            ObnelioApi.Instance.Domain = Domain;
            var response = await ObnelioApi.Instance.SignIn(Login, Password);
            SetUserViewModelValues(response, Password);
            return response;
        }

        /// <summary>
        /// A response without a token leaves the user signed out.
        /// </summary>
        public void SetUserViewModelValues(SignInResponse response, string password)
        {
            _user.IsAuthorized = !string.IsNullOrEmpty(response.token);
            if (!_user.IsAuthorized)
            {
                LogsManager.E<SigninInViewModel>(Resource.Message_Authentication_is_failed, new Exception(response.error_message));
                return;
            }
            _user.Domain = ObnelioApi.Instance.Domain;
            _user.Login = response.login;
            _user.UserId = response.user_id;
            _user.ProtectedPassword = _encryption.Encrypt(password);
            LogsManager.I<SigninInViewModel>(Resource.Message_You_are_signed_in);
            ActivityManager.WasLogged();
            _setupAction();
        }
    }
}
