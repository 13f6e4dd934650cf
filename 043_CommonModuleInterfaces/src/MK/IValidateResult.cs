/*
 * Reports the outcome of one validation request: its request id, a success flag with its source,
 * error text, raw result and validation id.
 */
using System;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;

namespace CommonModule.Interfaces.MK
{
    /// <summary>
    /// Результат проверки документов в МК-Онлайн
    /// </summary>
    public interface IValidateResult
    {
        Guid RequestId { get; }

        bool IsValidateSuccess { get; }

        ValidResultSrc ValidResultDesc { get; }

        string ErrorText { get; }

        bool DisableAnotherCallForSession { get; }

        string MkResult { get; }

        Guid OnMkValidationId { get; }
    }
}
