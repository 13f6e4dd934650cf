/*
 * Loads power-of-attorney records stored as XML bytes and turns them into document info.
 * PrepareInfo decodes the bytes as windows-1251 and detects the format from the KND node through
 * DetectFormatVersion. It then hands the raw bytes to the provider the factory returns for that
 * format. Any failure becomes null: the list overload filters these out, while the single-id
 * overload returns the null to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Interface.Models;
using PoA.Interface.StorageAdapter;
using PoA.Mapper.Models.Const;

namespace PoA.Services.Impl
{
    public class PoAStorageAdapterInternal : IPoAStorageAdapterInternal
    {
        private readonly ILogger<PoAStorageAdapterInternal> _logger;
        private readonly IFormatProviderFactory _formatProviderFactory;
        private readonly IPowerOfAttorneyRepo _powerOfAttorneyRepo;

        public PoAStorageAdapterInternal(ILogger<PoAStorageAdapterInternal> logger, IFormatProviderFactory formatProviderFactory, IPowerOfAttorneyRepo powerOfAttorneyRepo)
        {
            _logger = logger;
            _formatProviderFactory = formatProviderFactory;
            _powerOfAttorneyRepo = powerOfAttorneyRepo;
        }

        /// <summary>
        /// A null or empty list returns an empty result without querying the repository.
        /// </summary>
        public async Task<List<IPoADocInfo>> DetectAndLoadFromXml(List<string> entryIds)
        {
            if (entryIds == null)
            {
                return new List<IPoADocInfo>();
            }

            if (entryIds.Count == 0)
            {
                return new List<IPoADocInfo>();
            }

            // Entries that fail to parse are dropped, so the result can be shorter than entryIds.
            return (await _powerOfAttorneyRepo.SelectByListOfId(entryIds)).Select(PrepareInfo).Where(preparedInfo => preparedInfo != null).ToList();
        }

        public async Task<IPoADocInfo> DetectAndLoadFromXml(string entryId)
        {
            // If no entry is found, reading FileXml in PrepareInfo throws inside its try block, so
            // this overload returns null.
            var dbEntry = await _powerOfAttorneyRepo.SelectById(entryId);
            return PrepareInfo(dbEntry);
        }

        public FormatVersion DetectFormatVersion(XmlDocument xmlDocument)
        {
            // Throws NotSupportedException when the node is missing or its text is empty.
            var kndNode = xmlDocument.SelectSingleNode(FnsXpathConst.KndNamespace);
            if (kndNode == null)
            {
                throw new NotSupportedException("Не удалось вытащить информацию по xpath [" + FnsXpathConst.KndNamespace + "]");
            }

            if (string.IsNullOrEmpty(kndNode.InnerText))
            {
                throw new NotSupportedException("Не удалось вытащить информацию по xpath потому что она там пустота [" + FnsXpathConst.KndNamespace + "]");
            }

            // Only these two KND codes are recognized; any other value throws.
            return kndNode.InnerText switch
            {
                //Доверенность от юр лица
                "1167005" => FormatVersion.Dov502,
                //Доверенность от юр лица передоверие
                "1166005" => FormatVersion.Dov502Ref,
                _ => throw new NotSupportedException("Не удалось определить тип доверенности с кнд [" + kndNode.InnerText + "]")
            };
        }

        public FormatVersion DetectFormatVersion(string xmlDocument)
        {
            var xmlDoc = new XmlDocument();
            // LoadXml throws XmlException on malformed input, and this overload does not catch it.
            xmlDoc.LoadXml(xmlDocument);

            return DetectFormatVersion(xmlDoc);
        }

        private IPoADocInfo PrepareInfo(PowerOfAttorneyDbEntry dbEntry)
        {
            try
            {
                var xmlDocument = CreateXmlDocument(dbEntry.FileXml);
                var formatType = DetectFormatVersion(xmlDocument);
                // The provider receives the raw bytes and parses them itself, separately from the
                // document built above.
                var info = _formatProviderFactory.LoadProvider(formatType).GetDocInfoFromFormat(dbEntry.FileXml);

                if (info == null)
                    return null;
                // The database id always replaces whatever Id the provider set.
                info.Id = dbEntry.Id;

                // DetectFormatVersion returns only these two formats, so every successfully
                // prepared entry ends with IsElectron set to false.
                if (formatType == FormatVersion.Dov502 || formatType == FormatVersion.Dov502Ref)
                {
                    info.IsElectron = false;
                }

                return info;
            }
            catch (Exception e)
            {
                // Any exception is logged and yields null, which the list overload then filters
                // out.
                _logger.LogError(e, "Ошибка при попытке преобразования!");
                return null;
            }
        }

        private XmlDocument CreateXmlDocument(byte[] loadBytes)
        {
            // An empty array throws here and is caught by PrepareInfo; a null array fails on
            // Length and is caught the same way.
            if (loadBytes.Length == 0)
                throw new Exception("Передан пустой массив для работы!");
            var xmlDocument = new XmlDocument();
            // LoadXml reads from a string, so the text is decoded as windows-1251 here, whatever
            // encoding the XML declaration names. On .NET Core and later, GetEncoding throws for
            // this code page unless CodePagesEncodingProvider has been registered.
            xmlDocument.LoadXml(Encoding.GetEncoding("windows-1251").GetString(loadBytes));
            return xmlDocument;
        }
    }
}
