using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;
using System.Collections.Generic;
using System.IO;

namespace CryptoOperations.Interface.Base
{
    /// <summary>
    /// There are three families of checks, and each comes in four overloads: plain, with a list of
    /// certificate lookup hints, with context settings, and with both. The first family takes the
    /// content and the signature as two separate streams. The second takes a CheckSignFmt and a
    /// single stream, so Attach, Soap and Xml share one entry point. For Soap and Xml, CheckSignFmt
    /// describes one contiguous enclosed signature per call. A file carrying both a SOAP and an XML
    /// signature must have them separated and checked in turn. The third family, CheckSignByHash,
    /// checks a detached signature against a ready hash byte array instead of the content itself.
    /// Every overload returns an ICheckSgnInfo. Per that type's own description, IsOk only means at
    /// least one signature was found. Validity must be read per signature from SignsInfo.
    /// </summary>
    public interface ICryptoOperationsCheckSign
    {
        /// <summary>
        ///  Проверить подпись (формат соответствует CAdES BES, Attach)
        /// </summary>
        /// <param name="content">контент сообщения</param>
        /// <param name="sgnContent">подпись</param>
        /// <returns></returns>
        ICheckSgnInfo CheckSign(Stream content, Stream sgnContent);


        /// <summary>
        ///  Проверить подпись (формат соответствует CAdES BES, Attach, присоединенный), 
        /// с дополнительным классом для задания адрессной информации об искомом сертификате
        /// </summary>
        /// <param name="content">контент сообщения</param>
        /// <param name="sgnContent">подпись</param>
        /// <param name="certAdditionalInf">информация об искомом сертификате</param>
        /// <returns></returns>
        ICheckSgnInfo CheckSign(Stream content, Stream sgnContent, IEnumerable<ICertFindParam> certAdditionalInf);

        /// <summary>
        ///  Проверить подпись (формат соответствует CAdES BES, Attach, присоединенный), 
        /// с дополнительным классом для задания параметров криптографического контекста
        /// </summary>
        /// <param name="content">контент сообщения</param>
        /// <param name="sgnContent">подпись</param>
        /// <param name="additionalCertParams">дополнительные параметры контекста</param>
        /// <returns></returns>
        ICheckSgnInfo CheckSign(Stream content, Stream sgnContent, IAdditCryptoParam additionalCertParams);

        /// <summary>
        ///   Проверить подпись (формат соответствует CAdES BES, Attach, присоединенный), 
        /// с дополнительным классом для задания адрессной информации об искомом сертификате
        /// и с дополнительным классом для задания параметров криптографического контекста
        /// </summary>
        /// <param name="content">контент сообщения</param>
        /// <param name="sgnContent">подпись</param>
        /// <param name="certAdditionalInf">информация об искомом сертификате</param>
        /// <param name="additionalCertParams">дополнительные параметры контекста</param>
        /// <returns></returns>
        ICheckSgnInfo CheckSign(Stream content, Stream sgnContent, IEnumerable<ICertFindParam> certAdditionalInf, IAdditCryptoParam additionalCertParams);

        /// <summary>
        /// Проверить подпись (формат соответствует CAdES BES, Attach, присоединенный, с поддержкой Soap или xml)
        /// </summary>
        ICheckSgnInfo CheckSign(CheckSignFmt checkSignFmt, Stream signInfo);


        /// <summary>
        /// Проверить подпись (формат соответствует CAdES BES, Attach, присоединенный, с поддержкой Soap или xml), 
        /// с дополнительным классом для задания адрессной информации об искомом сертификате
        /// </summary>
        ICheckSgnInfo CheckSign(CheckSignFmt checkSignFmt, Stream signInfo, IEnumerable<ICertFindParam> certAdditionalInf);


        /// <summary>
        /// Проверить подпись (формат соответствует CAdES BES, Attach, присоединенный, с поддержкой Soap или xml), 
        /// с дополнительным классом для задания параметров криптографического контекста
        /// </summary>
        /// <param name="checkSignFmt"></param>
        /// <param name="signInfo"></param>
        /// <param name="additCryptoParams"></param>
        /// <returns></returns>
        public ICheckSgnInfo CheckSign(CheckSignFmt checkSignFmt, Stream signInfo, IAdditCryptoParam additCryptoParams);


        /// <summary>
        /// Проверить подпись (формат соответствует CAdES BES, Attach, присоединенный, с поддержкой Soap или xml), 
        /// с дополнительным классом для задания адрессной информации об искомом сертификате
        ///  и с дополнительным классом для задания параметров криптографического контекста
        /// </summary>
        /// <param name="checkSignFmt"></param>
        /// <param name="signInfo"></param>
        /// <param name="certAdditionalInf"></param>
        /// <param name="additCryptoParams"></param>
        /// <returns></returns>
        public ICheckSgnInfo CheckSign(CheckSignFmt checkSignFmt, Stream signInfo, IEnumerable<ICertFindParam> certAdditionalInf, IAdditCryptoParam additCryptoParams);
   
        
        /// <summary>
        /// Проверить подпись, созданную на основе отделенной подписи (Detached) по хэшу контента.
        /// </summary>
        ICheckSgnInfo CheckSignByHash(byte[] hash, Stream sgnContent);
        
        /// <summary>
        /// Проверить подпись, созданную на основе отделенной подписи (Detached) по хэшу контента,
        ///  с дополнительным классом для задания адрессной информации об искомом сертификате
        /// </summary>
        ICheckSgnInfo CheckSignByHash(byte[] hash, Stream sgnContent, IEnumerable<ICertFindParam> certAdditionalInf);
        
        /// <summary>
        /// Проверить подпись, созданную на основе отделенной подписи (Detached) по хэшу контента,
        ///  с дополнительным классом для задания параметров криптографического контекста
        /// </summary>
        ICheckSgnInfo CheckSignByHash(byte[] hash, Stream sgnContent, IAdditCryptoParam additCryptoParams);

        /// <summary>
        /// Проверить подпись, созданную на основе отделенной подписи (Detached) по хэшу контента, 
        /// с дополнительным классом для задания адрессной информации об искомом сертификате 
        ///  и с дополнительным классом для задания параметров криптографического контекста
        /// </summary>
        ICheckSgnInfo CheckSignByHash(byte[] hash, Stream sgnContent, IEnumerable<ICertFindParam> certAdditionalInf, IAdditCryptoParam additCryptoParams);
    }
}
