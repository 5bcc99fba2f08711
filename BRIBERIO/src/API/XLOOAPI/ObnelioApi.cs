using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BRIBERIO.API.XLOOAPI
{
    /// <summary>
    /// Client of the sign-in service at Domain (a base URL). Both calls POST JSON and read a
    /// SignInResponse; a successful answer replaces Token and Uuid.
    /// </summary>
    public class ObnelioApi
    {
        public static ObnelioApi Instance { get; } = new ObnelioApi();

        private static readonly HttpClient Client = new HttpClient();

        public string Domain { get; set; }
        public string Uuid { get; set; }
        public string Token { get; set; }

        /// <summary>
        /// POST {Domain}/api/signin with login and password.
        /// </summary>
        public Task<SignInResponse> SignIn(string login, string password)
        {
            return post("api/signin", new { login, password });
        }

        /// <summary>
        /// POST {Domain}/api/auth with the stored uuid and token; the answer holds a fresh token.
        /// </summary>
        public Task<SignInResponse> Auth()
        {
            return post("api/auth", new { uuid = Uuid, token = Token });
        }

        private async Task<SignInResponse> post(string path, object request)
        {
            var content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");
            var answer = await Client.PostAsync(Domain.TrimEnd('/') + "/" + path, content).ConfigureAwait(false);
            var response = JsonConvert.DeserializeObject<SignInResponse>(await answer.Content.ReadAsStringAsync().ConfigureAwait(false));
            if (!string.IsNullOrEmpty(response.token))
            {
                Token = response.token;
                Uuid = response.uuid;
            }
            return response;
        }
    }
}
