/*
 * Defines a handler result with a status code and a payload that, as an MVC action result, writes
 * itself to the response as JSON.
 */
using Browser.Shared.Json;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Router.Interfaces.Results
{
    /// <summary>
    /// Результат выполнения метода
    /// </summary>
    public interface IHandlerResult: IActionResult
    {
        /// <summary>
        /// Статус код результата
        /// </summary>
        [JsonPropertyName("statusCode")]
        int StatusCode { get; }
        /// <summary>
        /// Результат
        /// </summary>
        public object Result { get; }

        /// <summary>
        /// Default interface implementation, so implementers get JSON output without writing this
        /// themselves.
        /// </summary>
        async Task IActionResult.ExecuteResultAsync(ActionContext context)
        {
            // Serializes the whole result object with the shared message JSON options and sets the
            // HTTP status from StatusCode.
            var jsonObjectResult = new JsonResult(this)
            {
                StatusCode = StatusCode,
                SerializerSettings = MessageJson.JsonSerializerOptions
            };
            await jsonObjectResult.ExecuteResultAsync(context);
        }
    }
}
