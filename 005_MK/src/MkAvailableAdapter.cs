/*
 * Reports whether the online control-mark servers can be reached. It first makes sure the shared
 * proxy is initialized through the base class, then blocks on the proxy's availability check and
 * logs the outcome. Any exception, including one raised during initialization, is logged and
 * reported as unavailable (false).
 */
using System;
using MK.Interfaces;
using Logger.Interfaces;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Interfaces.Base;

namespace MK
{
	public class MkAvailableAdapter : MkOnlineProxyBase, IMkAvailableAdapter
	{
		private readonly ILogger<MkAvailableAdapter> _logger;
		private readonly IMkOnlineProxy _mkOnlineProxy;

		public MkAvailableAdapter(ILoggerFactory loggerFactory, IMkOnlineProxy mkOnlineProxy,
			IOnlineMkProxyCommonConfig mkProxyCommonConfig) : base(
			loggerFactory.CreateLogger<MkOnlineProxyBase>(), mkOnlineProxy, mkProxyCommonConfig)
		{
			_mkOnlineProxy = mkOnlineProxy;
			_logger = loggerFactory.CreateLogger<MkAvailableAdapter>();
		}

		public bool IsMkOnlineAvailable()
		{
			try
			{
				InitProxy();
				_logger.LogInfo("Проверяем доступность серверов онлайна!");
				// Blocks the calling thread until the asynchronous check completes, so this method
				// stays synchronous for its callers.
				var result = _mkOnlineProxy.CheckMkOnlineAvailable().GetAwaiter().GetResult();
				_logger.LogInfo($"Результат проверки доступности [{result}]");
				return result;
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Ошибка при попытке проверить статус подключения к серверу!");
				return false;
			}
		}
	}
}
