/*
 * Checks the signatures of one document within a transaction asynchronously and returns a list of
 * check results, so one document can yield several.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Models.CheckSign;

namespace ZalneTro.Abstractions.Strategy.CheckSign
{
	public interface ICheckSign
	{
		Task<IList<CheckSignResult>> Check(TransactionType transaction, IDocumentWithContent document);
	}
}
