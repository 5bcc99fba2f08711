/*
 * Parses text command lines and dispatches them: the first word picks run, signin or show, and the
 * remaining words become that command's arguments. Every command works on one static App shared by
 * all instances. signin stores domain, login and password on the App. run sets the context ids and
 * starts the App only when a full credential set is present. show lists the stored records of a
 * named kind, with an optional start and page size.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;
using System;
using System.Collections.Generic;
using System.Linq;


namespace BRIBERIO.Runner
{
    public class CommandsExecutor
    {
        /// <summary>
        /// Single App shared by every command; signin (or pre-set token fields) must come before
        /// run, since Run starts it only with complete credentials.
        /// </summary>
        public static App App = new App();

        static Dictionary<string, Action<string[]>> _actions = new Dictionary<string, Action<string[]>>();
        static Dictionary<string, Func<IEnumerable<ModelBase>>> _showExecutors = new Dictionary<string, Func<IEnumerable<ModelBase>>>();

        /// <summary>
        /// The dictionaries are static and Dictionary.Add throws on duplicate keys, so only one
        /// instance may be constructed per process.
        /// </summary>
        public CommandsExecutor()
        {
            _actions.Add("run", Run);
            _actions.Add("signin", SignIn);
            _actions.Add("show", Show);

            _showExecutors.Add("pages", () => PageService.Instance.GetItems());
            _showExecutors.Add("sites", () => SiteService.Instance.GetItems());
            _showExecutors.Add("validators", () => ValidatorService.Instance.GetItems());
            _showExecutors.Add("contexts", () => ContextService.Instance.GetItems());
            _showExecutors.Add("schedules", () => ScheduleService.Instance.GetItems());
            _showExecutors.Add("processes", () => RunnerProcessService.Instance.GetItems());
        }

        /// <summary>
        /// Expects exactly three words: domain, login, password. Any other count logs an error and
        /// leaves the App unchanged.
        /// </summary>
        void SignIn(string[] obj)
        {
            if(obj.Length != 3)
            {
                LogsManager.E<CommandsExecutor>("signin wrong parameters count", new Exception(obj.Length + " words"));
                return;
            }
            CommandsExecutor.App.Domain = obj[0];
            CommandsExecutor.App.Login = obj[1];
            CommandsExecutor.App.Password = obj[2];
        }

        /// <summary>
        /// Reached through an Action&lt;string[]&gt;, so contextIds is the string array of words
        /// after "run", and Cast&lt;string&gt; restores it.
        /// </summary>
        public void Run(params object[] contextIds)
        {
            try
            {
                // The words after "run" are the context ids; "*" means the first stored context.
                // With no browsers given, the default browser is used.
                if (contextIds.Length > 0)
                    App.ContextIds = contextIds.Cast<string>().ToArray();
                App.Browsers = App.Browsers ?? new[] { "*" };
                // Either domain with token and uuid, or domain with login and password; if neither
                // set is complete, the App is not started and the outcome logging below still
                // runs.
                if ((!string.IsNullOrEmpty(App.Domain) && !string.IsNullOrEmpty(App.Token) && !string.IsNullOrEmpty(App.Uuid))
                || (!string.IsNullOrEmpty(App.Domain) && !string.IsNullOrEmpty(App.Login) && !string.IsNullOrEmpty(App.Password)))
                {
                    // Application.Run blocks until the App calls Shutdown; Startup, and with it
                    // the whole sign-in and run, happens inside this call.
                    CommandsExecutor.App.Run();
                }
            }
            catch (Exception exception)
            {
                CommandsExecutor.App.Exception = exception;
                LogsManager.E<CommandsExecutor>("Runing error", exception);
                throw;
            }
            if (CommandsExecutor.App.Exception != null)
            {
                LogsManager.E<CommandsExecutor>("BRIBERIO.Runner bad finish", CommandsExecutor.App.Exception);
            }
            else
            {
                LogsManager.I<CommandsExecutor>("BRIBERIO.Runner is finished successfully");
            }
        }


        /// <summary>
        /// Arguments are the module, an optional start and an optional size; for example, "show
        /// pages 10 5" lists up to 5 pages starting after the first 10.
        /// </summary>
        public void Show(string[] data)
        {
            var size = 100;
            var start = 0;
            var module = data[0];
            if (data.Length > 1)
            {
                start = parseInt(data[1]);
                if (data.Length > 2)
                {
                    size = parseInt(data[2], 100);
                }
            }

            IEnumerable<ModelBase> models = null;
            if (_showExecutors.ContainsKey(module))
            {
                models = _showExecutors[module]();
            }
            else
            {
                LogsManager.I<Program>("module is not found");
                return;
            }

            if (models != null)
            {
                showCollection(models, start, size);
            }
        }

        /// <summary>
        /// Unparsable text and values of zero or below fall back to the default; "abc" as a size
        /// gives 100, and "-3" as a start gives 0.
        /// </summary>
        int parseInt(string str, int defaultValue = 0)
        {
            int
            value;
            int.TryParse(str, out value);
            if (value <= 0)
            {
                value = defaultValue;
            }
            return value;
        }

        void showCollection(IEnumerable<ModelBase> models, int start, int size)
        {
            System.Text.StringBuilder
            text = new System.Text.StringBuilder();
            text.Append("Found entries: ");
            // The "(first N)" note is based on the total count, not on what remains after start;
            // 250 entries with size 100 show it even when start 200 leaves 50.
            if (models.Count() > size)
            {
                text.Append("(first ").Append(size).Append(")");
            }
            text.Append(Environment.NewLine);
            foreach (var model in models.Skip(start).Take(size))
            {
                text.Append("\t- ").Append(model.Id).Append(" : ").Append(model.Name).Append(Environment.NewLine);
            }
            LogsManager.I<Program>(text.ToString());
        }

        /// <summary>
        /// Needs at least two words, so a bare command such as "run" alone, or an unknown first
        /// word, only logs "Incorrect command".
        /// </summary>
        public void Parse(string line)
        {
            var words = line.Split(new[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 1)
            {
                if (_actions.ContainsKey(words[0]))
                {
                    // Copies every word except the command word into the argument array.
                    var subs = new string[words.Length - 1];
                    Array.Copy(words, 1, subs, 0, subs.Length);

                    _actions[words[0]](subs);
                    return;
                }
            }
            LogsManager.I<App>("Incorrect command");
        }
    }
}
