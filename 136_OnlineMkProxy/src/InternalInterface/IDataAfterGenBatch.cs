using OnlineMK.Models.Common;
using System.Collections.Generic;
using OnlineMK.Models.Common.DocumentInfo;

namespace OnlineMkProxy.InternalInterface
{
	/// <summary>
	/// Данные после генерации пачки (так как там тоже может быть zip)
	/// </summary>
	public interface IDataAfterGenBatch
	{
		/// <summary>
		/// Инфо о пачке
		/// </summary>
		Batch BatchInfo { get; }

		/// <summary>
		/// Пути к файлам для отправки и их идентификаторов
		/// </summary>
		Dictionary<string, System.Guid> PathToFilesToSendWithZip { get; }

		/// <summary>
		/// Хэш для файлов, которые будут отправляться
		/// </summary>
		List<KeyValuePair<string, string>> BatchFileHashInfo { get; }

		/// <summary>
		/// Инфо о документах для валидации
		/// </summary>
		public Document[] InputDocInfo { get; }
	}
}
