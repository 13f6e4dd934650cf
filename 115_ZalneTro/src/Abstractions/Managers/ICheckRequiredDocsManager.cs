/*
 * Checks a package against its documents and reports the outcome as a single boolean.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Managers
{
	public interface ICheckRequiredDocsManager
	{
		bool CheckRequiredDocs(IPackage package, IEnumerable<IDocumentBase> packageDocuments);
	}
}
