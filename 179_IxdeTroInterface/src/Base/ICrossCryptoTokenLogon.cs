using System;
using System.Collections.Generic;
using IxdeTro.Interface.Support.CertInfo;

namespace IxdeTro.Interface.Base
{
    /// <summary>
    /// Запрос PIN-кода токена у пользователя.
    /// </summary>
    public interface ICrossCryptoTokenLogon
    {
        Func<RequestParams, RequestResult> OnPinCodeRequest { get; }
    }

    public enum TokenType
    {
        Default = 0,
        Jacarta = 1
    }

    /// <summary>
    /// Что известно о запросе PIN: токен, сертификаты на нем и оставшиеся попытки.
    /// </summary>
    public class RequestParams
    {
        public TokenType Type { get; set; }

        public List<ICertInfo> Certificates { get; set; }

        public bool WrongLastInput { get; set; }

        public uint MaxPinLen { get; set; }

        public int InputTryLeft { get; set; }

        public int MaxTryCount { get; set; }
    }

    /// <summary>
    /// Ответ пользователя: без PIN-кода ввод считается отмененным.
    /// </summary>
    public class RequestResult
    {
        public RequestResult()
        {
        }

        public RequestResult(string pinCode)
        {
            PinCode = pinCode;
            InputSuccess = true;
        }

        public bool InputSuccess { get; }

        public string PinCode { get; }
    }
}
