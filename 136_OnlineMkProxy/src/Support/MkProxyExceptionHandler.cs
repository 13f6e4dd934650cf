/*
 * Runs a validation delegate and turns any exception it throws into an IValidResult instead of
 * letting it propagate. The FcOperationType overloads convert the enum to its name and delegate to
 * the string overloads, which do the work. On a caught exception the handler first records it
 * through the statistics service under the operation name, then logs it, then asks the support
 * service to build the result with a matching ValidResultSrc.
 */
using Microsoft.Extensions.Logging;
using OnlineMkProxy.Api.Interfaces.Exc;
using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Exc;
using OnlineMkProxy.CommonInterfaces.Impl;
using OnlineMkProxy.CommonInterfaces.Services;
using OnlineMkProxy.InternalInterface;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using StreamProvider.Abstraction.Exc;
using OnlineMK.Models.Common.Enum;
using System;
using System.Threading.Tasks;

namespace OnlineMkProxy.Support
{
	/// <inheritdoc />
	public class MkProxyExceptionHandler : IMkProxyExceptionHandler
	{
		private readonly ILogger<MkProxyExceptionHandler> _logger;
		private readonly IOnlineMkProxyStatistik _onlineMkProxyStatistik;
		/// <summary>
		/// Builds every error result; the handler itself never constructs a result object.
		/// </summary>
		private readonly IMkOnlineProxySupport _mkOnlineProxySupport;

		/// <inheritdoc />
		public MkProxyExceptionHandler(
			ILogger<MkProxyExceptionHandler> logger,
			IOnlineMkProxyStatistik onlineMkProxyStatistik,
			IMkOnlineProxySupport mkOnlineProxySupport
		)
		{
			_logger = logger;
			_onlineMkProxyStatistik = onlineMkProxyStatistik;
			_mkOnlineProxySupport = mkOnlineProxySupport;
		}

		/// <inheritdoc />
		public Task<IValidResult> ProcessException(FcOperationType operationType, Func<IValidResult> somFunc)
		{
			// Enum ToString yields the member name, which becomes the operation label passed to
			// statistics; an undefined numeric value would yield its digits instead.
			return ProcessException(operationType.ToString(), somFunc);
		}

		/// <inheritdoc />
		public Task<IValidResult> ProcessException(FcOperationType operationType, Func<Task<IValidResult>> somFunc)
		{
			return ProcessException(operationType.ToString(), somFunc);
		}

