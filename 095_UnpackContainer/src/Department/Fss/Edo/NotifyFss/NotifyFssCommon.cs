/*
 * Unpacks an FSS non-financial notification container. UnpackContainer builds the package
 * description through the data preparer and the format detector. It then hands the description to
 * the preparer registered for its transaction type, and finally post-processes the documents to
 * record a package-level NeedConfirm flag. At construction the caller's preparers are collected
 * into an enum-keyed factory, each under its own TypeOfTrans. UnpackDoc reads
 * transInfo.PackageDesc, so the description must already be assigned, as UnpackContainer does
 * first.
 */
namespace UnpackContainer.Department.Fss.Edo.NotifyFss {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Interfaces.Impl.Factories;
    using Common.Interfaces.Interfaces.Factory;
    using CommonModule.Interfaces.CalcInfo;
    using CommonModule.Interfaces.CalcInfo.DataPreparator;
    using CommonModule.Interfaces.MsgInterfaces;
    using CommonModule.Interfaces.PackageDesc;
    using CommonModule.Reglament.Department.Fss;
    using CommonModule.Reglament.Department.Fss.Edo.NotifyFss;
    using FileProvider.Interfaces;
    using FssXmlDecl;
    using Helper.Static.Serialization.Converter;
    using Logger.Interfaces;
    using UnpackContainer.Interfaces.Base;
    using UnpackContainer.Interfaces.Specials;

    public class NotifyFssCommon : ITypeOfEdoUnpacker<FssDocFlowType> {
        private readonly IFileProvider _fileProvider;

        private readonly ILogger<NotifyFssCommon> _logger;
        private readonly IDataPreparer<FssXmlPackageDescription> _dataPreparer;

        /// <summary>
        /// Maps each NotifyFssTransType to its preparer and is filled once by InitFactory during
        /// construction.
        /// </summary>
        private readonly IBaseFactoryForEnum<NotifyFssTransType, IPrepareTrans<NotifyFssTransType>> _prepareDocFoNotify;

        /// <summary>
        /// Document type codes for which the package does not ask for confirmation; it is set by
        /// InitNotNeedConfirmCollection and read only by PostProcessDocs.
        /// </summary>
        private IEnumerable<int> _notNeedConfirm;

        public NotifyFssCommon(IFileProvider fileProvider, ILogger<NotifyFssCommon> logger,
            IEnumerable<IPrepareTrans<NotifyFssTransType>> pvsoPrepareDocs,  IDataPreparer<FssXmlPackageDescription> dataPreparer) {
            _fileProvider = fileProvider;
            _logger = logger;
            _dataPreparer = dataPreparer;
            _prepareDocFoNotify = new BaseFactoryForEnum<NotifyFssTransType, IPrepareTrans<NotifyFssTransType>>();
            InitFactory(pvsoPrepareDocs);
            InitNotNeedConfirmCollection();
        }

        public FssDocFlowType TypeOfUnpacker => FssDocFlowType.FssNonFinancial;

        public void UnpackContainer(ITransInfo transInfo, string pathToUnzipFolderWithDoc, IFormatDetector<FssDocFlowType> formatDetector, object packageDesc) {
            _logger.LogTrace(
                $"Начало распаковки {XmlSerialConverter.XmlEnumToString(TypeOfUnpacker)}");

            try {
                // The description must be assigned before UnpackDoc, which reads its transaction
                // type, and before PostProcessDocs, which reads its documents.
                transInfo.PackageDesc = _dataPreparer.GetAllPackageDescByInputData<FssDocFlowType, NotifyFssTransType, NotifyFssDocType>(
                _dataPreparer.CheckThatObjIsNormalType(packageDesc), formatDetector, pathToUnzipFolderWithDoc);

                UnpackDoc(transInfo);

                PostProcessDocs(transInfo.PackageDesc);
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Ошибка при заполнении даных при распаковке ИзвещенияФСС!");
                throw;
            }

            _logger.LogTrace(
                $"Окончание распаковки {XmlSerialConverter.XmlEnumToString(TypeOfUnpacker)}");
        }

        public void UnpackDoc(ITransInfo transInfo) {
            // The transaction type code is cast straight to NotifyFssTransType, so it must match a
            // member for which a preparer was registered.
            _prepareDocFoNotify.GetInstance((NotifyFssTransType) transInfo.PackageDesc.TransactionType.TypeInCode)
                .PrepareTransInfo(transInfo);
        }

        private void InitFactory(IEnumerable<IPrepareTrans<NotifyFssTransType>> pvsoPrepareDocs) {
            // Keys come from each injected preparer's own TypeOfTrans, so the set of supported
            // transactions is decided by the injected services.
            foreach (var docService in pvsoPrepareDocs) _prepareDocFoNotify.AddInstance(docService.TypeOfTrans, docService);
        }

        private void InitNotNeedConfirmCollection() {
            _notNeedConfirm = new List<int> {
                3,
                7,
                8,
                9,
                10,
            };
        }

        private void PostProcessDocs(IPackageDesc packageDesc) {
            // A missing description or an empty document list leaves CommonPackageExtrData
            // untouched.
            if (packageDesc?.PackageDocs == null || !packageDesc.PackageDocs.Any()) {
                _logger.LogInfo("Отсутствует описание контейнера, пропускаем постобработку документов!");
                return;
            }

            // Only the Notify transaction gets the flag; every other transaction type returns here
            // after logging.
            if (packageDesc.TransactionType.TypeInCode != (int) NotifyFssTransType.Notify) {
                _logger.LogInfo("На постобработку пришла транзакция не ИзвещениеФСС!");
                return;
            }

            // True when any document already has a NeedConfirm entry in its extracted data, as
            // PrepareTransNotify adds when the SEDO result asks for confirmation; in that case the
            // package flag is "1" whatever the document types.
            var useDefaultNeedConfirm = packageDesc.PackageDocs.Select(q => q.ExtracktData)
                .Any(q => q != null
                          && q.Any()
                          && q.ContainsKey(Common.ExtraKeys.NeedConfirm));

            string needConfirm;

            if (useDefaultNeedConfirm) {
                needConfirm = "1";
            }
            else {
                // The flag is "0" if at least one document type code is in _notNeedConfirm,
                // otherwise "1"; for example, type codes {2, 7} give "0" because 7 is listed,
                // while codes {1, 2} give "1".
                needConfirm = packageDesc.PackageDocs
                    .Select(q => q.DocType.TypeInCode)
                    .Intersect(_notNeedConfirm).Any()
                    ? "0"
                    : "1";
            }

            // PrepareTransNotify replaces this dictionary with an empty one, so on the Notify path
            // it is normally present and has no NeedConfirm key yet.
            if (packageDesc.CommonPackageExtrData == null) {
                packageDesc.CommonPackageExtrData = new Dictionary<string, List<string>>();
            }

            // Add throws on a key that is already present, so this step relies on nothing earlier
            // having written NeedConfirm at package level.
            packageDesc.CommonPackageExtrData.Add(Common.ExtraKeys.NeedConfirm, new List<string> {needConfirm});
        }
    }
}
