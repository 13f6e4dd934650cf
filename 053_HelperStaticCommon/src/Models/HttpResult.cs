/*
 * Carries an HTTP status code together with the response body read as a string; both stay
 * settable.
 */
using System.Net;

namespace Helper.Static.Common.Models;

public class HttpResult
{
    public HttpResult(HttpStatusCode statusCode, string stringOfResult)
    {
        StatusCode = statusCode;
        StringOfResult = stringOfResult;
    }

    public string StringOfResult { get; set; }
    public HttpStatusCode StatusCode { get; set; }
}
