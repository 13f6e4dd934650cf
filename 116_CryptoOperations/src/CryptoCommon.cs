/*
 * Performs the in-house signing and signature checks for every document of a package. The caller's
 * ITransInfo gives the package description and the input data. Each document's internal operation
 * type and sign format pick a call on the injected ICryptoOperations. Verification results are
 * written back to the document's CheckSignResult. A failure anywhere is logged and rethrown to the
 * caller, so the processing stops at the first failing document.
 */
using System;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.Input;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.PackageDesc;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CryptoOperations.Interfaces;
using CryptoOperations.Interfaces.Base;
using Logger.Interfaces;

namespace CryptoOperations
{
    /// <summary>
    /// Keeps no state of its own beyond the two injected services, so one instance can serve many
    /// calls.
    /// </summary>
    public class CryptoCommon : ICrypto
    {
        private readonly ILogger<CryptoCommon> _logger;
        private readonly ICryptoOperations _cryptoOperations;

        public CryptoCommon(ILogger<CryptoCommon> logger, ICryptoOperations cryptoOperations)
        {
            _logger = logger;
            _cryptoOperations = cryptoOperations;
        }
        /// <summary>
        /// точка вхлда в модуль работы с криптой...
        /// сравнивает положения состояния объекта 
        /// с определенными действиями
        /// </summary>
        /// <param name="transInfo">параметры операции</param>
        public void MakeCryptoOperation(ITransInfo transInfo)
        {
            _logger.LogTrace("Пришли в модуль работы с критой");
            try
            {
                // transInfo itself is not checked; a null transInfo raises a
                // NullReferenceException inside the try, which is logged and rethrown like any
                // other failure.
                OperatePackage(transInfo.PackageDesc, transInfo.InputTransInfo);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "При работе критографии произошла ошибка!");
                // A bare throw keeps the original stack trace, and the exit trace below is written
                // only when no exception occurred.
                throw;
            }
            _logger.LogTrace("Выходим из модуля работы к криптой");
        }

        /// <summary>
        /// Метод поиска признака использования внутренней критографии
        /// в настоящем документе. В случае если был обнаружен признак
        /// будут вызваны соответствующие методы класса 
        /// реализующего функционал внутренней критографии который
        /// является транзитным классом для целевой реализации
        /// </summary>
        /// <param name="packageDesc">описание пакета</param>
        private void OperatePackage(IPackageDesc packageDesc, IInputTransInfo transInfo)
        {
            //если ни одного документа нет то нет и криптографии
            if (packageDesc == null)
                return;

            foreach (var doc in packageDesc.PackageDocs)
            {
                // Any other operation type, and any sign format not matched below, does nothing,
                // so CheckSignResult keeps whatever value the document already had.
                switch (doc.InternalCryptoType)
                {
                    case TypeOfInternalCryptoOperation.CheckSign:
                        if (doc.SignFormat == SignFormat.Soap)
                        {
                            _logger.LogTrace("Необходимо проверить подпись Soap");
                            doc.CheckSignResult = _cryptoOperations.VerifySignSoapXml(doc);
                        }
                        else if (doc.SignFormat == SignFormat.DetachSoap)
                        {
                            _logger.LogTrace("Необходимо проверить подпись DetachSign");
                            // The detached format is handled only for verification; both signing
                            // branches below act only on Soap.
                            doc.CheckSignResult = _cryptoOperations.VerifySignDetachXml(doc);
                        }
                        break;
                    case TypeOfInternalCryptoOperation.SingDoc:
                        if (doc.SignFormat == SignFormat.Soap)
                        {
                            _logger.LogTrace("Необходимо выполнить подпись  Soap");
                            // The data to sign comes from the input's CryptoInfo, not from the
                            // document, and SignSoap returns nothing here, so any effect it has
                            // must be on doc.
                            _cryptoOperations.SignSoap(transInfo.CryptoInfo.DataForSignSoap, doc);
                        }
                        break;
                    case TypeOfInternalCryptoOperation.SingDocAndCheckSign:
                        if (doc.SignFormat == SignFormat.Soap)
                        {
                            _logger.LogTrace("Необходимо выполнить и проверить подпись Soap");
                            _cryptoOperations.SignSoap(transInfo.CryptoInfo.DataForSignSoap, doc);
                            // Verification runs after SignSoap has been given the same document,
                            // so the two calls must stay in this order.
                            doc.CheckSignResult = _cryptoOperations.VerifySignSoapXml(doc);
                        }
                        break;
                }
            }
        }
    }
}
