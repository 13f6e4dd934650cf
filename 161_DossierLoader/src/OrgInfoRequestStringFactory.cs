/*
 * Builds the GET URLs that WebService sends. Each public method fills a RequestParam with an API
 * method, one named parameter and optional skip/take paging. GetRequestString then turns it into a
 * full URL whose path is "api/" plus the method, with the parameters URL-encoded into the query.
 */
using System;
using System.Web;

namespace DossierLoader
{
    internal static class OrgInfoRequestStringFactory
    {
        internal static string GetModelListRequest(string url, string inn)
        {
            // Searches by INN for the first page of up to 50 items.
            var requestParam = new RequestParam
            {
                Url = url,
                Method = "company/model-list",
                NameParameter = "inn",
                ValueParameter = inn,
                SkipValue = "0",
                TakeValue = "50",
            };
            return GetRequestString(requestParam);
        }

        internal static string GetOrgLeaderRequest(string url, string ogrn)
        {
            // The OGRN goes in the id parameter; a take of 1 asks for a single leader.
            var requestParam = new RequestParam
            {
                Url = url,
                Method = "organization/property-list/leader",
                NameParameter = "id",
                ValueParameter = ogrn,
                SkipValue = "0",
                TakeValue = "1"
            };
            return GetRequestString(requestParam);
        }

        public static string GetOrgAdressRequest(string  url,string ogrn)
        {
            // Empty skip and take values make GetRequestString leave paging out of the query.
            var requestParam = new RequestParam
            {
                Url = url,
                Method = "organization/property/address",
                NameParameter = "id",
                ValueParameter = ogrn,
                SkipValue = "",
                TakeValue = ""
            };
            return GetRequestString(requestParam);
        }

        static string GetRequestString(RequestParam requestParam)
        {
            // Assigning Path replaces any path already in url.
            var urlBuilder = new UriBuilder(requestParam.Url ?? "") { Path = "api/" + requestParam.Method };
            // Starts from any query already on the base URL, so its parameters stay alongside the
            // new ones.
            var parameters = HttpUtility.ParseQueryString(urlBuilder.Query);

            // A null name becomes an empty key; setting by name overwrites a parameter of the same
            // name from the base query.
            parameters[requestParam.NameParameter ?? ""] = requestParam.ValueParameter;
            if (!string.IsNullOrEmpty(requestParam.SkipValue))
                parameters["skip"] = requestParam.SkipValue;
            if (!string.IsNullOrEmpty(requestParam.TakeValue))
                parameters["take"] = requestParam.TakeValue;

            // The collection's ToString gives encoded name=value pairs in insertion order; for
            // example, inn 123 in the model-list request yields inn=123&skip=0&take=50.
            urlBuilder.Query = parameters.ToString();
            return urlBuilder.ToString();
        }

        /// <summary>
        /// Carries the parts of one request between a public method and GetRequestString.
        /// </summary>
        private struct RequestParam
        {
            public string Url { get; set; }
            public string Method { get; set; }
            public string NameParameter { get; set; }
            public string ValueParameter { get; set; }
            public string SkipValue { get; set; }
            public string TakeValue { get; set; }
        
        }


    }

}
