/*
 * Shared base for the control-mark proxy adapters. It holds the online proxy and its common
 * config, and offers InitProxy, which derived classes call at the start of each operation.
 * InitProxy initializes the proxy only when the proxy reports itself as uninitialized, blocking
 * until the asynchronous initialization finishes.
 */
using Logger.Interfaces;
using OnlineMkProxy.Config.Interfaces;
using OnlineMkProxy.Interfaces.Base;

namespace MK
{
	/// <summary>
	/// Базовый класс для реализации прокси-объектов при работе с интегративным модулем по работе с контрольными марками
	/// </summary>
	public abstract class MkOnlineProxyBase
	{
		private readonly ILogger<MkOnlineProxyBase> _logger;
		private readonly IMkOnlineProxy _mkOnlineProxy;
		private readonly IOnlineMkProxyCommonConfig _mkProxyCommonConfig;

		protected MkOnlineProxyBase(ILogger<MkOnlineProxyBase> logger,
			IMkOnlineProxy mkOnlineProxy, IOnlineMkProxyCommonConfig mkProxyCommonConfig)
		{
			_logger = logger;
			_mkOnlineProxy = mkOnlineProxy;
			_mkProxyCommonConfig = mkProxyCommonConfig;
		}

		protected void InitProxy()
		{
			if (!_mkOnlineProxy.IsProxyInit)
			{
				_logger.LogInfo($"Инициализируем проксю к МкОнлайн с настройками [{_mkProxyCommonConfig}]");
				_mkOnlineProxy.InitMkProxy().GetAwaiter().GetResult();
				_logger.LogInfo("Инициализация закончена");
			}
		}
	}
}
