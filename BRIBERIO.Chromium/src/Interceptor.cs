/*
 * Counts in-flight XMLHttpRequests passing through this resource interceptor, so page code can
 * tell when AJAX activity has stopped. A request is counted when it starts and uncounted when its
 * response reports being disposed. RequestsCount is static, so all instances share one count.
 */
using System;
using System.Collections.Generic;
using Awesomium.Core;
using System.ComponentModel;
using System.Threading;

namespace BRIBERIO.Chromium
{
    public class Interceptor:IResourceInterceptor
    {
        public static HashSet<string> Hosts = new HashSet<string>();
        public static volatile int RequestsCount = 0;

        public ResourceResponse OnRequest(ResourceRequest request)
        {
            var response = ResourceResponse.Create(request.Url.ToString());

            // The text may appear anywhere in the extra headers. Only matching requests get the
            // dispose handler, so each increment has a matching decrement.
            if (request.ExtraHeaders.Contains("XMLHttpRequest"))
            {
                response.PropertyChanged += RespOnPropertyChanged;
                // Interlocked, so concurrent requests do not leave the count off.
                Interlocked.Increment(ref RequestsCount);
            }
            return response;

        }

        private void RespOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsDisposed")
            {
                var rr = sender as ResourceResponse;
                if (rr != null && rr.IsDisposed)
                {                   
                    Interlocked.Decrement(ref RequestsCount);
                }
            }
        }

        public bool OnFilterNavigation(NavigationRequest request)
        {
            return false;
        }
    }

}
