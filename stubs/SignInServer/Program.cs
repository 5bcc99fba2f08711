// Stands in for the product's sign-in service: `SignInServer.exe <port> [users.json]` serves it on 127.0.0.1 until the process is ended.
using System;
using System.IO;
using System.Threading;

namespace SignInServer
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            var port = int.Parse(args[0]);
            var usersFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users.json");
            var service = new SignInService(port, usersFile);
            service.Start();
            Console.WriteLine("sign-in service is listening on " + service.Url + " (users from " + usersFile + ")");
            new ManualResetEvent(false).WaitOne();
        }
    }
}
