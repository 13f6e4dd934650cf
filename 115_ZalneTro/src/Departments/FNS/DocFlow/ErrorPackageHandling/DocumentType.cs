using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Models;
using ZalneTro.Abstractions.TypeIds;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.ErrorPackageHandling
{
	public sealed class DocumentType : Abstract.DocumentType
	{
		/// <summary>
		/// ErrorMessage is flagged IsAlwaysError and ErrorMessageDescription is not. The only
		/// transaction type here requires just ErrorMessage.
		/// </summary>
		private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.ErrorPackageHandling, code))
		{
		}

		/// <summary>
		/// Сообщение об ошибке
		/// Транзакции:
		/// "СообщениеОбОшибке" (Обязательный документ)
		/// </summary>
		public static readonly DocumentType ErrorMessage = new DocumentType("сообщениеОбОшибке", 1)
		{
			IsAlwaysError = true
		};

		/// <summary>
		/// Описание ошибочного пакета
		/// Транзакции:
		/// "СообщениеОбОшибке" (Опциональный документ)
		/// </summary>
		public static readonly DocumentType ErrorMessageDescription = new DocumentType("описаниеОшибочногоПакета", 2);
	}
}
