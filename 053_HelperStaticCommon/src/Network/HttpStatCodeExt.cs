/*
 * Classifies status codes by inclusive numeric ranges: 200–299 success, 400–499 client error,
 * 500–599 server error.
 */
using System.Net;

namespace Helper.Static.Common.Network;

public static class HttpStatCodeExt
{
    public static bool IsGoodHttpCode(this HttpStatusCode statusCode)
    {
        return (int)statusCode >= 200
               && (int)statusCode <= 299;
    }

    public static bool IsServerError(this HttpStatusCode statusCode)
    {
        return (int)statusCode >= 500
               && (int)statusCode <= 599;
    }

    public static bool IsClientError(this HttpStatusCode statusCode)
    {
        return (int)statusCode >= 400
               && (int)statusCode <= 499;
    }

    public static bool IsAuthError(this HttpStatusCode statusCode)
    {
        // Matches only 401 and 403; both also count as client errors, so check this first where
        // the distinction matters.
        return statusCode == HttpStatusCode.Unauthorized ||
               statusCode == HttpStatusCode.Forbidden;
    }
}
