using OnlineMK.Models.Common;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.CacheOperator.Interfaces;
using OnlineMkProxy.CommonInterfaces;
using OnlineMkProxy.CommonInterfaces.BaseTypes.Enums;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OnlineMkProxy.InternalInterface
{
	/// <summary>
	/// Поддержка для онлайн регисттора
	/// </summary>
	public interface IMkOnlineProxySupport
	{
		/// <summary>
		/// Генерация пачки
		/// </summary>
		/// <param name="operationType">Тип операции</param>
		/// <param name="docToValidateInfo">Информация о валидируемых документах</param>
		/// <param name="checkersSettings">Информация о настройках для валидаторов</param>
		/// <returns>Данные генерации пачки</returns>
		IDataAfterGenBatch GenerateBatchData(
			FcOperationType operationType,
			IEnumerable<Document> docToValidateInfo,
			CheckersSettings checkersSettings = null
		);

		/// <summary>
		/// Получение актуальной версии
		/// </summary>
		/// <returns>Версия</returns>
		Task<string> GetActualVersionInfo();

		/// <summary>
		/// Подготовка и загрузка файлов
		/// </summary>
		/// <param name="batchGenInfo">Пачка документов</param>
		/// <returns>Состояние отправки</returns>
		Task PrepareAndLoadDocToSend(IDataAfterGenBatch batchGenInfo);

		/// <summary>
		/// Получить результат проверки по сохраненной инфе
		/// </summary>
		/// <param name="validResult">Сохраненная инфо</param>
		/// <param name="sourceOfResult">Источник данных</param>
		IValidResult GetValidResult(ICacheSavedData validResult, ValidResultSrc sourceOfResult);

		/// <summary>
		/// Получить результат проверки по сохраненной инфе
		/// </summary>
		/// <param name="validResult">Сохраненная инфо</param>
		/// <param name="sourceOfResult">Источник данных</param>
		/// <param name="ex">Исключение для передачи в результат</param>
		IValidResult GetValidResult(ICacheSavedData validResult, ValidResultSrc sourceOfResult, Exception ex);

		/// <summary>
		/// Получить результат проверки по типу
		/// </summary>
		/// <param name="sourceOfResult">Тип проблемы</param>
		/// <param name="exception">Информация об ошибке</param>
		IValidResult GetValidResult(ValidResultSrc sourceOfResult, Exception exception);

		/// <summary>
		/// Проверить данные из кэша получить по идентификатору проверки
		/// </summary>
		/// <param name="idCheck">Идентификатор проверки</param>
		/// <param name="cacheLocalFunc">Функция кэша</param>
		/// <exception cref="System.Exception">Ошибка при обработке</exception>
		Task<IValidResult> GetValidateResultWithFuncForCache (Guid idCheck, Func<string, CacheResultFromOnline> cacheLocalFunc);

		/// <summary>
		/// Проверить данные из кэша получить по идентификатору проверки
		/// </summary>
		/// <param name="idCheck">Идентификатор проверки</param>
		/// <param name="cacheLocalFunc">Функция кэша</param>
		/// <exception cref="System.Exception">Ошибка при обработке</exception>
		Task<IValidResult> GetValidateResultWithFuncForCache(Guid idCheck, Func<string, Task<CacheResultFromOnline>> cacheLocalFunc);

		/// <summary>
		/// Сгенерировать общую информацию о пачке (например хэши всех файлов)
		/// </summary>
		/// <param name="batchInfo">Информация о пачке</param>
		/// <param name="versionInfo">Информация о версии валидаторов</param>
		/// <param name="fileHashDesc">Инфо о хассах файлов</param>
		/// <returns>Хэш ключа</returns>
		ICommonHashData GenerateHashInfo(Batch batchInfo, string versionInfo, List<KeyValuePair<string, string>> fileHashDesc);

		/// <summary>
		/// Добавить в пачку данные о хеше
		/// </summary>
		/// <param name="batchInfo">Информация о пачке</param>
		/// <param name="commonHashData">Общая информация о хэше пачки</param>
		void AppendBatchDataByHash(Batch batchInfo, ICommonHashData commonHashData);
	}
}
