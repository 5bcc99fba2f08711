using System;
using System.Linq;
using BRIBERIO.Abstract.IOC;
using BRIBERIO.IOC;

namespace BRIBERIO.Runner
{
    class Program
    {
        private static string contextIds = "";
        private static string browsers = "";
        private static CommandsExecutor commandsExecutor = new CommandsExecutor();

        /// <summary>
        /// The static constructor runs before Main, so log callbacks and IOC registrations are in
        /// place before any argument is parsed or command executed.
        /// </summary>
        static Program()
        {
            Console.WriteLine("Welcome to BRIBERIO.Runner. ");
            Initialize();
        }

        private static void Initialize()
        {
            // All three log levels go straight to the console so a run started from the command
            // line shows its output.
            global::BRIBERIO.Utils.Nlog.LogsManager.ExceptionLogCallback = s =>
            {
                Console.WriteLine(s);
            };

            global::BRIBERIO.Utils.Nlog.LogsManager.InfoLogCallback = s =>
            {
                Console.WriteLine(s);
            };

            global::BRIBERIO.Utils.Nlog.LogsManager.SessionLogCallback = s =>
            {
                Console.WriteLine(s);
            };

            // Native registrations go in before the service ones.
            global::BRIBERIO.Ioc.IocCore.Instance.Register(new NativeIocActivator());
            global::BRIBERIO.Ioc.IocCore.Instance.Register(new BriberioServiceIocActivator());
        }

        [STAThread]
        private static void Main(string[] args)
        {
            checkForImmediatelyRun(args);

            Console.WriteLine("Console BRIBERIO utility. Please type your command. \n\t-'run *' - run context with id\n\t-show * - show first 100 entries of module (contexts, sites, pages, validators)")
                    ;

            workingConsole();

            Utils.Nlog.LogsManager.I<App>("Bye");
        }

        private static void workingConsole()
        {
            string str = "";
            // The loop ends only after the line "exit" has been passed to Parse as well.
            while (str != "exit")
            {
                // ReadLine returns null at end of input, which ends the console as "exit" does.
                str = Console.ReadLine() ?? "exit";
                commandsExecutor.Parse(str);
            }
        }

        private static void checkForImmediatelyRun(string[] args)
        {
            // Password and token values are masked as "name=***" before logging; every other
            // argument is logged verbatim.
            global::BRIBERIO.Utils.Nlog.LogsManager.I<Program>("arguments: " + string.Join(", ", args.Select(x =>
                x.StartsWith("password=", StringComparison.OrdinalIgnoreCase) || x.StartsWith("token=", StringComparison.OrdinalIgnoreCase)
                    ? x.Substring(0, x.IndexOf('=') + 1) + "***"
                    : x)));
            // A thrown exception here is logged, after which control returns to Main and the
            // interactive console starts instead.
            try
            {
                var domain = args.FirstOrDefault(x => x.StartsWith("domain=", StringComparison.OrdinalIgnoreCase));
                var token = args.FirstOrDefault(x => x.StartsWith("token=", StringComparison.OrdinalIgnoreCase));
                var uuid = args.FirstOrDefault(x => x.StartsWith("uuid=", StringComparison.OrdinalIgnoreCase));
                var login = args.FirstOrDefault(x => x.StartsWith("login=", StringComparison.OrdinalIgnoreCase));
                var password = args.FirstOrDefault(x => x.StartsWith("password=", StringComparison.OrdinalIgnoreCase));
                var contexts = args.FirstOrDefault(x => x.StartsWith("contexts=", StringComparison.OrdinalIgnoreCase));
                var browsers = args.FirstOrDefault(x => x.StartsWith("browsers=", StringComparison.OrdinalIgnoreCase));
                var process = args.FirstOrDefault(x => x.StartsWith("process=", StringComparison.OrdinalIgnoreCase));

                // Split('=')[1] keeps only the text between the first and second '=', so
                // "domain=a=b" yields "a".
                if (domain != null)
                    CommandsExecutor.App.Domain = domain.Split('=')[1];

                // Splitting with a limit of 2 keeps any further '=' in the value, as tokens and
                // passwords may contain it.
                if (token != null)
                    CommandsExecutor.App.Token = token.Split(new[] { '=' }, 2)[1];

                if (uuid != null)
                    CommandsExecutor.App.Uuid = uuid.Split('=')[1];

                if (login != null)
                    CommandsExecutor.App.Login = login.Split('=')[1];

                if (password != null)
                    CommandsExecutor.App.Password = password.Split(new[] { '=' }, 2)[1];

                // "contexts=1,2,3" becomes the array {"1","2","3"}.
                if (contexts != null)
                    CommandsExecutor.App.ContextIds = contexts.Split('=')[1].Split(',');

                if (browsers != null)
                    CommandsExecutor.App.Browsers = browsers.Split('=')[1].Split(',');

                if (process != null)
                    CommandsExecutor.App.ProcessId = process.Split('=')[1];

                // Run is called only when arguments were given, and a normal return ends the
                // process with exit code 0. Without arguments the interactive console starts.
                if (args.Length == 0)
                    return;
                commandsExecutor.Run();
                Environment.Exit(0);
            }
            catch (Exception e)
            {
                global::BRIBERIO.Utils.Nlog.LogsManager.E<Program>("immediately run error", e);    
            }
        }
    }
}
