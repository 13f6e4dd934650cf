/*
 * Turns doc-flow parameters into a single-line XML report with a docflow root and hands it to the
 * stream provider. GenerateDoc maps the state to a status description and each input package to
 * the internal XML model, then serializes the model. GenerateResult registers the produced stream
 * and wraps its id, together with a file name derived from the doc-flow id, in the result. The
 * Parse overloads turn null or empty inputs into null, so the serializer leaves out the matching
 * elements and attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using CommonHandler.Interface.DocCircInfo;
using CommonHandler.Interface.DocCircInfo.Models;
using CommonHandler.Service.DocCircInfo.InternalModel;
using CommonHandler.Service.DocCircInfo.InternalModel.Enums;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Common.DocumentInfo;
using StreamProvider.Abstraction;
using IStreamProvider = StreamProvider.Abstraction.IStreamProvider;
using ZalneTro.Abstractions.Xml;

namespace CommonHandler.Service.DocCircInfo
{
    /// <summary>
    /// Сервис для работы с информацией о статусе документооборота
    /// </summary>
    public class DocCircInfoGenerator : IDocCircInfoGenerator
    {
        private readonly IStreamProvider _streamProvider;
        private readonly ILogger<DocCircInfoGenerator> _logger;
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

        public DocCircInfoGenerator(
            ILogger<DocCircInfoGenerator> logger,
            IStreamProvider streamProvider,
            IXmlWithCacheSerializer xmlWithCacheSerializer)
        {
            _logger = logger;
            _streamProvider = streamProvider;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
        }

        /// <summary>
        /// For DocFlowId "42" the report is named docflow_42.xml.
        /// </summary>
        public DocCircInfoResult GenerateDocCircInfo(DocCircInfoParams parameters)
        {
            return GenerateResult(GenerateDoc(parameters), parameters.DocFlowId);
        }

        /// <summary>
        /// Формирует информацию о статусе документооборота, возвращает выполненный результат.
        /// </summary>
        /// <param name="parameters">Входные параметры</param>
        /// <returns>Документ с информацией о статусе документооборота</returns>
        private Stream GenerateDoc(DocCircInfoParams parameters)
        {
            // Initializers run in the order written, so an unknown state throws before any package
            // is parsed.
            var docCircState = new DocCircStateModel()
            {
                Status = PrepareDocFlowStatus(parameters.DocFlowState),
                Package = LoadPackage(parameters)
            };
            // An empty prefix mapped to an empty namespace stops the serializer from adding
            // xmlns:xsi and xmlns:xsd to the root element.
            var nameSpaces = new XmlSerializerNamespaces();
            nameSpaces.Add("", "");
            // With no indentation and no XML declaration, the report is one line that starts
            // directly with the docflow element.
            return _xmlWithCacheSerializer.SerializeXml(
                docCircState,
                new XmlWriterSettings() {Indent = false, OmitXmlDeclaration = true},
                nameSpaces);
        }

        /// <summary>
        /// Загружает перечень входящих пакетов
        /// </summary>
        /// <returns>Перечень входящих пакетов</returns>
        private PackageInfo[] LoadPackage(DocCircInfoParams parameters)
        {
            // Package order is kept. An empty list yields a docflow with no package elements, and
            // a null list makes Select throw ArgumentNullException.
            return parameters.Packages.Select(ParsePackage).ToArray();
        }


        /// <summary>
        /// Парсинг пакета
        /// </summary>
        /// <param name="package">Пакет</param>
        /// <returns>Пакет в локальном представлении</returns>
        private PackageInfo ParsePackage(CommonHandler.Interface.DocCircInfo.Models.Package package)
        {
            // The Parse overload is picked by argument type: participant, document info, or
            // signature list.
            var res = new PackageInfo()
            {
                Title = package.Title,
                Sender = Parse(package.Sender),
                Receiver = Parse(package.Receiver),
                Document = Parse(package.MainDocInfo),
                SignatureInfo = Parse(package.SignInfos),
            };
            // Without a send date the attribute stays null and is left out; otherwise it is
            // written as day.month.year with 24-hour time and seconds.
            if (package.SendDate.HasValue)
            {
                res.SendDate = package.SendDate.Value.ToString("dd.MM.yyyy HH:mm:ss");
            }
            return res;
        }

        /// <summary>
        /// Парсинг участника
        /// </summary>
        /// <param name="data">Данные участника</param>
        /// <returns>Данные участника для пакета</returns>
        private ParticipantType Parse(Participant data)
        {
            // A null participant gives null, which drops the sender or receiver element. Missing
            // company info leaves name, Inn and kpp unset, while additional data is still mapped.
            if (data == null) return null;
            var result = new ParticipantType();
            if (data.CompanyInfo != null)
            {
                result.Kpp = data.CompanyInfo.Kpp;
                result.Inn = data.CompanyInfo.Inn;
                result.Name = data.CompanyInfo.Name;
            }
            result.AdditionalData = Parse(data.AdditionalData);
            return result;
        }

        /// <summary>
        /// Парсинг информации о документе
        /// </summary>
        /// <param name="docInfo">Информация о документе</param>
        /// <returns>Информация о документе в локальном представлении</returns>
        private DocumentType Parse(DocInfo docInfo)
        {
            if (docInfo == null) return null;
            var result = new DocumentType();
            // An empty file name stays null, so no empty fileName attribute is written.
            if (!string.IsNullOrEmpty(docInfo.FileName))
            {
                result.FileName = docInfo.FileName;
            }
            result.AdditionalData = Parse(docInfo.AdditionalData);
            return result;
        }

        private List<AdditionalDataType> Parse(Dictionary<string, string> data)
        {
            // Null or empty dictionaries return null rather than an empty list; entries keep the
            // dictionary's enumeration order, one additionalData element each.
            if (data != null && data.Any())
            {
                var list = new List<AdditionalDataType>(data.Count);
                foreach (var (key, value) in data)
                {
                    list.Add(new AdditionalDataType()
                    {
                        Name = key,
                        Value = value
                    });
                }

                return list;
            }

            return null;
        }

        /// <summary>
        /// Парсинг списка с информацией о сертификатах
        /// </summary>
        /// <param name="sourceSignInfos">Список с информацией о сертификатах</param>
        /// <returns>Список с информацией о сертификатах в локальном представлении</returns>
        private List<SignatureInfoType> Parse(List<SignInfo> sourceSignInfos)
        {
            // Null and empty lists both return null, so no signatureInfo elements appear.
            if (sourceSignInfos == null) return null;
            if (!sourceSignInfos.Any()) return null;
            var res = new List<SignatureInfoType>(sourceSignInfos.Count);
            foreach (var sourceSs in sourceSignInfos)
            {
                // A certificate counts as invalid only when NotAfter is strictly before the local
                // current time. A UTC signing time is converted to local time before formatting,
                // while local or unspecified values are formatted as stored. IsValid maps to
                // success or failure, so NotVerified is never produced here.
                res.Add(new()
                {
                    CertificateInfo = new()
                    {
                        Thumbprint = sourceSs.Thumbprint,
                        Status = sourceSs.NotAfter < DateTime.Now ? "недействителен" : "действителен",
                        Subject = sourceSs.Subject
                    },
                    Date = sourceSs.DateOfSign.HasValue
                        ? sourceSs.DateOfSign.Value.Kind != DateTimeKind.Utc
                            ? sourceSs.DateOfSign.Value.ToString("dd.MM.yyyy HH:mm:ss")
                            : sourceSs.DateOfSign.Value.ToLocalTime().ToString("dd.MM.yyyy HH:mm:ss")
                        : null,
                    Status = sourceSs.IsValid ? SignatureInfoTypeStatus.VerificationSuccess : SignatureInfoTypeStatus.VerificationFailed
                });
            }
            return res;
        }

        /// <summary>
        /// Подготавливает значение состояния документооборота
        /// </summary>
        /// <param name="state">Состояние документооборота</param>
        /// <returns>Состояние документооборота в локальном представлении</returns>
        private DocFlowStatusType PrepareDocFlowStatus(Common.Interfaces.Enums.DocFlowState state)
        {
            var result = new DocFlowStatusType();
            string text;
            // Only these four states are known; any other value throws
            // ArgumentOutOfRangeException. Result is never set, so only the description reaches
            // the output.
            switch (state)
            {
                case Common.Interfaces.Enums.DocFlowState.NotSetted:
                    text = "в процессе выполнения";
                    break;
                case Common.Interfaces.Enums.DocFlowState.ProcessedWithSuccess:
                    text = "завершен успешно";
                    break;
                case Common.Interfaces.Enums.DocFlowState.ProcessedWithError:
                    text = "завершен с ошибкой";
                    break;
                case Common.Interfaces.Enums.DocFlowState.ProcessedWithWarning:
                    text = "завершен с предупреждением";
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state), state, null);
            }

            // ProcessedWithError, for example, gives "Документооборот завершен с ошибкой".
            result.Description = $"Документооборот {text}";
            return result;
        }

        /// <summary>
        /// Обрабатывает результат генерации, формируя выходные данные
        /// </summary>
        /// <param name="resultContent">Поток со сгенерированным документом о статусе документооборота</param>
        /// <param name="docCircId">Идентификатор документооборота</param>
        /// <returns>Выходные данные</returns>
        private DocCircInfoResult GenerateResult(Stream resultContent, string docCircId)
        {
            _logger.LogTrace("Создаем результат работы создания документа о статусе ДО, чтобы передать его МК!");

            // A null id still concatenates, giving docflow_.xml.
            var fileName = "docflow_" + docCircId + ".xml";
            // The id returned by the provider serves as both ContentId and IdDocument. The result
            // is built with the same provider instance, and the identification codes below are
            // fixed values.
            var contentId = _streamProvider.Add(resultContent);

            return new DocCircInfoResult(_streamProvider)
            {
                FileName = fileName,
                ContentId = contentId,
                DocDesc = new Document
                {
                    FileName = fileName,
                    IdDocument = contentId,
                    IdentificationDocInfo = new IdentificationDocInfo
                    {
                        DepartmentTypeCode = 100,
                        DocCircTypeCode = 1,
                        DocTypeCode = 1
                    }
                }
            };
        }
    }
}
