/*
 * Handles the sub-notification flow for FSS packages. UnpackContainer first builds
 * transInfo.PackageDesc from the raw description object through the data preparer, then UnpackDoc
 * hands it to the IPrepareTrans registered for the package's transaction type. The preparers come
 * from injection and are keyed by their TypeOfTrans once, in the constructor. PackageDesc must be
 * set before UnpackDoc runs, because UnpackDoc reads its TransactionType.
 */
using System;
using System.Collections.Generic;
using Common.Interfaces.Interfaces.Factory;
using CommonModule.Interfaces.CalcInfo;
using CommonModule.Interfaces.CalcInfo.DataPreparator;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Common.Interfaces.Impl.Factories;
using FssXmlDecl;
using Logger.Interfaces;
using UnpackContainer.Interfaces.Base;
using UnpackContainer.Interfaces.Specials;

namespace UnpackContainer.Department.Fss.Edo.SubNotifyFss;

/// <summary>
/// Обработка пакетов
/// </summary>
public class SubNotifyFssCommon : ITypeOfEdoUnpacker<FssDocFlowType>
{
    private readonly ILogger<SubNotifyFssCommon> _logger;
    private readonly IBaseFactoryForEnum<SubNotifyFssTransType, IPrepareTrans<SubNotifyFssTransType>>
        _prepreDocForReqMes; // подготовить документы в зависимости от типа документа
    private readonly IDataPreparer<FssXmlPackageDescription> _dataPreparer;
    
    public SubNotifyFssCommon(
        ILogger<SubNotifyFssCommon>logger,
        IEnumerable<IPrepareTrans<SubNotifyFssTransType>> prepareTranses,
        IDataPreparer<FssXmlPackageDescription> dataPreparer)
    {
        _logger = logger;
        _prepreDocForReqMes =
            new BaseFactoryForEnum<SubNotifyFssTransType, IPrepareTrans<SubNotifyFssTransType>>();
        _dataPreparer = dataPreparer;
        // The factory is filled once here, so preparers added to the injected collection later are
        // not seen.
        InitFactory(prepareTranses);
    }
    
    /// <summary>
    /// Добавляем возможности подготовки документов в зависимости от типа сообщения
    /// </summary>
    private void InitFactory(IEnumerable<IPrepareTrans<SubNotifyFssTransType>> prepareTranses)
    {
        foreach (var prepareTrans in prepareTranses)
        {
            // Each preparer is registered under its own TypeOfTrans. A transaction type with no
            // registered preparer cannot be dispatched in UnpackDoc.
            _prepreDocForReqMes.AddInstance(prepareTrans.TypeOfTrans, prepareTrans);
        }
    }

    /// <summary>
    /// FssCommonDisturb uses this key to select the unpacker. It matches
    /// SubNoticeFssFormatDetector.TypeOfEdo, so both are chosen for the same flow code.
    /// </summary>
    public FssDocFlowType TypeOfUnpacker => FssDocFlowType.SubNotify;

    /// <summary>
    /// Распаковываем контейнер зная что это пакет 6-ого формата
    /// </summary>
    public void UnpackContainer(ITransInfo transInfo, string pathToUnzipFolderWithDoc,
        IFormatDetector<FssDocFlowType> formatDetector, object packageDesc)
    {
        try
        {
            // packageDesc arrives as a plain object and goes through CheckThatObjIsNormalType
            // before use. The three type arguments name the flow, transaction and document enums,
            // and the detector and unzip folder are passed along with it.
            transInfo.PackageDesc = _dataPreparer
                .GetAllPackageDescByInputData<FssDocFlowType, SubNotifyFssTransType, SubNotifyFssDocType>(
                    _dataPreparer.CheckThatObjIsNormalType(packageDesc), formatDetector, pathToUnzipFolderWithDoc);
            
            UnpackDoc(transInfo);
        }
        catch (Exception e)
        {
            // The error is logged and then rethrown, so FssCommonDisturb logs it again with the
            // container name.
            _logger.LogError(e, "Ошибка при распаковке документа 6 ДО ФСС");
            throw;
        }
    }

    /// <summary>
    /// Распаковать документ
    /// </summary>
    /// <param name="transInfo"></param>
    public void UnpackDoc(ITransInfo transInfo)
    {
        // TypeInCode is cast to SubNotifyFssTransType to choose the preparer. For example, a
        // DeliveryRecNotFssConfOrOperator package reaches DeliveryReceiptNotFssConfOperator, which
        // runs the shared PrepareTransInfo over every document.
        _prepreDocForReqMes.GetInstance((SubNotifyFssTransType)transInfo.PackageDesc.TransactionType.TypeInCode)
            .PrepareTransInfo(transInfo);
    }
}
