/*
 * Encrypts a document asynchronously and reports success as a boolean.
 */
using System.Threading.Tasks;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Strategy.Encrypt
{
	public interface IEncrypt
	{
		Task<bool> Encrypt(IDocumentWithContent document);
	}
}
