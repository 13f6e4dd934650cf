using Common.Interfaces.Enums;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.MsgInterfaces.Crypto;
using CommonModule.Interfaces.PackageDesc.Common;
using System.Collections.Generic;

namespace CommonModule.Interfaces.PackageDesc.DocDesc
{
    /// <summary>
    /// A document carries up to four content forms: source, unpacked, original and visualization.
    /// Each is set separately, so any of them can be missing.
    /// </summary>
    public interface IDoc
    {
        /// <summary>
        /// Defaults to None, value 0, when never set.
        /// </summary>
        TypeOfInternalCryptoOperation InternalCryptoType { get; set; }

        /// <summary>
        /// Div doc id in msg
        /// </summary>
        System.Guid InternalDocId { get;  }

        string ContentType { get; set; }
        bool IsCompressed { get; set; }
        bool IsEncrypted { get; set; }
        /// <summary>
        /// EncryptType is read-only while IsEncrypted is settable, so changing the flag does not
        /// change the format.
        /// </summary>
        EncryptFormat EncryptType { get;  }
        SignFormat  SignFormat { get; set; }
        ZipContentType  CompresFormat { get; set; }


        /// <summary>
        /// Name of file in system
        /// </summary>
        string OriginalFileName { get; set; }


        /// <summary>
        /// File identifier within the package
        /// </summary>
        string DocIndetifier { get;  }


        ITypeOf DocType { get; set; }


        /// <summary>
        /// Compare UnpactedSourceContent below, which holds the uncompressed, unsigned and
        /// unencrypted form.
        /// </summary>
        IContent DocSourceContent { get; set; }


        /// <summary>
        /// Uncompressed unsigned and unencrypted source
        /// </summary>
        IContent UnpactedSourceContent { get; set; }


        /// <summary>
        /// Document's original presented in current structure, unsigned, unencrypted (compression doesn't matter)
        /// </summary>
        IContent OriginalContent { get; set; }


        /// <summary>
        /// Icon - visualization of the document
        /// </summary>
        IContent VisualizeContent { get; set; }


        /// <summary>
        /// Information about signatures on request
        /// </summary>
        IEnumerable<ISignContent> SignDocs { get; set; }

        /// <summary>
        /// Signature Result from DECODER
        /// </summary>
        ICheckSignResult CheckSignResult { get; set; }

        /// <summary>
        /// Data extracted from Doc
        /// </summary>
        Dictionary<string, List<string>> ExtracktData { get; set; }
    }
}
