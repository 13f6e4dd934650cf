using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Models.RequiredDocs;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.ErrorPackageHandling
{
	/// <summary>
	/// Типы транзакций "Документооборот по вопросам обработки ошибок в пакетах с рассылками или запросами"
	/// </summary>
	[TransactionPackage(typeof(DocFlowType))]
	public sealed class TransactionType : Abstract.TransactionType
	{
		/// <summary>
		/// The single step is both IsFirstTransaction and Finished, so the exchange is one error
		/// message that is not IsOut. It sets no AnswerTransactionType.
		/// </summary>
		private TransactionType(string name, int code) :
			base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ErrorPackageHandling, code))
		{
		}


		/// <summary>
		/// Сообщение об ошибке
		/// </summary>
		public static readonly TransactionType ErrorMessage = new TransactionType("СообщениеОбОшибке", 1)
		{
			IsFirstTransaction = true,
			Finished = true,
			RequiredDocs = new RequiredDocs(DocumentType.ErrorMessage)
		};
	}
}
