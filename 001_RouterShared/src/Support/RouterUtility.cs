/*
 * Rewrites absolute URL strings by replacing the path or by merging query parameters.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Router.Shared.Support
{
    public static class RouterUtility
    {
        public static string ReplacePath(string path, string newPath)
        {
            // UriBuilder keeps the scheme, host, port, query and fragment while only the path
            // changes.
            var url = new UriBuilder(path);
            url.Path = newPath;
            return url.Uri.ToString();
        }

        public static string AddQuery(string query, Dictionary<string, string> pairs)
        {
            var uri = new Uri(query);

            var queryParameters = HttpUtility.ParseQueryString(uri.Query);

            foreach (var pair in pairs)
            {
                queryParameters[pair.Key] = pair.Value;
            }

            return string.Format("{0}?{1}", uri.GetLeftPart(UriPartial.Path), queryParameters);
        }
    }
}
