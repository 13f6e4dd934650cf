/*
 * Returns true when every required document type occurs among the package documents' DocumentType
 * values. For required {A, B} and documents {A} it gives false, and an empty required list gives
 * true.
 */
using System.Collections.Generic;
using System.Linq;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Strategy.CheckRequiredDocs;

namespace ZalneTro.Strategy.CheckRequiredDocs
{
    internal class CheckRequiredDocsAll : ICheckRequiredDocs
    {
        public bool Check(IEnumerable<DocumentType> requiredDocTypes, IEnumerable<IDocumentBase> packageDocuments)
        {
            return requiredDocTypes
                .Select(x => packageDocuments.Any(y => x == y.DocumentType))
                .All(x => x == true);
        }
    }
}
