/*
 * Stores the details of a login flow: the login, success and failure URLs and the ids of the
 * login, password and sign-in elements. It prints as its name.
 */
using BRIBERIO.Abstract;

namespace BRIBERIO.Model
{
    public class SigningBridge : ModelBase
    {
        public string LoginUrl { get; set; }

        public string LoginSuccessfulUrl { get; set; }

        public string LoginFailUrl { get; set; }

        public string LoginInputId { get; set; }

        public string PasswordInputId { get; set; }

        public string SignInButtonId { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
