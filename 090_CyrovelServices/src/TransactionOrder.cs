/*
 * States the Cyrovel department's fixed sequence of transaction types through the
 * ITransactionOrder contract for CyrovelDocFlow.
 */
using System.Collections.Generic;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using ZalneTro.Abstractions.Abstract;
using Services.Shared.Interfaces.Generics;
using LetterRespondent = ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent;
using Report = ZalneTro.Departments.CYROVEL.DocFlow.Report;

namespace Cyrovel.Services
{
    public class TransactionOrder : ITransactionOrder<CyrovelDocFlow>
    {
		public ZalneTro.Abstractions.Abstract.DepartmentType DepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;

		/// <summary>
		/// Builds a new array on each read, so a caller that changes its copy does not alter the
		/// order others see. The six report types come first, then the four letter-respondent
		/// types. Each group starts with its main document and is followed by confirmation,
		/// quittance and notice steps.
		/// </summary>
		public ICollection<TransactionType> OrderedTransactions => new TransactionType[]
		{
			Report.TransactionType.Report,
			Report.TransactionType.Confirmation,
			Report.TransactionType.ConfirmationQuittance,
            Report.TransactionType.ReportNotice,
            Report.TransactionType.Protocol,
            Report.TransactionType.ProtocolNotice,
            LetterRespondent.TransactionType.Letter,
			LetterRespondent.TransactionType.Confirmation,
			LetterRespondent.TransactionType.ConfirmationQuittance,
            LetterRespondent.TransactionType.Notice
        };
    }
}
