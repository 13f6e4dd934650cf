/*
 * Wraps HttpClient GET and POST so callers get an HttpResult holding the status code and the body
 * as text. The synchronous pair blocks on Task.Result, so failures arrive wrapped in
 * AggregateException; the async pair awaits instead. No method throws on a non-success status, so
 * callers check StatusCode themselves, for example with IsGoodHttpCode.
 */
using System.Net.Http;
using Helper.Static.Common.Models;

namespace Helper.Static.Common.Network;

public static class HttpClientAdaptation
{
    public static HttpResult GetHttpStringResult(this HttpClient client, string adressToCall)
    {
        using (var httpCall = client.GetAsync(adressToCall))
        {
            var httpResponseMessage = httpCall.Result;
            return new HttpResult(httpResponseMessage.StatusCode,
                httpResponseMessage.Content.ReadAsStringAsync().Result);
        }
    }

    public static HttpResult PostHttpWithStringResult(this HttpClient client, string addressToCall,
        HttpContent stringContent)
    {
        // The response is disposed only after its body has been read into the result.
        using (var httpResponse = client.PostAsync(addressToCall, stringContent).Result)
        {
            return new HttpResult(httpResponse.StatusCode, httpResponse.Content.ReadAsStringAsync().Result);
        }
    }

    public static async Task<HttpResult> GetHttpStringResultAsync(this HttpClient client, string adressToCall)
    {
        // Status and body are copied out before the using block disposes the response.
        using (var httpResponseMessage = await client.GetAsync(adressToCall))
        {
            var statusCode = httpResponseMessage.StatusCode;
            var stringResult = await httpResponseMessage.Content.ReadAsStringAsync();
            return new HttpResult(statusCode, stringResult);
        }
    }

    public static async Task<HttpResult> PostHttpWithStringResultAsync(this HttpClient client, string addressToCall,
        HttpContent stringContent)
    {
        using (var httpResponseMessage = await client.PostAsync(addressToCall, stringContent))
        {
            var statusCode = httpResponseMessage.StatusCode;
            var stringResult = await httpResponseMessage.Content.ReadAsStringAsync();
            return new HttpResult(statusCode, stringResult);
        }
    }
}