		/// <inheritdoc />
		public async Task<IValidResult> ProcessException(string operationType, Func<IValidResult> somFunc)
		{
			// Catch clauses are matched top-down and the first one whose type the exception
			// derives from wins. C# rejects a clause placed after one for its base type, so the
			// specific types must stay above ArgumentException and Exception.
			try
			{
				// The delegate runs synchronously inside the try, so its exceptions are caught
				// here. A null delegate throws NullReferenceException, which falls to the final
				// Exception clause and yields Error; a successful result comes back as a completed
				// task.
				return somFunc.Invoke();
			}
			catch (ServiceUnavailableException serviceUnavailable)
			{
				// Statistics are awaited before logging, so the returned task completes only after
				// collection finishes.
				await _onlineMkProxyStatistik.CollectException(serviceUnavailable, operationType);
				_logger.LogError(serviceUnavailable, "При работе с источниками данных произошла ошибка!");
				// Mapping: ServiceUnavailableException to ServiceUnavailable,
				// StreamProviderException to StreamProviderError, UserHasAccessDeniedException to
				// AccessDenied, InternetNotExistException to NoInternet, VersionGettingException
				// to VersionCollectError, AuthFailedException to BadAuthInfo; timeouts, argument
				// errors and the rest map to Error.
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.ServiceUnavailable, serviceUnavailable);
			}
			catch (StreamProviderException streamProviderException)
			{
				await _onlineMkProxyStatistik.CollectException(streamProviderException, operationType);
				_logger.LogError(streamProviderException, "При работе с источниками данных произошла ошибка!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.StreamProviderError, streamProviderException);
			}
			catch (UserHasAccessDeniedException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Пользователю запрещен доступ к сервису!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.AccessDenied, ex);
			}
			catch (OutOfCountBeforeGetResultException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Данные о проверки не были получены так как не хватило времени!");
				// Only this branch keeps the id of the failed check. It wraps IdOfFailedResult in
				// a CacheSavedData so the overload taking saved data can carry it into the result;
				// the other branches pass no saved data.
				return _mkOnlineProxySupport.GetValidResult(new CacheSavedData { IdOfCheck = ex.IdOfFailedResult }, ValidResultSrc.Error, ex);
			}
			catch (InternetNotExistException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Не удалось получить информацию по причине отсутствия интернета!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.NoInternet, ex);
			}
			catch (VersionGettingException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Ошибка при получении версии!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.VersionCollectError, ex);
			}
			catch (ArgumentException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Не правильно заданы параметры для валидации!");
				// Invalid validation arguments map to the same Error as
				// unexpected errors, so callers can tell them apart only by the exception.
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.Error, ex);
			}
			catch (AuthFailedException authError)
			{
				await _onlineMkProxyStatistik.CollectException(authError, operationType);
				_logger.LogError(authError, "Не правильно заданы параметры для авторизации!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.BadAuthInfo, authError);
			}
			catch (Exception ex)
			{
				// Any exception type not listed above is reported as Error, so a failing delegate
				// produces a result rather than a throw.
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Неожиданная ошибка при валидации пачки!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.Error, ex);
			}
		}

		/// <inheritdoc />
		public async Task<IValidResult> ProcessException(string operationType, Func<Task<IValidResult>> somFunc)
		{
			// Mirrors the synchronous overload clause for clause, in the same order and with the
			// same mappings, so both paths give the same result for the same failure.
			try
			{
				// The await must stay inside the try: it unwraps a faulted task so its exception
				// reaches these catch clauses, whereas returning the task unawaited would let the
				// fault escape to the caller. Throws raised before the delegate returns a task are
				// caught too.
				return await somFunc.Invoke();
			}
			catch (ServiceUnavailableException serviceUnavailable)
			{
				await _onlineMkProxyStatistik.CollectException(serviceUnavailable, operationType);
				_logger.LogError(serviceUnavailable, "При работе с источниками данных произошла ошибка!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.ServiceUnavailable, serviceUnavailable);
			}
			catch (StreamProviderException streamProviderException)
			{
				await _onlineMkProxyStatistik.CollectException(streamProviderException, operationType);
				_logger.LogError(streamProviderException, "При работе с источниками данных произошла ошибка!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.StreamProviderError, streamProviderException);
			}
			catch (UserHasAccessDeniedException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Пользователю запрещен доступ к сервису!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.AccessDenied, ex);
			}
			catch (OutOfCountBeforeGetResultException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Данные о проверки не были получены так как не хватило времени!");
				return _mkOnlineProxySupport.GetValidResult(new CacheSavedData { IdOfCheck = ex.IdOfFailedResult }, ValidResultSrc.Error, ex);
			}
			catch (InternetNotExistException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Не удалось получить информацию по причине отсутствия интернета!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.NoInternet, ex);
			}
			catch (VersionGettingException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Ошибка при получении версии!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.VersionCollectError, ex);
			}
			catch (ArgumentException ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Не правильно заданы параметры для валидации!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.Error, ex);
			}
			catch (AuthFailedException authError)
			{
				await _onlineMkProxyStatistik.CollectException(authError, operationType);
				_logger.LogError(authError, "Не правильно заданы параметры для авторизации!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.BadAuthInfo, authError);
			}
			catch (Exception ex)
			{
				await _onlineMkProxyStatistik.CollectException(ex, operationType);
				_logger.LogError(ex, "Неожиданная ошибка при валидации пачки!");
				return _mkOnlineProxySupport.GetValidResult(ValidResultSrc.Error, ex);
			}
		}
	}
}
