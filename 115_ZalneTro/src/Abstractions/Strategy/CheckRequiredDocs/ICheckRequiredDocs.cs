/*
 * Checks a package's documents against a list of required document types and returns a boolean
 * verdict.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Strategy.CheckRequiredDocs
{
	public interface ICheckRequiredDocs
	{
		bool Check(IEnumerable<DocumentType> requiredDocTypes, IEnumerable<IDocumentBase> packageDocuments);
	}
}
