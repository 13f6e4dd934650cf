/*
 * Builds a PIN-request callback that the native library can call, and forwards each request to a
 * managed logon handler. The callback reads the native request struct and turns each certificate
 * pointer into an ICertInfo through createInfo. It then passes a RequestParams to OnPinCodeRequest
 * and writes any accepted PIN into the buffer that the native side supplied. When no handler is
 * given, FuncPinRequest stays null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Support.CertInfo;

namespace NativeLibs
{
    internal class TxCryptoNativeTokenLogon : ITxCryptoTokenLogon
    {
        public CryptoNativeDelegate.OnPinRequestCallback FuncPinRequest { get; }

        public TxCryptoNativeTokenLogon(
            ICrossCryptoTokenLogon crossCryptoLogon, 
            Func<IntPtr, ICertInfo> createInfo)
        {
            if (crossCryptoLogon is null)
                return;
            FuncPinRequest = (_, pParamsPtr, psPin) =>
            {
                var pParams = Marshal
                    .PtrToStructure<CryptoNativeDelegate.PinRequestParams>(pParamsPtr);
                var infoList = new List<ICertInfo>();
                // If createInfo is null, the certificate list stays empty even when nCertsCount is
                // greater than zero.
                if (createInfo != null)
                    for (int i = 0; i < pParams.nCertsCount; ++i)
                    {
                        // pCerts points to an array of pointers, so entry i lies i pointer-sizes
                        // in. For example, with 8-byte pointers, i = 2 is read at offset 16.
                        var ptr = Marshal.ReadIntPtr(pParams.pCerts, i * Marshal.SizeOf(pParams.pCerts));
                        infoList.Add(createInfo(ptr));
                    }
                var p = new RequestParams
                {
                    Type = CastTokenType(pParams.nTokenType),
                    Certificates = infoList,
                    WrongLastInput = pParams.bWrongLastInput,
                    MaxPinLen = pParams.nMaxPinLen,
                    InputTryLeft = pParams.nInputTryLeft,
                    MaxTryCount = pParams.nMaxTryCount
                };
                var result = crossCryptoLogon.OnPinCodeRequest(p);
                if (result.InputSuccess)
                {
                    // A PIN longer than the engine's limit is rejected, not truncated.
                    if (result.PinCode.Length > p.MaxPinLen)
                        return false;
                    // The accepted PIN is placed at the start of the buffer passed in by the
                    // native caller.
                    psPin.Insert(0, result.PinCode);
                }
                // When input fails, the callback returns false and leaves the buffer untouched.
                return result.InputSuccess;
            };
        }

        /// <summary>
        /// This is a plain numeric cast, so the values of the two enums must match one to one.
        /// </summary>
        private static TokenType CastTokenType(CryptoNativeDelegate.TokenType tokenType) => (TokenType)tokenType;
    }
}
