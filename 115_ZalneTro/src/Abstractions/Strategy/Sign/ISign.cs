/*
 * Signs a document within a transaction asynchronously and reports success as a boolean.
 */
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Strategy.Sign
{
	public interface ISign
	{
		Task<bool> Sign(TransactionType transaction, IDocumentWithContent document);
	}
}
