/*
 * Describes a document in a package: its id, type, content type, original and stored file names,
 * and compression and encryption flags. The generic form adds a signature list whose element type
 * varies, so one shape serves descriptions both with and without content.
 */
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Abstractions.Container.PackageDescription
{
    /// <summary>
    ///     Описание документа пакета
    /// </summary>
    public interface IDocumentBase
    {
        string IdDoc { get; set; }

        DocumentType DocumentType { get; set; }

        string ContentType { get; set; }

        bool IsDocCompress { get; set; }

        bool IsDocEncrypted { get; set; }

        string OriginalFileName { get; set; }

        string FileName { get; set; }
    }

    public interface IDocumentBase<TDigitalSignature> : IDocumentBase
        where TDigitalSignature : IDigitalSignature
    {
        IList<TDigitalSignature> DigitalSignatures { get; set; }
    }
}
