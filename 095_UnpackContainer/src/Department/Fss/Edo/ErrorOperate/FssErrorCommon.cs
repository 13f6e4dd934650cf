/*
 * Entry point for unpacking an FSS error (FSSErr) container into a transaction. The constructor
 * registers each injected transaction preparer in an enum-keyed factory under its TypeOfTrans.
 * UnpackContainer validates the loosely typed package description and builds the typed one with
 * the format detector and the unzip folder. It stores the result on the transaction and only then
 * calls UnpackDoc, which reads the transaction type from that stored description to pick a
 * preparer. Any failure is logged and rethrown, and the closing trace is written only on success.
 */
namespace UnpackContainer.Department.Fss.Edo.ErrorOperate
{
  using System;
  using System.Collections.Generic;
  using global::Common.Interfaces.Impl.Factories;
  using global::Common.Interfaces.Interfaces.Factory;
  using global::CommonModule.Interfaces.CalcInfo;
  using global::CommonModule.Interfaces.CalcInfo.DataPreparator;
  using global::CommonModule.Interfaces.MsgInterfaces;
  using global::CommonModule.Reglament.Department.Fss;
  using global::CommonModule.Reglament.Department.Fss.Edo.ErrorFss;
  using global::FssXmlDecl;
  using global::Helper.Static.Serialization.Converter;
  using global::Logger.Interfaces;
  using global::UnpackContainer.Interfaces.Base;
  using global::UnpackContainer.Interfaces.Specials;

  /// <summary>
  /// Класс для распаковки файлов ФСС
  /// </summary>
  public class FssErrorCommon : ITypeOfEdoUnpacker<FssDocFlowType>
  {
    /// <summary>
    /// Transaction preparers keyed by ErrorFssTransType; it is filled in the constructor and only
    /// read by UnpackDoc.
    /// </summary>
    private readonly IBaseFactoryForEnum<ErrorFssTransType, IPrepareTrans<ErrorFssTransType>> _transErrorPreparer;
    private readonly ILogger<FssErrorCommon> _logger;
    private readonly IDataPreparer<FssXmlPackageDescription> _dataPreparer;
    /// <summary>
    /// тип распаковщика
    /// </summary>
    public FssDocFlowType TypeOfUnpacker => FssDocFlowType.FSSErr;
    
    /// <summary>
    /// конструктор
    /// </summary>
    public FssErrorCommon(ILogger<FssErrorCommon> logger, IDataPreparer<FssXmlPackageDescription> dataPreparer, IEnumerable<IPrepareTrans<ErrorFssTransType>> errorInfUnpacker)
    {
      _logger = logger;
      _dataPreparer = dataPreparer;
      _transErrorPreparer = new BaseFactoryForEnum<ErrorFssTransType, IPrepareTrans<ErrorFssTransType>>();
      foreach (var i in errorInfUnpacker)
      {
        _transErrorPreparer.AddInstance(i.TypeOfTrans, i);
      }
    }

    /// <summary>
    /// метод распаковки
    /// </summary>
    /// <param name="transInfo">по факту незаполненная транзака</param>
    /// <param name="pathToUnzipFolderWithDoc">путь до распакованного архива</param>
    /// <param name="formatDetector">детектор формата</param>
    /// <param name="packageDesc">описание пакеджа</param>
    public void UnpackContainer(ITransInfo transInfo, string pathToUnzipFolderWithDoc, IFormatDetector<FssDocFlowType> formatDetector, object packageDesc)
    {
      _logger.LogTrace("Начало распаковки " + TypeOfUnpacker.XmlEnumToString());
      try
      {
        // CheckThatObjIsNormalType checks the object argument before the build. The built
        // description must be assigned here, before UnpackDoc, because UnpackDoc reads
        // TransactionType from it.
        transInfo.PackageDesc = _dataPreparer.GetAllPackageDescByInputData<FssDocFlowType, ErrorFssTransType, ErrorFssDocType>(_dataPreparer.CheckThatObjIsNormalType(packageDesc), formatDetector, pathToUnzipFolderWithDoc);
        UnpackDoc(transInfo);
      }
      catch (Exception e)
      {
        _logger.LogError(e, "Ошибка при заполнении данных при распаковке ИзвещенияФСС!");
        throw;
      }
      _logger.LogTrace("Окончание распаковки " + TypeOfUnpacker.XmlEnumToString());
    }
    
    /// <summary>
    /// распаковка документов из опписания пакеджа
    /// </summary>
    /// <param name="transInfo">транзакция</param>
    public void UnpackDoc(ITransInfo transInfo) => _transErrorPreparer.GetInstance((ErrorFssTransType)transInfo.PackageDesc.TransactionType.TypeInCode).PrepareTransInfo(transInfo);
  }
}
