/*
 * Certificate store access: finding one certificate by parameters, bytes or Base64, iterating
 * certificates through callbacks, and opening a named store at a location to pass its handle to an
 * action or a function. It also reads certificates or a store from an encoded message stream. Each
 * validator parameter, where present, defaults to null. LoadMsgAndGetMsgHandleToDecode takes an
 * optional content stream and a message type that defaults to 0, and its handle can then be given
 * to GetStoreHandleFromMsg.
 */
namespace IxdeTro.InternalInterfaces
{
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using Interface.Data;
    using Interface.Data.InternalAbstract;
    using Model;
    using NativeLibs.Interfaces.Handles;
    using Interface;

    internal interface IStoreHelper
    {
        X509CertificateTx GetX509Certificate2ByParam(ICertFindParam certFindParam, AdditionalCertParams additionalCertParams, IX509CertificateTx2Validator validator = null);

        X509CertificateTx GetX509Certificate2(byte[] byteArray);

        X509CertificateTx GetX509Certificate2(string base64str, IX509CertificateTx2Validator validator = null);

        void MakeIteratorX509CertByCert(AdditionalCertParams additionalCertParams, System.Action<X509CertificateTx> certAction, IX509CertificateTx2Validator validator = null);

        void MakeIteratorX509CertByStore(System.Action<X509CertificateTx> certAction, StoreHandle storeHandle, IX509CertificateTx2Validator validator = null);

        void StoreHandler(StoreLocation storeLocation, string nameOfStore, System.Action<StoreHandle> storeAction);

        TResult StoreHandlerFunc<TResult>(StoreLocation storeLocation, string nameOfStore, System.Func<StoreHandle, TResult> storeAction);

        IEnumerable<X509Certificate2Tx> GetCertsInfoFromStoreMsg(Stream msg, IX509CertificateTx2Validator validator = null);

        SafeCryptMsgHandle LoadMsgAndGetMsgHandleToDecode(Stream sign, Stream content = null, uint dwMsgType = 0u);

        StoreHandle GetStoreHandleFromMsg(SafeCryptMsgHandle msgHandle);
    }
}
