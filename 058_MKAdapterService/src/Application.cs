/*
 * Handles one validation job per Run call. It reads a JSON request from the module's broker topic
 * and logs its id, operation type and document names. It then passes the request to the proxy's
 * Validate and stores the result in the local cache under the request id for five minutes.
 * Failures other than the module-close exception are logged and swallowed.
 */
using System;
using System.Linq;
using System.Text;
using CommonModule;
using CommonModule.Interfaces.MK;
using Cache.Interfaces;
using Cache.Interfaces.Support;
using Common.Interfaces;

using Helper.Static.Serialization;

using MessageBroker.Interfaces;
using MessageBroker.Messages.Dto.MK;

using Logger.Interfaces;

using MessageBroker.Interfaces.Exception;
using MK.Interfaces;

using CommonReq = MessageBroker.Messages.Dto.MK.ValidateRequest;

namespace MKAdapter.Service
{
	public class Application : ManagedAppModuleBase
	{
		private readonly ILocalCacheProvider _localCacheProvider;
		private readonly IMkProxy _mkProxy;

		public Application(ILogger<Application> logger, IMessageBroker broker, ILocalCacheProvider localCacheProvider, IMkProxy mkProxy) : base(logger, broker)
		{
			_localCacheProvider = localCacheProvider;
			_mkProxy = mkProxy;
		}

		public override string NameOfModuleTopic => MessageBroker.Interfaces.Config.TopicsName.MkValidateTopicName;
		public override void Run()
		{
			try
			{
				var request = JsonSerializationHelper.JsonDeserialize<CommonReq>(Broker.Receive(NameOfModuleTopic));
				Logger.LogInfo(
					$"Получено новое задание с id запроса [{request.RequestId}] для модуля валидации МК типа :[{request.OperationType}].Документов при этом [{request.DocsToValidates.Count()}] имена файлов" +
					$"{Environment.NewLine}" +
					$"[{GetFileNameDesc(request.DocsToValidates)}]");

				IValidateResult result = _mkProxy.Validate(request, Token);


				// Readers must look the result up by the request id's string form; the entry
				// expires five minutes after it is saved.
				_localCacheProvider.SaveDataToCache(request.RequestId.ToString(), result, new CacheItemSettings{ AbsolutExperationTime = TimeSpan.FromMinutes(5) });
			}
			catch (CloseModuleMessageException)
			{
				// Rethrown so the close signal leaves Run instead of being logged like the other
				// errors.
				throw;
			}
			catch (Exception ex)
			{
				Logger.LogError(ex, $"Не ожиданная ошибка при работе с очередью [{NameOfModuleTopic}]!");
			}
		}

		private static string GetFileNameDesc(System.Collections.Generic.IEnumerable<OnlineMkProxy.Interfaces.SupModel.Interfaces.IDocToValidate> docToValidates)
		{
			var builder = new StringBuilder();

			foreach (var doc in docToValidates)
			{
				// Null-conditional access leaves empty slots when DocInfo is null, so such a
				// document contributes just ":" followed by the spacing.
				builder.Append($"{doc.DocInfo?.FileName}:{doc.DocInfo?.IdDocument}    ");
			}

			return builder.ToString();
		}
	}
}
