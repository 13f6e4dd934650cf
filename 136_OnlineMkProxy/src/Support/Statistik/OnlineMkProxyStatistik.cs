/*
 * Records usage statistics (cache history, auth data, exceptions, operation timings and API codes)
 * into a repository, tagged with the current Windows user and machine. Every public method wraps
 * its repository call in CollectAndLogAllError. That wrapper skips the call when statistics are
 * unconfigured or disabled, and it logs and swallows any failure, so callers can await these tasks
 * without handling errors. User name and machine id are read once, in the constructor.
 */
using System;
using System.Security.Principal;
using System.Threading.Tasks;
using Helper.Static.Common;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.CommonInterfaces.Services;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Db.Abstr.Interfaces.StatRepo;
using OnlineMK.Models.Common.Enum;

namespace OnlineMkProxy.Support.Statistik
{
	/// <inheritdoc />
	public class OnlineMkProxyStatistik : IOnlineMkProxyStatistik
	{
		private readonly ILogger<OnlineMkProxyStatistik> _logger;
		private readonly IStatistikCommonRepo _statCommonRepo;
		private readonly IOnlineMkProxyCommonConfig _onlineMkProxyCommon;

		private readonly string _machineId;
		private readonly string _userName;

		/// <inheritdoc />
		public OnlineMkProxyStatistik(
			ILogger<OnlineMkProxyStatistik> logger,
			IStatistikCommonRepo statCommonRepo,
			IOnlineMkProxyCommonConfig onlineMkProxyCommon
		)
		{
			_logger = logger;
			_statCommonRepo = statCommonRepo;
			_onlineMkProxyCommon = onlineMkProxyCommon;
			
			// These run after the fields above are assigned because SelectMachineId logs through
			// _logger on failure.
			_userName = SelectCurrentUserName();
			_machineId = SelectMachineId();
		}

		/// <inheritdoc />
		public Task InitStatInfo()
		{
			return CollectAndLogAllError(async () =>
			{
				// The database key joins machine id and user name with an underscore. If the
				// machine id was not read, the key starts with the underscore, e.g. "_" followed
				// by the user name.
				await _statCommonRepo.InitDb(_machineId + "_" + _userName);
			});
		}

		/// <inheritdoc />
		public Task CollectCacheSetHistory(bool isSet, string reason = null)
		{
			return CollectAndLogAllError(() =>
			{
				return _statCommonRepo.CacheSetHistory.AddNewCacheUsingHistory(isSet, reason);
			});
		}

		/// <inheritdoc />
		public Task CollectAuthCommonInfo(string authSuccessLogin, string authLoginHash, string authLogins, int countOfLogin)
		{
			return CollectAndLogAllError(() =>
			{
				return _statCommonRepo.AuthLocalInfo.SaveNewInfoAboutAuthData(authSuccessLogin, authLoginHash, authLogins, countOfLogin);
			});
		}

		/// <inheritdoc />
		public Task CollectException(Exception exception, FcOperationType operationType)
		{
			return CollectException(exception, operationType.ToString());
		}

		/// <inheritdoc />
		public Task CollectException(Exception exception, string operationType)
		{
			return CollectAndLogAllError(async () =>
			{
				// A null exception, or one whose type name is empty, records nothing.
				if (exception == null)
				{
					return;
				}

				// Name is the short type name without namespace, so same-named types from
				// different namespaces share one record label.
				var exceptionTypeName = exception.GetType().Name;

				if (string.IsNullOrEmpty(exceptionTypeName))
				{
					return;
				}

				await _statCommonRepo.ExceptionHistoryRepo.AddNewExceptionInfo(
					exceptionTypeName,
					ExceptionHelper.GetAllInnerExceptionMessage(exception),
					operationType
				);
			});
		}

		/// <inheritdoc />
		public Task CollectStatusOfWorkAndTime(TimeSpan timeOfFcOperation, FcOperationType operationType, ValidResultSrc validResultSrc, Guid idOfCheck)
		{
			return CollectAndLogAllError(() =>
			{
				return _statCommonRepo.FcOperationHistory.AddNewFcOperationResult(timeOfFcOperation, operationType.ToString(), validResultSrc.ToString(), idOfCheck);
			});
		}

		/// <inheritdoc />
		public Task CollectApiCode(PartOfApiType apiType, string apiPathConst, int httpStatusCode, int? apiResultCode)
		{
			return CollectAndLogAllError(() =>
			{
				return _statCommonRepo.ApiCollsRepo.AddOrAppendHistoryOfCollInf(apiType.ToString(), apiPathConst, httpStatusCode, ConvertToNormalIntIfNull(apiResultCode));
			});
		}

		/// <inheritdoc />
		public Task CollectAuthInfo(AuthOperationType authOperationType, bool status, int? apiResultCode)
		{
			return CollectAndLogAllError(() =>
			{
				return _statCommonRepo.AuthOperationHistoryRepo.AppendHistoryOfAuthOperation(authOperationType.ToString(), status, ConvertToNormalIntIfNull(apiResultCode));
			});
		}

		/// <summary>
		/// Maps a missing API result code to -1 so the repository always receives an int, e.g. null
		/// gives -1 and 0 stays 0.
		/// </summary>
		private int ConvertToNormalIntIfNull(int? apiResultCode)
		{
			if (!apiResultCode.HasValue)
			{
				return -1;
			}

			return apiResultCode.Value;
		}

		private async Task CollectAndLogAllError(Func<Task> statCommonAction)
		{
			try
			{
				// A null CommonStatConfig logs a warning on every call, while NeedWorkWithStat set
				// to false skips silently.
				if (_onlineMkProxyCommon.CommonStatConfig == null)
				{
					_logger.LogWarning("Настройки для статистики не заданы!");
					return;
				}

				if (!_onlineMkProxyCommon.CommonStatConfig.NeedWorkWithStat)
				{
					return;
				}

				// Invoked inside the try, so both synchronous throws and faulted tasks are caught
				// below and never reach the caller.
				await statCommonAction.Invoke();
			}
			catch (Exception ex)
			{
				_logger.LogError("Ошибка при работе статистики! " + ExceptionHelper.GetAllInnerExceptionMessage(ex));
			}
		}

		private string SelectCurrentUserName()
		{
			try
			{
				// Any failure here, such as running outside Windows, yields an empty user name
				// without logging.
				using var identity = WindowsIdentity.GetCurrent();
				return identity.Name;
			}
			catch
			{
				return string.Empty;
			}
		}

		private string SelectMachineId()
		{
			var machineId = string.Empty;
			try
			{
				// Registry64 reads the 64-bit registry view even from a 32-bit process.
				using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
				{
					using (var keyCrypt = hklm.OpenSubKey(@"Software\Microsoft\Cryptography", false))
					{
						if (keyCrypt != null)
						{
							// A missing or non-string value makes machineId null rather than
							// empty. A missing key or an exception leaves it empty.
							machineId = keyCrypt.GetValue("MachineGuid") as string;
						}
					}
				}
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Ошибка при считывания идентификатор пользователя!");
			}

			return machineId;
		}
	}
}
