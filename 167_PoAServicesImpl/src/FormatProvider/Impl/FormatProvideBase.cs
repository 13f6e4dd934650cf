/*
 * Shared base for the per-format providers, where TXmlBaseType is the XML model class of one
 * format. Reading goes from bytes through the cached XML deserializer to the mapper, which
 * produces the format-independent document info. Writing goes the other way: the info is mapped
 * back to TXmlBaseType and serialized with BaseEncoding. Schema validation checks the file at
 * SchemaPath, which each subclass supplies. Conversion errors are logged with the format and
 * rethrown, while validation errors are logged and turned into a false result.
 */
using System;
using System.IO;
using System.Text;
using Helper.Static;
using Helper.Static.Common;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Mapper;
using PoA.Interface.Models;
using PoA.Interface.StorageAdapter;
using ZalneTro.Abstractions.Xml;

namespace PoA.Services.Impl.FormatProvider.Impl
{
    /// <inheritdoc />
    public abstract class FormatProvideBase<TXmlBaseType> :
        IFormatProviderBaseFormatType, IFormatProviderBase
    {
        private readonly Microsoft.Extensions.Logging.ILogger<FormatProvideBase<TXmlBaseType>> _logger;

        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

        private readonly IPoAMapper _poAMapper;

        /// <inheritdoc />
        public abstract FormatVersion FormatType { get; }

        /// <inheritdoc />
        protected abstract string SchemaPath { get; }

        /// <inheritdoc />
        protected virtual Encoding BaseEncoding { get; } = Encoding.GetEncoding("windows-1251");

        /// <inheritdoc />
        public FormatProvideBase(Microsoft.Extensions.Logging.ILogger<FormatProvideBase<TXmlBaseType>> logger,
            IXmlWithCacheSerializer xmlWithCacheSerializer,
            IPoAMapper mapper)
        {
            _logger = logger;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;

            _poAMapper = mapper;
        }

        /// <inheritdoc />
        public IPoADocInfo GetDocInfoFromFormat(byte[] originalBytes)
        {
            try
            {
                // The deserializer target type is fixed by TXmlBaseType. Any failure here or in
                // the mapping below is logged with the format and rethrown.
                var deserializeToObject = _xmlWithCacheSerializer.DeserializeToObject<TXmlBaseType>(originalBytes);

                // FormatType is passed so that the mapper applies the mapping for this provider's
                // format.
                return _poAMapper.Map(FormatType, deserializeToObject);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при серелизации объекта из провайдера [{FormatType}]");
                // A bare throw keeps the original stack trace for callers such as the format
                // converter.
                throw;
            }
        }

        /// <inheritdoc />
        public Stream GetDocInfo(IPoADocInfo poADocInfo)
        {
            try
            {
                // The cast requires the mapper to return this provider's model type for
                // FormatType. Any other type raises InvalidCastException, which is logged and
                // rethrown.
                var doc = (TXmlBaseType)_poAMapper.MapFrom(FormatType, poADocInfo);

                // Output is encoded with BaseEncoding, which is windows-1251 unless a subclass
                // overrides it. The returned stream goes to the caller, who must dispose it.
                return _xmlWithCacheSerializer.SerializeXml(doc, BaseEncoding);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при серелизации объекта из провайдера [{FormatType}]");
                throw;
            }
        }

        /// <inheritdoc />
        public bool ValidateBySchema(Stream fileToValidateStream)
        {
            try
            {
                // A missing schema file counts as a failed validation, not an exception.
                // Subclasses whose SchemaPath getter throws also end up in the catch and return
                // false.
                if (!File.Exists(SchemaPath))
                {
                    _logger.LogCritical($"Не найдена схема по пути [{SchemaPath}]!");
                    return false;
                }

                return XmlSchemaValidatorHelper.ValidateBySchema(SchemaPath, fileToValidateStream);
            }
            catch (Exception e)
            {
                _logger.LogError(string.Format("Ошибка при проверке по схеме [{0}] [{1}]", FormatType, ExceptionHelper.GetAllInnerExceptionMessage(e)));
                return false;
            }
        }

        /// <inheritdoc />
        public (bool, string) ValidateBySchemaWithAllErrorText(Stream fileToValidateStream)
        {
            try
            {
                if (!File.Exists(SchemaPath))
                {
                    _logger.LogCritical($"Не найдена схема по пути [{SchemaPath}]!");
                    // Follows the same rules as ValidateBySchema, but the reason for failure is
                    // returned as the second item of the tuple.
                    return (false, $"Не найдена схема по пути [{SchemaPath}]!");
                }

                return XmlSchemaValidatorHelper.ValidateBySchemaWithAllErrorText(SchemaPath, fileToValidateStream);
            }
            catch (Exception e)
            {
                _logger.LogError(string.Format("Ошибка при проверке по схеме [{0}] [{1}]", FormatType, ExceptionHelper.GetAllInnerExceptionMessage(e)));
                // The text built by ExceptionHelper.GetAllInnerExceptionMessage is both logged and
                // returned, so the caller gets the same error text as the log.
                return (false, ExceptionHelper.GetAllInnerExceptionMessage(e));
            }
        }
    }
}
