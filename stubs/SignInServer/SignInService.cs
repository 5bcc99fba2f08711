// Stands in for the product's sign-in service: POST /api/signin {login, password} and POST /api/auth {uuid, token},
// both answering {token, uuid, user_id, login} or, with status 401, {error_message}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace SignInServer
{
    public class SignInService : IDisposable
    {
        private class User
        {
            public string login { get; set; }
            public string password { get; set; }
            public string user_id { get; set; }
        }

        /// <summary>
        /// One sign-in: every token issued for it (at sign-in and by renewals) stays valid.
        /// </summary>
        private class Session
        {
            public User User;
            public HashSet<string> Tokens = new HashSet<string>();
        }

        private readonly Dictionary<string, User> _users;
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        private readonly HttpListener _listener = new HttpListener();

        public string Url { get; }

        public SignInService(int port, string usersFile)
        {
            _users = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(usersFile)).ToDictionary(x => x.login);
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // GetContext throws once the listener is closed.
                    return;
                }
                answer(context);
            }
        }

        private void answer(HttpListenerContext context)
        {
            Dictionary<string, string> request;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                request = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd()) ?? new Dictionary<string, string>();
            string Field(string name) => request.TryGetValue(name, out var value) ? value : null;

            object response;
            var status = 200;
            lock (_sessions)
            {
                var path = context.Request.HttpMethod == "POST" ? context.Request.Url.AbsolutePath : "";
                if (path == "/api/signin")
                {
                    var login = Field("login");
                    if (login != null && _users.TryGetValue(login, out var user) && user.password == Field("password"))
                    {
                        var session = new Session { User = user };
                        var uuid = Guid.NewGuid().ToString("N");
                        _sessions[uuid] = session;
                        response = issue(uuid, session);
                    }
                    else
                    {
                        status = 401;
                        response = new { error_message = "Wrong login or password" };
                    }
                }
                else if (path == "/api/auth")
                {
                    var uuid = Field("uuid");
                    if (uuid != null && _sessions.TryGetValue(uuid, out var session) && session.Tokens.Contains(Field("token") ?? ""))
                    {
                        response = issue(uuid, session);
                    }
                    else
                    {
                        status = 401;
                        response = new { error_message = "Unknown token" };
                    }
                }
                else
                {
                    status = 404;
                    response = new { error_message = "Not found: " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath };
                }
            }
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + status);

            var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(response));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private object issue(string uuid, Session session)
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            var token = BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
            session.Tokens.Add(token);
            Console.WriteLine("issued to " + session.User.login + ": uuid=" + uuid + " token=" + token);
            return new { token, uuid, user_id = session.User.user_id, login = session.User.login };
        }
    }
}
