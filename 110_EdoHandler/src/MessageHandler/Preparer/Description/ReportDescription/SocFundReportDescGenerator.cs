/*
 * Builds support-description data for SocFund EFS reports. It combines the EFS report description
 * JSON from the main document's dictionary and the EFS report document from the container with the
 * send time and RNS. Both inputs are required: a missing one is logged and then thrown as an
 * exception, so no partial description is produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OnlineMK.Models.Out.Dict;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using EdoHandler.Regulations.Models.DescGenerator.Department.SocFund.Efs;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using EfsReportDescriptionModel = MK.Interface.Models.Impl.EfsReportDescription;
using PfrReportEfs = ZalneTro.Departments.PFR.DocFlow.ReportEfs;
using static MK.ResultAdapter.Const.MkFlagsConst;
using static MK.ResultAdapter.MkResultDtoDictionaryExtension;

namespace EdoHandler.MessageHandler.Preparer.Description.ReportDescription
{
    internal class SocFundReportDescGenerator : ITransactionSupportDescGenerator
    {
        private readonly ILogger<SocFundReportDescGenerator> _logger;
        public TransactionType SupportTransactionType => PfrReportEfs.TransactionType.ReportEfs;

        public SocFundReportDescGenerator(ILogger<SocFundReportDescGenerator> logger)
        {
            _logger = logger;
        }

        public object GenerateData(IContainer container, Dictionary mainDicDoc)
        {
            // The null-conditional makes a null dictionary behave like a missing key, so it
            // reaches the same error path.
            var efsReportStr = mainDicDoc?.FirstOrDefaultTx(EfsReportDescription);

            if (string.IsNullOrEmpty(efsReportStr))
            {
                _logger.LogError("Для отчета ЕФС отсутствует информация от МК по ключу " + EfsReportDescription);
                throw new Exception("Не удалось извлечь дополнительную информацию из отчета!");
            }

            // Only the first document of type ReportEfs is used; its original file name and
            // document id go into the result.
            var repEfs =
                container.Documents.FirstOrDefault(q =>
                    q.DocumentType == PfrReportEfs.DocumentType.ReportEfs);

            if (repEfs == null)
            {
                _logger.LogError("В контейнере не найден документ с ОтчетЕФС");
                throw new Exception("В контейнере не найден документ с ОтчетЕФС!");
            }

            // SendDate is the local time at generation. A malformed JSON string makes JsonConvert
            // throw from here.
            return new EfsReportSupportDesc
            {
                SendDate = DateTime.Now,
                EfsReportDesc = JsonConvert.DeserializeObject<List<EfsReportDescriptionModel>>(efsReportStr),
                Filename = repEfs.OriginalFileName,
                IdDocument = repEfs.IdDoc,
                Rns = mainDicDoc.FirstOrDefaultTx(RefPfrRns)
            };
        }
    }
}
