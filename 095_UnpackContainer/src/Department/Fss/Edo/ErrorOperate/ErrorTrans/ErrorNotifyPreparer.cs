/*
 * Prepares each document of an FSS FormF error transaction by passing it to the preparer
 * registered for its document type. The constructor fills an enum-keyed factory from the injected
 * IPrepareDoc preparers, using each one's TypeOfDoc as its key. PrepareTransInfo walks
 * PackageDesc.PackageDocs in order and picks a preparer by DocType.TypeInCode. The first document
 * that throws stops the walk, and the exception is logged with the transaction type and rethrown.
 */
namespace UnpackContainer.Department.Fss.Edo.ErrorOperate.ErrorTrans
{
    using System;
    using System.Collections.Generic;
    using Common.Interfaces.Impl.Factories;
    using Common.Interfaces.Interfaces.Factory;
    using CommonModule.Interfaces.MsgInterfaces;
    using global::CommonModule.Reglament.Department.Fss.Edo.ErrorFss;
    using global::Helper.Static.Serialization.Converter;
    using Logger.Interfaces;
    using UnpackContainer.Interfaces.Specials;

    /// <summary>
    /// класс содержит методы для подготовки
    /// транзакции с информацией об ошибке ФСС
    /// </summary>
    public class ErrorNotifyPreparer : IPrepareTrans<ErrorFssTransType>
    {
        private readonly ILogger<ErrorNotifyPreparer> _logger;
        /// <summary>
        /// Document preparers keyed by ErrorFssDocType; it is filled once in the constructor and
        /// only read afterwards.
        /// </summary>
        private readonly IBaseFactoryForEnum<ErrorFssDocType, IPrepareDoc<ErrorFssDocType>> _erroDocPreparator;

        /// <summary>
        /// конструктор класса
        /// </summary>
        /// <param name="logger">Логгер</param>
        /// <param name="prepareDocs"></param>
        public ErrorNotifyPreparer(ILogger<ErrorNotifyPreparer> logger, IEnumerable<IPrepareDoc<ErrorFssDocType>> prepareDocs)
        {
            _logger = logger;
            _erroDocPreparator = new BaseFactoryForEnum<ErrorFssDocType, IPrepareDoc<ErrorFssDocType>>();
            InitFactory(prepareDocs);
        }

        private void InitFactory(IEnumerable<IPrepareDoc<ErrorFssDocType>> prepareDocs)
        {
            foreach (var i in prepareDocs)
            {
                _erroDocPreparator.AddInstance(i.TypeOfDoc, i);
            }
        }
        
        /// <summary>
        /// тип транзакции, которая подготавливается
        /// </summary>
        public ErrorFssTransType TypeOfTrans => ErrorFssTransType.FormF;
        
        /// <inheritdoc cref="IPrepareTrans{ErrorFssTransType}.PrepareTransInfo(ITransInfo)"/>
        public void PrepareTransInfo(ITransInfo transInfo)
        {
            try
            {
                foreach (var doc in transInfo.PackageDesc.PackageDocs)
                {
                    // TypeInCode is cast directly to ErrorFssDocType, so its numeric value must
                    // match an enum member that has a registered preparer.
                    _erroDocPreparator.GetInstance((ErrorFssDocType)doc.DocType.TypeInCode).PrepareDocInfo(doc);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Ошибка при распаковке транзакции [{TypeOfTrans.XmlEnumToString()}]");
                throw;
            }
        }
    }
}
