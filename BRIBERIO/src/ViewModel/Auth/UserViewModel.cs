using BRIBERIO.Abstract;
using BRIBERIO.MVVM;

namespace BRIBERIO.ViewModel.Auth
{
    /// <summary>
    /// The signed-in user. One instance is shared through IocCore (as itself and as IUserData);
    /// SigninInViewModel fills it.
    /// </summary>
    public class UserViewModel : BindableBase, IUserData
    {
        private bool _isAuthorized;
        private string _domain;
        private string _userId;
        private string _login;
        private string _protectedPassword;

        public bool IsAuthorized
        {
            get { return _isAuthorized; }
            set { SetProperty(ref _isAuthorized, value); }
        }

        public string Domain
        {
            get { return _domain; }
            set { SetProperty(ref _domain, value); }
        }

        public string UserId
        {
            get { return _userId; }
            set { SetProperty(ref _userId, value); }
        }

        public string Login
        {
            get { return _login; }
            set { SetProperty(ref _login, value); }
        }

        /// <summary>
        /// The password as Encryption.Encrypt gives it.
        /// </summary>
        public string ProtectedPassword
        {
            get { return _protectedPassword; }
            set { SetProperty(ref _protectedPassword, value); }
        }
    }
}
