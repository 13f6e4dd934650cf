/*
 * Holds a request path, lowercased and stripped of outer slashes, with its lowercased query
 * parameters, as produced by RouterBase.GetRoutePathInfo.
 */
using System.Collections.Generic;

namespace Router.Base.Models
{
    internal class PathInfo
    {
        public string Path { get; set; } = null!;

        public Dictionary<string, string> QueryParameters { get; set; } = null!;

        public PathInfo(string path, Dictionary<string, string> queryParameters)
        {
            Path = path;
            QueryParameters = queryParameters;
        }
    }
}
