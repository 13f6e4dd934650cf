/*
 * Builds a notice transaction for FSS document flow with two documents: the requested notice
 * wrapped in a SOAP envelope, and a description file. The constructor indexes the injected
 * document builders and packaging settings by document type. Build creates the base transaction
 * and its package description. PrepareDoc then reads the RNS from the input keys, picks the
 * builder and settings for the single requested type, builds both documents and sets the SOAP
 * signing data. A failure in Build is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Interfaces.Interfaces.Factory;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Common.Interfaces.Impl.Factories;
using Helper.Static.Serialization;
using Helper.Static.Serialization.Converter;
using Logger.Interfaces;
using TransactionBuilder.DocInfoFillers.Support;
using TransactionBuilder.Dto;
using TransactionBuilder.Interfaces;
using TransactionBuilder.Interfaces.Base;
using TransactionBuilder.Interfaces.Dto.AppendData;
using TransactionBuilder.Interfaces.Filler;
using TransactionBuilder.Support;

namespace TransactionBuilder.Dep.Fss.SubNoticeFss
{
   /// <summary>
   /// Формирование транзакций извещения по ФСС
   /// </summary>
   public class SubNoticeFssTransBuilder : ITranDocBuilderForEdo<FssDocFlowType>
   {
      private readonly ILogger<SubNoticeFssTransBuilder> _logger;
      private readonly ITransPackageDescBuilder _transPackageDescBuilder;
      private readonly ISoapDataFiller _signSoapDataFiller;
      /// <summary>
      /// Both factories are keyed by document type. A builder and its packaging settings pair up
      /// when their TypeOf and TypeForOperate are equal.
      /// </summary>
      private readonly IBaseFactoryForEnum<SubNotifyFssDocType, IDocBuilder<SubNotifyFssDocType>> _docNotifyFssFiller;
      private readonly IBaseFactoryForEnum<SubNotifyFssDocType, IBaseDataForDoc<SubNotifyFssDocType>> _baseDataBuilder;
   
      public SubNoticeFssTransBuilder(
         ILogger<SubNoticeFssTransBuilder> logger,
         ITransPackageDescBuilder transPackageDescBuilder,
         ISoapDataFiller signSoapDataFiller,
         IEnumerable<IDocBuilder<SubNotifyFssDocType>> docBuilderForSubNotify,
         IEnumerable<IBaseDataForDoc<SubNotifyFssDocType>> baseDataForDocs)
      {
         _logger = logger;
         _transPackageDescBuilder = transPackageDescBuilder;
         _signSoapDataFiller = signSoapDataFiller;
         _docNotifyFssFiller = new BaseFactoryForEnum<SubNotifyFssDocType, IDocBuilder<SubNotifyFssDocType>>();
         _baseDataBuilder = new BaseFactoryForEnum<SubNotifyFssDocType, IBaseDataForDoc<SubNotifyFssDocType>>();
         // The factories are filled once here, and later lookups need every used type, including
         // SubNoticeFssDesc, to be registered.
         InitFactory(docBuilderForSubNotify, baseDataForDocs);
      }

      /// <inheritdoc />
      public FssDocFlowType TypeOfEdo => FssDocFlowType.SubNoticeEdoExchFss;

      /// <inheritdoc />
      public ITransInfo Build(ITransBuildInfo buildInfo)
      {
         try
         {
            _logger.LogTrace("Создаем базовое описание пакета для 6.1");
            var newTransInfo = BaseDataBuilder.BuildBaseTransInfo(buildInfo);
            newTransInfo.PackageDesc = _transPackageDescBuilder
               .BuildPackageDescForNew<FssDocFlowType, SubNotifyFssTransType>(buildInfo);
            // This must run after the package description exists, because PrepareDoc reads its
            // TransactionType and writes its PackageDocs.
            PrepareDoc(newTransInfo, buildInfo);
            return newTransInfo;
         }
         catch (Exception ex)
         {
            _logger.LogError(ex, "Ошибка при создании 6 эдо!");
            // After logging, throw; rethrows the original exception with its stack trace.
            throw;
         }
      }

      #region PrivateMethod
      
      #region InitFactory
      
      private void InitFactory(IEnumerable<IDocBuilder<SubNotifyFssDocType>> docBuilders, IEnumerable<IBaseDataForDoc<SubNotifyFssDocType>> baseDataForDocs)
      {
         foreach (var docBuilder in docBuilders)
         {
            _docNotifyFssFiller.AddInstance(docBuilder.TypeOf, docBuilder);
         }

         foreach (var baseDatum in baseDataForDocs)
         {
            _baseDataBuilder.AddInstance(baseDatum.TypeForOperate, baseDatum);
         }
      }
      #endregion

      #region SubxxxEDO
      /// <summary>
      ///  Подготавливаем документы для транзакции
      /// </summary>
      /// <param name="newTransInfo">подготовленная транзакция</param>
      /// <param name="buildInfo">Исходные данные для построения</param>
      /// <exception cref="Exception">Ошибка при подготовки пакета</exception>
      private void PrepareDoc(ITransInfo newTransInfo, ITransBuildInfo buildInfo)
      {
         _logger.LogTrace("Создаем документы для 6 ЭДО");
         // Checks run in order: a null list, then a count other than one, then a null single
         // entry, and each throws.
         if (buildInfo.DocsTypeForCreate == null)
         {
            throw new Exception("Не найдено данных для создания документов!");
         }

         var docCount = buildInfo.DocsTypeForCreate.Count();
         if (docCount  != 1)
         {
            throw new Exception($"Для создания передано неожиданное число документов [{docCount}]. Ожидался 1!");
         }
         
         var docDescData = buildInfo.DocsTypeForCreate.FirstOrDefault();
         if (docDescData == null)
         {
            throw new Exception("Не удалось получить информацию о документе, которая должна быть");
         }

         // The generic document type is cast to this flow's enum, and that value selects both the
         // builder and its packaging settings.
         var subData = (SubNotifyFssDocType)docDescData.DocType;
         
         var rns = GetRns(buildInfo);

         if (string.IsNullOrEmpty(rns))
         {
            throw new Exception("Данных по РНС не найдено");
         }
         // E.g. RNS 1234567890 gives body id RNS_1234567890. The same id goes into the envelope
         // body and into the SOAP signing data below.
         var idBody = "RNS_" + rns;
         var baseInfo = new SubUnSubBaseInfo
         {
            IdBody = idBody,
            Rns = rns
         };
        
         // The envelope builder receives the body id and RNS as input, and the original descriptor
         // supplies the source content.
         var mes = _docNotifyFssFiller.GetInstance(subData).GetFullDocInfo(baseInfo, _baseDataBuilder.GetInstance(subData),docDescData);
         
         // The main document comes first and the description second. The description records the
         // type's XML enum name as form name and the package's transaction type as transaction
         // name.
         newTransInfo.PackageDesc.PackageDocs = new List<IDoc>(2)
         {
            mes,
            CreateDocDesc(new SubNoticeFssDescData
            {
               DocTypeName = XmlSerialConverter.XmlEnumToString(subData),
               Rns = rns,
               TransName = newTransInfo.PackageDesc.TransactionType.Type,
            })
         };
         
        
         // Signing data is written to the new transaction. It uses the input's actor data with the
         // same body id and RNS as the envelope.
         newTransInfo.InputTransInfo.CryptoInfo.DataForSignSoap = SoapDataFillerSup.BuildSoapSignData(
            _signSoapDataFiller,
            buildInfo.InputTransInfo.CryptoInfo.DataAboutActor,
            idBody,
            new List<string> {rns});
      }


      /// <summary>
      /// Builds the description through the builder registered under SubNoticeFssDesc, with null as
      /// the descriptor. Errors are logged here, rethrown, and then logged again by Build.
      /// </summary>
      private IDoc CreateDocDesc(SubNoticeFssDescData subData)
      {
         try
         {
            _logger.LogTrace("Создаем файл описания для 6.1 ФСС");
            var dataForSubNoticeDesc = SubNotifyFssDocType.SubNoticeFssDesc;
            return _docNotifyFssFiller.GetInstance(dataForSubNoticeDesc).GetFullDocInfo(subData, _baseDataBuilder.GetInstance(dataForSubNoticeDesc),null);
         }
         catch (Exception ex)
         {
            _logger.LogError(ex, "Ошибка при создании файлов писание транзакции!");
            throw;
         }
         
      }

     
      #endregion

      /// <summary>
      /// Reads the RNS from the rnsRegNum input key and takes the first value. A missing
      /// dictionary, a missing key or an empty value list throws. A null or empty first value is
      /// returned and then rejected by PrepareDoc.
      /// </summary>
      private string GetRns(ITransBuildInfo transBuildInfo)
      {
         if (transBuildInfo.InputSupportInfo == null)
         {
            throw new Exception("Ожидалось наличие ключей для заполнения информации в пакете документов!");
         }

         if (transBuildInfo.InputSupportInfo.TryGetValue("rnsRegNum", out var rns) && rns.Any())
         {
            return rns.FirstOrDefault();
         }
         throw new Exception("По ключу rnsRegNum ожидались данные которых нет ");

      }
      #endregion

    
   }
}
