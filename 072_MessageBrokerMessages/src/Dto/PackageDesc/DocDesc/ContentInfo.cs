/*
 * Describes one document in a package together with its signatures. Doc holds the crypto,
 * compression and encryption settings, the document type and four Content references to forms of
 * the document: source, unpacked, original and visualized. It also holds the signature files as
 * SignContent entries and the signature check result. The ConcreteTypeConverter attributes name
 * Content, TypeOf, SignContent or CheckSignResult so that Json.NET can rebuild the interface-typed
 * members.
 */
using System;
using System.Collections.Generic;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Interfaces.Config.Enum;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.MsgInterfaces.Crypto;
using Helper.Static.Serialization.Converter;
using MessageBroker.Messages.Dto.PackageDesc.Common;
using MessageBroker.Messages.Dto.PackageDesc.Crypto;
using Newtonsoft.Json;

namespace MessageBroker.Messages.Dto.PackageDesc.DocDesc
{
    public class Doc : IDoc
    {
        /// <summary>
        /// Only ExtracktData is pre-created, as an empty dictionary. Every other reference member
        /// starts null, including SignDocs, CheckSignResult and all Content references.
        /// </summary>
        public Doc()
        {
            ExtracktData = new Dictionary<string, List<string>>();
        }
        public TypeOfInternalCryptoOperation InternalCryptoType { get; set; }
        public Guid InternalDocId { get; set; }
        public string ContentType { get; set; }
        public bool IsCompressed { get; set; }
        public bool IsEncrypted { get; set; }
        public EncryptFormat EncryptType { get; set; }
        public SignFormat SignFormat { get; set; }
        public ZipContentType CompresFormat { get; set; }
        public string OriginalFileName { get; set; }
        public string DocIndetifier { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<TypeOf>))]
        public ITypeOf DocType { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<Content>))]
        public IContent DocSourceContent { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<Content>))]
        public IContent UnpactedSourceContent { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<Content>))]
        public IContent OriginalContent { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<Content>))]
        public IContent VisualizeContent { get; set; }

        /// <summary>
        /// Exposed as a sequence of ISignContent but read from JSON into a List of SignContent.
        /// </summary>
        [JsonConverter(typeof(ConcreteTypeConverter<List<SignContent>>))]
        public IEnumerable<ISignContent> SignDocs { get; set; }

        [JsonConverter(typeof(ConcreteTypeConverter<CheckSignResult>))]
        public ICheckSignResult CheckSignResult { get; set; }
        /// <summary>
        /// Maps each key to a list of strings. Its setter accepts any dictionary, including null,
        /// which would replace the empty one made by the constructor.
        /// </summary>
        public Dictionary<string, List<string>> ExtracktData { get; set; }

    }

    /// <summary>
    /// A Content-shaped reference with an extra Role string for a signature file.
    /// </summary>
    public class SignContent : ISignContent
    {
        public Guid InternalDocId { get; set; }
        public string FileExtention { get; set; }
        public string OriginalFileName { get; set; }
        public string Role { get; set; }
    }
}
