/*
 * Outcome of a document check, tied to its request by RequestId: a success flag, a result
 * description, error text, the raw result text and a validation id, plus a flag named for
 * disabling further calls in the session.
 */
using System;
using CommonModule.Interfaces.MK;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;

namespace MessageBroker.Messages.Dto.MK
{
    /// <summary>
    /// Результат проверки документов в МК-Онлайн
    /// </summary>
    public class ValidateResult : IValidateResult
    {
        public Guid RequestId { get; set; }

        public bool IsValidateSuccess { get; set; }

        public ValidResultSrc ValidResultDesc { get; set; }

        public string ErrorText { get; set; }

        public bool DisableAnotherCallForSession { get; set; }

        public string MkResult { get; set; }

        public Guid OnMkValidationId { get; set; }
    }
}
