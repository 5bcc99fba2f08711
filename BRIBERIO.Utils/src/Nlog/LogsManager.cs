/*
 * Each log line gets a level tag and the simple type name of its source, then goes to one of three
 * settable callbacks; hosts can reassign these at any time to change where output lands.
 */
using System;

namespace BRIBERIO.Utils.Nlog
{
    /// <summary>
    /// Writes exceptions, information and browsing steps to the callbacks a host sets; with no
    /// callback the line goes to the trace output.
    /// </summary>
    public static class LogsManager
    {
        public static Action<string> ExceptionLogCallback { get; set; }
        public static Action<string> InfoLogCallback { get; set; }
        public static Action<string> SessionLogCallback { get; set; }

        public static void E<T>(string message, Exception exception)
        {
            E(typeof(T), exception, message);
        }

        public static void E(Type type, Exception exception, string message)
        {
            // The exception is formatted with its ToString, so the line holds its type, message
            // and stack trace, e.g. "ERROR [App] failed: System.Exception: ...".
            write(ExceptionLogCallback, $"ERROR [{type.Name}] {message}: {exception}");
        }

        public static void I<T>(string message)
        {
            // Type.Name has no namespace, and a generic type shows its arity, as "List`1".
            write(InfoLogCallback, $"INFO [{typeof(T).Name}] {message}");
        }

        public static void SessionLog(string action, string url)
        {
            write(SessionLogCallback, $"{action}: {url}");
        }

        private static void write(Action<string> callback, string line)
        {
            if (callback != null)
                callback(line);
            else
                System.Diagnostics.Trace.WriteLine(line);
        }
    }
}
