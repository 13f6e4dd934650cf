/*
 * Unpacks a request-message container for the FSS document flow. UnpackContainer asks the data
 * preparer to build the package description from the raw package object, the format detector and
 * the unzip folder. It then hands the transaction to the preparator registered for its transaction
 * type, and finally derives an rnsRegNum entry from the recipient identifier. Preparators are
 * collected from the injected sequence into an enum-keyed factory once, in the constructor.
 * Failures while building or preparing are logged and rethrown; failures in the rnsRegNum step are
 * only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Interfaces.Interfaces.Factory;
using CommonModule.Interfaces.CalcInfo;
using CommonModule.Interfaces.CalcInfo.DataPreparator;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.ReqMesFss;
using Logger.Interfaces;
using UnpackContainer.Interfaces.Base;
using UnpackContainer.Interfaces.Specials;
using FssXmlDecl;
using Common.Interfaces.Impl.Factories;
using CommonModule.Interfaces.PackageDesc.Common;

namespace UnpackContainer.Department.Fss.Edo.ReqMesFss
{
    public class ReqMesFssCommon: ITypeOfEdoUnpacker<FssDocFlowType>
    {
        public ReqMesFssCommon(ILogger<ReqMesFssCommon> logger, IEnumerable<IPrepareTrans<ReqMesFssTransType>> reqMessDocPreparator, IDataPreparer<FssXmlPackageDescription> dataPreparer)
        {
            _logger = logger;
            _dataPreparer = dataPreparer;
            // The factory has to exist before InitFactory fills it, so this assignment stays ahead
            // of the call.
            _prepreDocForReqMes = new BaseFactoryForEnum<ReqMesFssTransType, IPrepareTrans<ReqMesFssTransType>>();
            InitFactory(reqMessDocPreparator);
        }

        #region Поля
        private readonly ILogger<ReqMesFssCommon> _logger;
        private readonly IBaseFactoryForEnum<ReqMesFssTransType, IPrepareTrans<ReqMesFssTransType>> _prepreDocForReqMes;
        private readonly IDataPreparer<FssXmlPackageDescription> _dataPreparer;
        #endregion

        #region Init
        private void InitFactory(IEnumerable<IPrepareTrans<ReqMesFssTransType>> reqMesDocPreparator)
        {
            foreach (var unpacker in reqMesDocPreparator.ToList())
            {
                // Each preparator is registered under the transaction type it reports itself,
                // which is the key UnpackDoc later looks up.
                _prepreDocForReqMes.AddInstance(unpacker.TypeOfTrans,unpacker);
            }
        }

        #endregion
        #region Реализация 
        public FssDocFlowType TypeOfUnpacker => FssDocFlowType.RequestMessageFss;
        public void UnpackContainer(ITransInfo transInfo, string pathToUnzipFolderWithDoc, IFormatDetector<FssDocFlowType> formatDetector, object packageDesc)
        {
            try
            {
                // PackageDesc is assigned before UnpackDoc and PrepareRnsInfo run, since both read
                // it back from transInfo.
                transInfo.PackageDesc = _dataPreparer.GetAllPackageDescByInputData<FssDocFlowType, ReqMesFssTransType, ReqMesFssDocType>(
                    _dataPreparer.CheckThatObjIsNormalType(packageDesc),
                    formatDetector,
                    pathToUnzipFolderWithDoc);
                UnpackDoc(transInfo);
                PrepareRnsInfo(transInfo.PackageDesc);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при заполнении данных при распаковке ЗапросСообщенияФСС");
                throw;
            }
        }

        public void UnpackDoc(ITransInfo transInfo)
        {
            // The numeric code of the transaction type is cast to ReqMesFssTransType to pick the
            // preparator, which then fills the rest of transInfo.
            _prepreDocForReqMes
                .GetInstance((ReqMesFssTransType)transInfo.PackageDesc.TransactionType.TypeInCode)
                .PrepareTransInfo(transInfo);
        }

        private void PrepareRnsInfo(IPackageDesc packageDesc)
        {
            try
            {
                if (packageDesc.Recepient == null)
                {
                    _logger.LogWarn("Данных по получателю не найдено!");
                    return;
                }

                if (string.IsNullOrEmpty(packageDesc.Recepient.Identifier))
                {
                    _logger.LogWarn("Данных по идентификатору получателя не найдено!");
                    return;
                }

                if (packageDesc.CommonPackageExtrData == null)
                {
                    packageDesc.CommonPackageExtrData = new Dictionary<string, List<string>>();
                }
                // An rnsRegNum list that already exists and is non-empty is kept, and the value
                // derived below is not written.
                if (packageDesc.CommonPackageExtrData.ContainsKey("rnsRegNum") && packageDesc.CommonPackageExtrData["rnsRegNum"].Any())
                {
                    return;
                }

                // commaIndex is the position of the last dot in the identifier, and everything
                // after it becomes the value; for example, "abc.123" yields "123".
                int commaIndex = packageDesc.Recepient.Identifier.LastIndexOf(".", StringComparison.Ordinal);
                if (commaIndex < 0)
                {
                    _logger.LogWarn("Не найдено информации о точки в разделение идентификатора получателя! ");
                    return;
                }

                // An identifier ending in a dot gives an empty string here, and that empty string
                // is still stored.
                packageDesc.CommonPackageExtrData.Add("rnsRegNum", new List<string> {packageDesc.Recepient.Identifier.Substring(commaIndex + 1)} );
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so a failure here leaves the already
                // prepared package in place.
                _logger.LogError(e, "Ошибка при получении информации о рнс!");
            }
        }

        #endregion
    }
}
