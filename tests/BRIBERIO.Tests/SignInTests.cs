using System;
using System.IO;
using System.Threading.Tasks;
using BRIBERIO.API.XLOOAPI;
using BRIBERIO.IOC;
using BRIBERIO.Ioc;
using BRIBERIO.Utils;
using BRIBERIO.Utils.Security;
using BRIBERIO.ViewModel.Auth;
using SignInServer;
using Xunit;

namespace BRIBERIO.Tests
{
    /// <summary>
    /// Each test starts the sign-in stand-in on a free 127.0.0.1 port with one user.
    /// </summary>
    public class SignInTests : IDisposable
    {
        private readonly SignInService _service;
        private readonly string _domain;
        private readonly UserViewModel _user;

        public SignInTests()
        {
            // xUnit makes a new instance per test, so each test gets its own data folder,
            // registrations, user and service.
            FilesSettings.DataDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(FilesSettings.DataDirectory);
            IocCore.Instance.Register(new NativeIocActivator());
            _user = IocCore.Instance.Resolve<UserViewModel>();

            var users = FilesSettings.DataDirectory + "users.json";
            // One user. Its user_id "42" is what the tests expect in UserId.
            File.WriteAllText(users, "[{\"login\":\"alice\",\"password\":\"right\",\"user_id\":\"42\"}]");
            var port = TestSupport.FreePort();
            _service = new SignInService(port, users);
            _service.Start();
            _domain = "http://127.0.0.1:" + port;
        }

        public void Dispose()
        {
            _service.Dispose();
        }

        private SigninInViewModel SignIn(string login, string password, Action setupAction = null)
        {
            // Without an action, a no-op is passed.
            return new SigninInViewModel(_user, setupAction ?? (() => { })) { Domain = _domain, Login = login, Password = password };
        }

        [Fact]
        public async Task Right_password_fills_the_user_and_the_api_token_and_uuid()
        {
            var setUp = false;
            var response = await SignIn("alice", "right", () => setUp = true).SigningIn();

            Assert.False(string.IsNullOrEmpty(response.token));
            Assert.Equal(response.token, ObnelioApi.Instance.Token);
            Assert.Equal(response.uuid, ObnelioApi.Instance.Uuid);
            Assert.True(_user.IsAuthorized);
            Assert.Equal(new[] { _domain, "alice", "42" }, new[] { _user.Domain, _user.Login, _user.UserId });
            Assert.Equal("right", new Encryption().Decrypt(_user.ProtectedPassword));
            // The action passed in runs on a successful sign-in.
            Assert.True(setUp);
        }

        [Fact]
        public async Task Wrong_password_returns_the_service_error_and_leaves_the_user_signed_out()
        {
            var response = await SignIn("alice", "wrong").SigningIn();

            Assert.Null(response.token);
            Assert.Equal("Wrong login or password", response.error_message);
            Assert.False(_user.IsAuthorized);
            // A failed sign-in leaves UserId unset.
            Assert.Null(_user.UserId);
        }

        [Fact]
        public async Task Empty_login_reports_that_the_information_is_not_full_without_calling_the_service()
        {
            // The check on the login happens before any request, and its message comes back as
            // error_message rather than as an exception.
            var signIn = SignIn("", "right");
            // Nothing listens there, so a call to the service would throw.
            signIn.Domain = "http://127.0.0.1:" + TestSupport.FreePort();

            var response = await signIn.SigningIn();

            Assert.Equal("Authentication information is not full.", response.error_message);
            Assert.False(_user.IsAuthorized);
        }

        [Fact]
        public async Task Auth_with_the_stored_uuid_and_token_returns_a_fresh_token()
        {
            var first = await SignIn("alice", "right").SigningIn();
            // Auth works from the values on the shared API instance, so they are set here from the
            // first sign-in.
            ObnelioApi.Instance.Domain = _domain;
            ObnelioApi.Instance.Uuid = first.uuid;
            ObnelioApi.Instance.Token = first.token;

            var renewed = await ObnelioApi.Instance.Auth();

            Assert.False(string.IsNullOrEmpty(renewed.token));
            // Auth issues a new token under the same uuid, and the instance keeps the newest one.
            Assert.NotEqual(first.token, renewed.token);
            Assert.Equal(first.uuid, renewed.uuid);
            Assert.Equal(renewed.token, ObnelioApi.Instance.Token);
            Assert.Equal("42", renewed.user_id);
        }
    }
}
