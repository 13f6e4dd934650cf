using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Abstractions.Attributes;
using ZalneTro.Abstractions.Enums;
using Abstract = ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments.FNS.DocFlow.GroupMailing
{
	/// <summary>
	/// Типы транзакций "Документооборот по вопросам письменных извещений об отчетности от банка по групповой рассылке и инструкции к ним"
	/// </summary>
	[TransactionPackage(typeof(DocFlowType))]
	public sealed class TransactionType : Abstract.TransactionType
	{
		/// <summary>
		/// NoticeMailingNP must stay above MailingNO, because MailingNO's initializer reads it as
		/// AnswerTransactionType and static fields initialise top to bottom. Unlike the Mailing
		/// flow, this incoming mailing names a hidden outgoing receipt notice as its reply.
		/// </summary>
		private TransactionType(string name, int code) :
			base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.GroupMailing, code))
		{
		}


		/// <summary>
		/// Извещение о получении рассылки НП
		/// </summary>
		public static readonly TransactionType NoticeMailingNP
			= new TransactionType("ИзвещениеРассылкаНП", 3)
			{
				IsOut = true,
				IsHideForUser = true,
				RequiredDocs = new RequiredDocs(
					DocumentType.ReceiptNotice)
			};


		/// <summary>
		/// Рассылка НО
		/// </summary>
		public static readonly TransactionType MailingNO = new TransactionType("РассылкаНО", 1)
		{
			IsFirstTransaction = true,
			AnswerTransactionType = NoticeMailingNP,
			RequiredDocs = new RequiredDocs(CheckRequiredDocsType.AndDocuments, DocumentType.Mailing, DocumentType.Description)
		};
	}
}
