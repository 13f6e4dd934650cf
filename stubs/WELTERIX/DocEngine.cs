// Stand-in for the form engine's contracts (RalleTro.WELTERIX.DocEngine), which are not in the tree: the provider
// contracts that 008's classes implement, with the members that the engine calls on the template providers, and the
// engine's settings and exception. The engine that calls them is not rebuilt.
using System;
using System.Collections.Generic;
using System.IO;

namespace RalleTro.WELTERIX.DocEngine
{
    /// <summary>
    /// The engine's settings; the host sets them before the providers are made.
    /// </summary>
    public class DocEngineConfiguration
    {
        public static DocEngineConfiguration Settings { get; set; } = new DocEngineConfiguration();

        /// <summary>
        /// The folder of the form templates (zip files), relative to the application's folder or rooted.
        /// </summary>
        public string DefaultMetaInfoProviderFormsFolder { get; set; } = "Forms";
    }

    public class TemplateException : Exception
    {
        public TemplateException(string message) : base(message)
        {
        }

        public TemplateException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public interface IMetaInfoProvider
    {
        string GetDocumentMetaInfo(string templateHandle, string metaInfoTypeHandle);

        IList<string> GetAllTemplateHandles();

        IList<string> GetTemplateMetaInfoTypeHandles(string templateHandle);
    }

    public interface IMetaInfoStreamProvider
    {
        Stream GetDocumentMetaInfoStream(string templateHandle, string metaInfoTypeHandle);
    }

    public class AttachmentInfo
    {
        public string AttachmentIdentifier { get; set; }

        public string FileName { get; set; }

        public string Size { get; set; }

        public long Volume { get; set; }
    }

    /// <summary>
    /// A document's XML as the engine hands it to the providers.
    /// </summary>
    public class XmlRepresentation
    {
    }

    public interface IAttachmentProvider
    {
    }

    public interface INsiProvider
    {
    }

    public interface IRequisiteProvider
    {
    }

    public interface IDictionaryDataProvider
    {
    }

    public interface ICertificateProvider
    {
    }
}

namespace RalleTro.WELTERIX.DocEngine.Certificate
{
    public interface ISignInfo
    {
    }
}
