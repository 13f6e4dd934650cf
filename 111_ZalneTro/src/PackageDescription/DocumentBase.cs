/*
 * Holds the shared state of package documents and is generic over the signature type they carry.
 * The constructor gives each new document a fresh id, which loading later overwrites. Equality
 * compares seven descriptive fields and ignores signatures.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Helpers.PackageDescription;

namespace ZalneTro.PackageDescription
{
    internal abstract class DocumentBase<TDigitalSignature> : IDocumentBase<TDigitalSignature>
        where TDigitalSignature : IDigitalSignature
    {
        protected DocumentBase(DocumentType type)
        {
            DocumentType = type;
            // A document built in code has an id before it is saved; loaded documents replace this
            // id with the one from the XML.
            IdDoc = PackageDescriptionHelper.GenerateUuid();
        }

        public string IdDoc { get; set; }
        public DocumentType DocumentType { get; set; }
        public string ContentType { get; set; }
        public bool IsDocCompress { get; set; }
        public bool IsDocEncrypted { get; set; }
        public string OriginalFileName { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers may Add without a null check.
        /// </summary>
        public virtual IList<TDigitalSignature> DigitalSignatures { get; set; } =
            new List<TDigitalSignature>(10);


        public override bool Equals(object obj)
        {
            if (obj is not IDocumentBase other)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return IdDoc == other.IdDoc &&
                   Equals(DocumentType, other.DocumentType) &&
                   ContentType == other.ContentType &&
                   IsDocCompress == other.IsDocCompress &&
                   IsDocEncrypted == other.IsDocEncrypted &&
                   OriginalFileName == other.OriginalFileName &&
                   FileName == other.FileName;
        }

        /// <summary>
        /// Hashes the same seven fields that Equals compares, so the two stay consistent;
        /// signatures and content are not part of either. All seven fields are settable, so
        /// changing one alters the hash of a document already stored in a hash set.
        /// </summary>
        public override int GetHashCode() => System.HashCode.Combine(IdDoc, DocumentType, ContentType, IsDocCompress, IsDocEncrypted, OriginalFileName, FileName);
    }
}
