using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using System;
using System.Threading.Tasks;

namespace OnlineMkProxy.InternalInterface
{
	/// <summary>
	/// Обработчик ошибок типа обработка событий
	/// </summary>
	public interface IMkProxyExceptionHandler
	{
		/// <summary>
		/// Обработать исключения
		/// </summary>
		/// <param name="operationType">Тип собития</param>
		/// <param name="somFunc">Проверка</param>
		Task<IValidResult> ProcessException(FcOperationType operationType, Func<IValidResult> somFunc);

		/// <summary>
		/// Обработать исключения
		/// </summary>
		/// <param name="operationType">Тип собития</param>
		/// <param name="somFunc">Проверка</param>
		Task<IValidResult> ProcessException(FcOperationType operationType, Func<Task<IValidResult>> somFunc);

		/// <summary>
		/// Обработать исключения
		/// </summary>
		/// <param name="operationType">Тип собития</param>
		/// <param name="somFunc">Проверка</param>
		/// <returns>Результат</returns>
		Task<IValidResult> ProcessException(string operationType, Func<IValidResult> somFunc);

		/// <summary>
		/// Обработать исключения
		/// </summary>
		/// <param name="operationType">Тип собития</param>
		/// <param name="somFunc">Проверка</param>
		/// <returns>Результат</returns>
		Task<IValidResult> ProcessException(string operationType, Func<Task<IValidResult>> somFunc);
	}
}
