/*
 * Runs a control-mark validation request through the online proxy synchronously. Validate first
 * lazily initializes the shared proxy through the base class. It then pushes the request's
 * credentials, converted to the proxy contract types, and only if authorization returns nothing
 * does it execute the check on the documents. The authorization result, the check result or an
 * unexpected exception is mapped into a ValidateResult carrying the request's RequestId, so
 * failures come back as a result object rather than as a thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonModule.Interfaces.MK;
using CommonModule.Interfaces.MK.Support;
using CommonModule.Interfaces.MessagesInterfaces.Base;
using MessageBroker.Messages.Dto.MK;
using MK.Interfaces;
using Logger.Interfaces;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.CommonInterfaces.Impl;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Interfaces.Base;
using OnlineMkProxy.Interfaces.SupModel;

namespace MK
{
	/// <summary>
	/// Адаптер для работы с сервисом интеграции с пит онлайна
	/// </summary>
	public class MkModuleOnlineProxy : MkOnlineProxyBase, IMkProxy
	{
		private readonly ILogger<MkModuleOnlineProxy> _logger;
		private readonly IMkOnlineProxy _mkOnlineProxy;

		public MkModuleOnlineProxy(ILoggerFactory loggerFactory, IMkOnlineProxy mkOnlineProxy,
			IOnlineMkProxyCommonConfig mkProxyCommonConfig) : base(
			loggerFactory.CreateLogger<MkOnlineProxyBase>(), mkOnlineProxy, mkProxyCommonConfig)
		{
			_logger = loggerFactory.CreateLogger<MkModuleOnlineProxy>();
			_mkOnlineProxy = mkOnlineProxy;
		}

		public IValidateResult Validate(IValidateRequest request, System.Threading.CancellationToken token)
		{
			try
			{
				InitProxy();
				// An undefined operation type is replaced with ExtractWithValidate on the request
				// object itself, so the caller sees the changed value after the call.
				if (request.OperationType == FcOperationType.Default)
				{
					_logger.LogWarn($"Ставим тип операции [{FcOperationType.ExtractWithValidate}]. До этого был [{request.OperationType}]");
					request.OperationType = FcOperationType.ExtractWithValidate;
				}
				var authResult = _mkOnlineProxy.UpdateAuthInfo(ConvertAuthParams(request.AuthParams)).GetAwaiter().GetResult();
				// A non-null result from UpdateAuthInfo is treated as an authorization failure:
				// its fields are copied into the reply and no document check is run.
				if (authResult != null)
				{
					_logger.LogWarn("При попытке авторизации были вернуты ошибочные результаты " +
						             $"[IsValidateSuccess:{authResult.IsValidSuccess}] " + 
									 $"[RequestId:{request.RequestId}] " +
						             $"[ValidResultDesc:{authResult.ValidResultDesc}] " +
						             $"[DisableAnotherCallForSession:{authResult.DisableAnotherCallForSession}] " + 
									 $"[ErrorText:{authResult.ErrorText}]");
					// MkResult and OnMkValidationId are left at their defaults here, because no
					// check was executed.
					var sameResult = new ValidateResult
					{
						IsValidateSuccess = authResult.IsValidSuccess,
						RequestId = request.RequestId,
						ValidResultDesc = authResult.ValidResultDesc,
						ErrorText = authResult.ErrorText,
						DisableAnotherCallForSession = authResult.DisableAnotherCallForSession
					};
					return sameResult;
				}
				// Only the DocInfo of each document is sent, together with the operation type
				// (possibly replaced above) and the request's checker settings.
				var validResult = _mkOnlineProxy.ExecuteFcOperation(request.OperationType, request.DocsToValidates.Select(q => q.DocInfo),
					request.CheckersSettings).GetAwaiter().GetResult();
				var resultDto = new ValidateResult
				{
					IsValidateSuccess = validResult.IsValidSuccess,
					MkResult = validResult.OnlineMkResult,
					RequestId = request.RequestId,
					ValidResultDesc = validResult.ValidResultDesc,
					ErrorText = validResult.ErrorText,
					OnMkValidationId = validResult.ValidationId,
					DisableAnotherCallForSession = validResult.DisableAnotherCallForSession
				};
				return resultDto;
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Неожиданная ошибка при проверке документа при вызове самой прокси!");
				// The error reply marks the validation as failed with ValidResultSrc.Error, an
				// empty mark result and Guid.Empty as validation id, sets
				// DisableAnotherCallForSession to true, and passes on the exception message as
				// ErrorText.
				var errResult = new ValidateResult
				{
					RequestId = request.RequestId,
					ErrorText = e.Message,
					IsValidateSuccess = false,
					MkResult = string.Empty,
					ValidResultDesc = ValidResultSrc.Error,
					OnMkValidationId = Guid.Empty,
					DisableAnotherCallForSession = true
				};
				return errResult;
			}
		}

		/// <summary>
		/// Конвертирует тип параметров авторизации из типов внутренней модели в версию контракта прокси
		/// </summary>
		/// <param name="internalAuthParams">параметры авторизации во внутренней модели</param>
		/// <returns>параметры в типе контракта</returns>
		private List<OnlineMkProxy.CommonInterfaces.IAuthParams> ConvertAuthParams(IEnumerable<CommonModule.Interfaces.MK.Support.IAuthParams> internalAuthParams)
		{
			// One AuthParams is created per input entry, in input order, copying only Login and
			// Password; an empty input yields an empty list.
			var result = new List<OnlineMkProxy.CommonInterfaces.IAuthParams>();
			foreach (var internalParams in internalAuthParams)
			{
				result.Add(new AuthParams
				{
					Login = internalParams.Login,
					Password = internalParams.Password
				});
			}
			return result;
		}
	}
}
