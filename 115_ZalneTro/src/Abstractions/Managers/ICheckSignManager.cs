/*
 * Checks signatures in one of two ways: across a whole container, with results grouped per
 * document, or for a single document within a given transaction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Models.CheckSign;

namespace ZalneTro.Abstractions.Managers
{
	public interface ICheckSignManager
	{
		Task<IList<CheckSignDocumentResult>> CheckSign(IContainer container);
		Task<IList<CheckSignResult>> CheckSign(TransactionType transaction, IDocumentWithContent document);
	}
}
