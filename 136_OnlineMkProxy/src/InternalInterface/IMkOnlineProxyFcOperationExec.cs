using OnlineMK.Models.Common;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using OnlineMK.Models.Common.Enum;
using OnlineMkProxy.Interfaces.SupModel.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OnlineMkProxy.InternalInterface
{
	/// <summary>
	/// Интерфейс для работы с проверкой по запросам к ФЦ
	/// </summary>
	public interface IMkOnlineProxyFcOperationExec
	{
		/// <summary>
		/// Выполнить проверку одного или пачки документов
		/// </summary>
		/// <param name="operationType">Тип проверки документов</param>
		/// <param name="docToValidateInfo">Документы для валидации</param>
		/// <param name="bathCheckersSettings">Дополнительные настройки проверок для пачки</param>
		/// <returns>Информация о результате</returns>
		public Task<IValidResult> ExecuteFcOperation(
			FcOperationType operationType, 
			IEnumerable<Document> docToValidateInfo,
			CheckersSettings bathCheckersSettings = null
		);
	}
}
