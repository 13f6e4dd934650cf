/*
 * Returns true when at least one required document type occurs among the package documents. For
 * required {A, B} and documents {B} it gives true, and an empty required list gives false.
 */
using System.Collections.Generic;
using System.Linq;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Strategy.CheckRequiredDocs;

namespace ZalneTro.Strategy.CheckRequiredDocs
{
    internal class CheckRequiredDocsAny : ICheckRequiredDocs
    {
        public bool Check(IEnumerable<DocumentType> requiredDocTypes, IEnumerable<IDocumentBase> packageDocuments)
        {
            return requiredDocTypes
                .Select(x => packageDocuments.Any(y => x == y.DocumentType))
                .Any(x => x == true);
        }
    }
}
