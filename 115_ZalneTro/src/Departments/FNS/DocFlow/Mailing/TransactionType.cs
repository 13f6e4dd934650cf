using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Enums;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.Mailing
{
	/// <summary>
	/// Типы транзакций "Документооборот по вопросам письменных извещений об отчетности от банка по рассылкам и инструкции к ним"
	/// </summary>
	[TransactionPackage(typeof(DocFlowType))]
	public sealed class TransactionType : Abstract.TransactionType
	{
		/// <summary>
		/// The only step here opens the exchange and is not IsOut. It needs both the mailing and
		/// its description, and it sets no AnswerTransactionType.
		/// </summary>
		private TransactionType(string name, int code) :
			base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.Mailing, code))
		{
		}


		/// <summary>
		/// Рассылка НО
		/// </summary>
		public static readonly TransactionType MailingNO = new TransactionType("РассылкаНО", 1)
		{
			IsFirstTransaction = true,
			RequiredDocs = new RequiredDocs(CheckRequiredDocsType.AndDocuments, DocumentType.Mailing, DocumentType.Description)
		};
	}
}
