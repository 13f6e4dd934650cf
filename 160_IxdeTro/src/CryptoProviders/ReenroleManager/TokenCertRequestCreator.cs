/*
 * Creates a certificate request whose key pair is generated on a hardware token.
 * CreateCertificateRequest opens the token by slot and type, derives a container name from the
 * subject DN, and refuses to continue if a key with that id already exists. It then generates the
 * key pair and marshals the subject as OID/value string pairs and the extensions as name/value
 * string pairs into unmanaged pointer arrays for TokenCreateCSR. The encoded request bytes are
 * returned together with the container name, and every failure is logged and thrown as
 * IxdeTroException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Handles;
using Org.BouncyCastle.Utilities.Encoders;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Helper.Static;
using IxdeTro.Interface.Data.ReenroleManager;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model.ReenroleManager;
using IxdeTro.SignHashHelper;


namespace IxdeTro.CryptoProviders.ReenroleManager
{
    /// <summary>
    /// ??????????? ????????????? ?????? ?? ?????????? ?? ?????
    /// </summary>
    internal class TokenCertRequestCreator
    {
        /// <summary>
        /// Token type for which the email and country values are passed on without an IA5STRING or
        /// PRINTABLESTRING prefix.
        /// </summary>
        private const uint GostEccTokenType = 2;

        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;

        public TokenCertRequestCreator(ITxCryptoNativeApi cryptoNativeApi,
            ITxCryptoTokenLogon tokenLogon,
            ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }

        /// <summary>
        /// ???????? ?????????? ?? ??????????? ???????? ?????
        /// </summary>
        /// <param name="requestParams">?????????? ????????? ?? ??????????</param>
        public ShortCertRequestResult CreateCertificateRequest(TokenCertRequestParams requestParams)
        {
            // ?????????????? ?????????? ?? ?????
            var tInfo = new TokenInfo
            {
                SlotId = requestParams.TokenInfo.SlotId,
                TokenType = requestParams.TokenInfo.TokenType
            };
            //?????? ???????? ???? ????????? ?????????
            SafeCryptProvHandle cpProv = default;
            // The context is opened from the slot and token type alone; failure becomes
            // TxLocalContextNotFound carrying the native last error.
            if (!_cryptoNativeApi.TokenAcquireContext(ref cpProv,
                ref tInfo,
                _tokenLogon))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.TxLocalContextNotFound,
                    "Не удалось найти криптопровайдера, возможно не вставлен токен",
                    _cryptoNativeApi.GetLastError),
                    _logger);
            }
            using (cpProv)
            {
                // ???????? ???????
                var map = CertRequestHelper.ParseDn(requestParams.DN);
                // Both lookups pass alternative keys for one field; the two results form the
                // container name, which also serves as the key id searched and generated on the
                // token.
                var subjCN = CertRequestHelper.GetDnField(map, new[] { "SN", "2.5.4.4" });
                var subjINN = CertRequestHelper.GetDnField(map, new[] { "1.2.643.100.4", "1.2.643.3.131.1.1" });
                var containerName = CertRequestHelper.GenContainerNameByCnAndINN(subjCN, subjINN);
                // ???????? ?? ?????????? ? ?????? ?????????????????
                if (_cryptoNativeApi.TokenFindKeyById(cpProv, containerName))
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.TxSignFailed,
                        "Ключ с таким идентификатором (" + containerName + ") уже существует",
                        _cryptoNativeApi.GetLastError),
                        _logger);
                }
                // ??????? ?????????? ???? ? ???????????? ???????? ? ??????
                var cryptAlgId = ReenrollManagerHelper.KeyAlgorithmByCryptoProviderCategory(requestParams.LocalProvider, _logger);
                // The algorithm comes from the local provider category in the parameters, not from
                // the token type, and the new key is named by containerName.
                if (!_cryptoNativeApi.TokenGenerateKeyPair(cpProv,
                    cryptAlgId,
                    containerName,
                    out SafeKeyHandle prprivkey))
                {
                    throw LoggerHelper.LogException(
                        new IxdeTroException(ErrorCodes.TxLocalKeyPairGenerationFailed,
                            "Ошибка генерации ключевой пары",
                            _cryptoNativeApi.GetLastError),
                            _logger);
                }
                using (prprivkey)
                {
                    //?????? ???????? ????????? ????????? ?????? UTF8
                    var pDnList = CertRequestHelper.SplitDN(requestParams.DN, true);
                    for (var i = 0; i < pDnList.Count; i++)
                    {
                        var (oId, value) = pDnList[i];
                        // These OIDs get a NUMERICSTRING: prefix unless they already have one, so
                        // (1.2.643.100.4, 123) becomes (1.2.643.100.4, NUMERICSTRING:123) and
                        // never gets a second prefix.
                        if (oId == "1.2.643.100.3" ||
                            oId == "1.2.643.100.1" ||
                            oId == "1.2.643.3.131.1.1" ||
                            oId == "1.2.643.100.5" ||
                            oId == "1.2.643.3.141.1.1" ||
                            oId == "1.2.643.3.141.1.2" ||
                            oId == "1.2.643.100.4")
                        {
                            if (!value.StartsWith("NUMERICSTRING:"))
                                pDnList[i] = (oId, "NUMERICSTRING:" + value);
                        }
                        else if (oId == "1.2.840.113549.1.9.1" && requestParams.TokenInfo.TokenType != GostEccTokenType)
                        {
                            if (!value.StartsWith("IA5STRING:"))
                                pDnList[i] = (oId, "IA5STRING:" + value);
                        }
                        else if (oId == "2.5.4.6" && requestParams.TokenInfo.TokenType != GostEccTokenType && !value.StartsWith("PRINTABLESTRING:"))
                        {
                            pDnList[i] = (oId, "PRINTABLESTRING:" + value);
                        }
                    }

                    // Every unmanaged block below comes from deferCleanup, a using declaration
                    // disposed only when the method exits, so all pointers stay valid through
                    // TokenCreateCSR and the read of its result.
                    using var deferCleanup = new HeapBlockRetainer();
                    unsafe
                    {
                        // A flat array of 2 × pDnList.Count pointers holds each pair's OID and
                        // then its value, both in UTF-8. Three DN pairs give six pointers, which
                        // is 48 bytes with 8-byte pointers.
                        var rpszDNParam1 = deferCleanup.Alloc(Marshal.SizeOf(typeof(IntPtr)) * pDnList.Count * 2);
                        var rpszDNParam1Ptr = (IntPtr*)(void*)rpszDNParam1;
                        foreach (var (oId, value) in pDnList)
                        {
                            *rpszDNParam1Ptr++ = deferCleanup.AllocString(oId, System.Text.Encoding.UTF8);
                            *rpszDNParam1Ptr++ = deferCleanup.AllocString(value, System.Text.Encoding.UTF8);
                        }

                        // Extensions are stored as alternating name and value strings; the full
                        // string count, not the number of pairs, is later passed to
                        // TokenCreateCSR.
                        var pszOID = new List<string>();

                        //??????? ???????????? ???????? ???????????????

                        //??????????? ?????????? ??????? - ?????????? ??? ??????? ??????? ???? ????????? ????? DigitalSignature


                        //?????? keyUsage ??? ????? (?? ?? MS-MDE, ??? ????????) ????????? ????????????? ?? ??????? PUBKEY
                        //? ??? ?? ???????????? ????????? ????????? ???????, ????? ???????????? a4?y??/Ay??/Ay?? ?  preq
                        //0a4?y???2?????????????? ???????? KeyEncipherment, DataEncipherment, and/or KeyAgreement bit/0
                        //preq???2?????????????? KeyAgreement and/or DecipherOnly bits/0
                        //0Ay?????2?????????????? (????? KeyCertSign ? ????? CRLSign)/0
                        //POST(old)/Ay??/POST???2?????????????? KeyCertSign and/or CRLSign bit/0
                        //POST(new)/POST/Ay?????????3024  POST a4?y?? ?? ?????? ???????? ???????????? ???????/

                        //??? ???? ??? ??????????? ????????????? ??????????, ???? ?????? ??? ? -= ???? ???? =-??
                        //??? ????? ????? ? ??????????? ? ???????????? ???; ?.?. ???????? ?????????/??.??.????????????? ?? ????????????
                        //PS: ?? ????? ??? ???????????? RSA, ??.?.? ????????? ???????? ????? ??? ?????? ???.
                        if (!requestParams.EKU.Contains(','))
                        {
                            string append =
                                "ASN1:SEQUENCE:seq_sect\n" +
                                "[seq_sect]\n" +
                                "field1=OID:" + requestParams.EKU + "\n" +
                                "field2=INTEGER:1\n" +
                                "field3=INTEGER:0";

                            pszOID.Add("1.3.6.1.4.1.311.21.7"); //szOID_CERTIFICATE_TEMPLATE
                            pszOID.Add(append);
                        }
                        else
                        {
                            pszOID.Add("keyUsage");
                            pszOID.Add("digitalSignature,nonRepudiation,keyEncipherment,dataEncipherment");

                            pszOID.Add("extendedKeyUsage");
                            pszOID.Add(requestParams.EKU);
                        }


                        // IdentificationKind is turned into bytes with BitConverter and encoded
                        // natively. Its result is added to every request as a hex DER value under
                        // 1.2.643.100.114.
                        var identificationKindBytes = CertRequestHelper.CryptEncodeObject(_cryptoNativeApi, 65537, 27,
                            deferCleanup.AllocBytes(BitConverter.GetBytes(requestParams.IdentificationKind)),
                             "Не удалось закодировать объект IdentificationKind",
                                _logger);

                        var identificationKindEncodedObject = "DER:" + Hex.ToHexString(identificationKindBytes);

                        pszOID.Add("1.2.643.100.114");
                        pszOID.Add(identificationKindEncodedObject);


                        //?????? ??????
                        if (requestParams.AltNames?.Count > 0)
                        {
                            var altNameInfoBuf = CertRequestHelper.GetAltNameInfoBuf(_cryptoNativeApi, requestParams.AltNames, deferCleanup, _logger);//??????????? ???????????? encodeObj
                            pszOID.Add("2.5.29.17"); //SZOID_SUBJECT_ALT_NAME2
                            pszOID.Add("DER:" + Hex.ToHexString(altNameInfoBuf)); //??????? ????? Ascii ? ??????
                        }

                        //?????????? ? ????????? ?????? ???????????? ????????? ????????? ??? ???????
                        var ppszOIDParam = deferCleanup.Alloc(Marshal.SizeOf(typeof(IntPtr)) * pszOID.Count);
                        var ppszOIDParamPtr = (IntPtr*)(void*)ppszOIDParam;
                        foreach (var str in pszOID)
                        {
                            *ppszOIDParamPtr++ = deferCleanup.AllocAsciiString(str);
                        }

                        // ????????? ????? ???????? ?????
                        var ppBuf = IntPtr.Zero;
                        var pcbBuf = 0;
                        // The DN and extension counts are pointer counts; the pair between them is
                        // left as null and zero, and ppBuf and pcbBuf receive the encoded request
                        // and its length.
                        if (!_cryptoNativeApi.TokenCreateCSR(prprivkey,
                            rpszDNParam1,
                            pDnList.Count * 2,
                            IntPtr.Zero,
                            0,
                            ppszOIDParam,
                            pszOID.Count,
                            ref ppBuf,
                            ref pcbBuf))
                        {
                            throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.TxSignFailed,
                                "Ошибка создания запроса на сертификат",
                                _cryptoNativeApi.GetLastError),
                                _logger);
                        }
                        // ContainerName repeats the id on both sides of ||, so name N gives N||N;
                        // BdRequest is read as pcbBuf bytes from ppBuf.
                        return new ShortCertRequestResult
                        {
                            ContainerName = containerName + "||" + containerName,
                            BdRequest = ppBuf.GetByteFromPtr(pcbBuf)
                        };
                    }
                }
            }
        }
    }
}
