/*
 * Converts a power-of-attorney XML document from one format to another by chaining two providers
 * from the factory. The source provider parses the bytes into document info, a new file name is
 * set on that info, and the target provider serializes it. The Stream and byte-array variants wrap
 * the same conversion. The file-name helpers decide which name the converted document carries.
 */
using System;
using System.IO;
using Helper.Static;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Models;
using PoA.Interface.Operations;
using PoA.Interface.StorageAdapter;

namespace PoA.Services.Impl.Operations.BasedOn
{
    public class BasedOnGenerator : IBasedOnGenerator
    {
        private readonly Microsoft.Extensions.Logging.ILogger<BasedOnGenerator> _logger;

        private readonly IFormatProviderFactory _formatProviderFactory;

        public BasedOnGenerator(Microsoft.Extensions.Logging.ILogger<BasedOnGenerator> logger,
            IFormatProviderFactory formatProviderFactory)
        {
            _logger = logger;
            _formatProviderFactory = formatProviderFactory;
        }

        /// <inheritdoc />
        public Stream CreateNew(FormatVersion fromType, FormatVersion to, Stream existContent)
        {
            // Reads the whole input stream into memory and discards the document info, returning
            // only the serialized result.
            return CreateNew(fromType, to, existContent.GetBytesFromStream()).Stream;
        }

        /// <inheritdoc />
        public (IPoADocInfo docInfo, Stream Stream) CreateNew(FormatVersion fromType, FormatVersion to, byte[] existContent)
        {
            try
            {
                // LoadProvider throws NotSupportedException for an unregistered format. That error
                // and any parse failure are logged and rethrown below.
                var fromPoaDocInfo = _formatProviderFactory.LoadProvider(fromType).GetDocInfoFromFormat(existContent);

                // The name is rewritten on the parsed info before serialization, so both the info
                // passed to the target provider and the info returned to the caller carry the new
                // name. When the source has no name, the INN and KPP of the To party feed the
                // generated one.
                fromPoaDocInfo.FileName = CreateFileName(fromType, to,
                    fromPoaDocInfo.FileName, fromPoaDocInfo.To?.OrgInn, fromPoaDocInfo.To?.OrgKpp);

                return (fromPoaDocInfo,
                    _formatProviderFactory.LoadProvider(to).GetDocInfo(fromPoaDocInfo));
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Неожиданная ошибка при работе конвернтации!");
                throw;
            }
        }

        /// <inheritdoc />
        public (IPoADocInfo poADocInfo, byte[] content) CreateNewByteArray(FormatVersion fromType, FormatVersion to, byte[] existContent)
        {
            var (docInfo, value) = CreateNew(fromType, to, existContent);

            // The target provider's stream is disposed here after its bytes are read. A null
            // stream yields an empty array.
            using (var doc = value)
            {
                return (docInfo, doc == null ? Array.Empty<byte>() : doc.GetBytesFromStream());
            }
        }

        /// <inheritdoc />
        public string CreateFileName(FormatVersion fromType, FormatVersion to, string existFileName,
            string senderInn = null,
            string senderKpp = null, string iFnsNumber = null)
        {
            // With no existing name, a fresh one is built. A missing INN becomes ten zeros and a
            // missing KPP nine zeros. For example, a null INN and KPP "123456789" give the segment
            // "0000000000123456789".
            if (string.IsNullOrEmpty(existFileName))
            {
                return CreateFileName(to, string.IsNullOrEmpty(senderInn) ? new string('0', 10) : senderInn,
                    string.IsNullOrEmpty(senderKpp) ? new string('0', 9) : senderKpp,
                    string.IsNullOrEmpty(iFnsNumber) ? "" : iFnsNumber);
            }

            // With an existing name, only the pair ON_DOV502_XML and ON_DOVEL501_XML, in either
            // direction, is handled, by text replacement. Every other pair, including the same
            // format on both sides, ends in NotSupportedException.
            switch (fromType)
            {
                case FormatVersion.ON_DOV502_XML:
                {
                    if (to == FormatVersion.ON_DOVEL501_XML)
                    {
                        // Replaces every occurrence, for example "ON_DOV_a_b.xml" becomes
                        // "ON_DOVEL_a_b.xml".
                        return existFileName.Replace("ON_DOV", "ON_DOVEL");
                    }
                }
                    break;
                case FormatVersion.ON_DOVEL501_XML:
                {
                    if (to == FormatVersion.ON_DOV502_XML)
                    {
                        // For example, "ON_DOVEL_a_b.xml" becomes "ON_DOV_a_b.xml".
                        return existFileName.Replace("ON_DOVEL", "ON_DOV");
                    }
                }
                    break;
            }

            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public string CreateFileName(FormatVersion to, string senderInn, string senderKpp, string iFnsNumber)
        {
            // INN and KPP are joined without a separator into one segment of the name.
            string xxxx = senderInn + senderKpp;

            switch (to)
            {
                case FormatVersion.NONE:
                    // NONE has no name pattern and fails with a plain Exception. Values outside
                    // the listed cases fail with ArgumentOutOfRangeException.
                    throw new Exception("Создание имени не возможно!");

                case FormatVersion.ON_DOV502_REF:
                case FormatVersion.ON_DOV502_XML:
                    // ON_DOV502_REF shares the ON_DOV prefix. The name holds the inspection number
                    // twice, the INN and KPP segment, today's local date as yyyyMMdd and a new
                    // Guid, so repeated calls yield different names.
                    return $"ON_DOV_{iFnsNumber}_{iFnsNumber}_{xxxx}_{DateTime.Now:yyyyMMdd}_{Guid.NewGuid()}.xml";

                case FormatVersion.ON_DOVEL501_XML:
                    return $"ON_DOVEL_{iFnsNumber}_{iFnsNumber}_{xxxx}_{DateTime.Now:yyyyMMdd}_{Guid.NewGuid()}.xml";
                default:
                    throw new ArgumentOutOfRangeException(nameof(to), to, null);
            }
        }
    }
}
