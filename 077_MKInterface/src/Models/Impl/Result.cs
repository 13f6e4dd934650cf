/*
 * Carries the outcome of a check as an IResult, with a System.Text.Json name on each property, and
 * offers static factories for failure results. Every factory leaves IsValidSuccess and
 * DisableAnotherCallForSession false and ValidationId as Guid.Empty. Each one sets only
 * ValidResultDesc and, where given, ErrorText.
 */
using MK.Interface.Models.Enums;
using MK.Interface.Models.Result;
using System;
using System.Text.Json.Serialization;

namespace MK.Interface.Models.Impl
{
    public class Result : IResult
    {
        [JsonPropertyName("isValidSuccess")]
        public bool IsValidSuccess { get; set; }

        [JsonPropertyName("disableAnotherCallForSession")]
        public bool DisableAnotherCallForSession { get; set; }

        /// <summary>
        /// Written and read as the enum member's name rather than its number.
        /// </summary>
        [JsonPropertyName("validResultDesc")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public ValidResultSrc ValidResultDesc { get; set; }

        [JsonPropertyName("errorText")]
        public string ErrorText { get; set; }

        [JsonPropertyName("mkResult")]
        public string MkResult { get; set; }

        [JsonPropertyName("validationId")]
        public Guid ValidationId { get; set; }

        /// <summary>
        /// Builds the same result as BadResult(string).
        /// </summary>
        public static IResult BadOnlineResult(string errorText)
        {
            return new Result { ValidResultDesc = ValidResultSrc.Error, ErrorText = errorText };
        }
        
        public static IResult BadResult()
        {
            return new Result { ValidResultDesc = ValidResultSrc.Error };
        }

        public static IResult BadResult(string errorText)
        {
            return new Result { ValidResultDesc = ValidResultSrc.Error, ErrorText = errorText };
        }

        /// <summary>
        /// Reports NoInternet rather than Error, with no error text.
        /// </summary>
        public static IResult BadOnlineResultLongWait()
        {
            return new Result { ValidResultDesc = ValidResultSrc.NoInternet };
        }
    }
}
