// Stands in for FiddlerCore: the session object handed to the FiddlerApplication events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fiddler
{
    public delegate void SessionStateHandler(Session oSession);

    /// <summary>
    /// One request passing through the proxy; responseCode and ResponseHeaders are filled once
    /// the response has come back (0 and empty before that).
    /// </summary>
    public class Session
    {
        public Session(string method, string url)
        {
            RequestMethod = method;
            fullUrl = url;
        }

        public string fullUrl { get; }

        public string RequestMethod { get; }

        public int responseCode { get; internal set; }

        public HTTPResponseHeaders ResponseHeaders { get; } = new HTTPResponseHeaders();
    }

    /// <summary>
    /// Response headers in the order received; the name indexer gives the first value or "".
    /// </summary>
    public class HTTPResponseHeaders : List<KeyValuePair<string, string>>
    {
        public string this[string name] =>
            this.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value ?? "";
    }
}
