/*
 * Thrown by WebService for a response other than 200 OK, except a 401 after a login result exists;
 * it keeps the status code and the raw response body.
 */
using System;

namespace DossierLoader.Exceptions
{
    public class RequestException : Exception
    {
        public string JsonResult { get; }

        public int StatusCode { get; }

        public RequestException(string text, int statusCode, string jsonResult) : base(text)
        {
            StatusCode = statusCode;
            JsonResult = jsonResult;
        }
    }
}
