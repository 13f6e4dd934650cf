using System;
using System.Net;

namespace ApiContract.Common.Exc
{
    /// <summary>
    /// 自定义异常类型
    /// </summary>
    public class CustomException : Exception
    {
        /// <summary>
        /// All three properties are get-only, so they are fixed once a constructor returns.
        /// </summary>
        public System.Net.HttpStatusCode HttpCode { get; }
        public string SupportText { get; }

        /// <summary>
        /// 错误Code
        /// </summary>
        public int ErroCode { get; }

        /// <summary>
        /// 初始化一个异常实例
        /// </summary>
        /// <param name="message">错误信息</param>
        /// <param name="httpCode">返回给客户端的错误码</param>
        /// <param name="errorCode">自定义异常</param>
        public CustomException(string message, HttpStatusCode httpCode, int errorCode) : base(message)
        {
            // SupportText stays null with this overload.
            this.HttpCode = httpCode;
            this.ErroCode = errorCode;
        }

        /// <summary>
        /// 初始化一个异常实例
        /// </summary>
        /// <param name="message">错误信息</param>
        /// <param name="httpCode">返回给客户端的错误码</param>
        /// <param name="supportText">自定义文本，可以在业务端弹窗提示，也可以写在文本里</param>
        public CustomException(string message, HttpStatusCode httpCode, string supportText) : base(message)
        {
            // ErroCode keeps its default of 0 with this overload, the same value ResponseBase uses
            // for success.
            this.HttpCode = httpCode;
            this.SupportText = supportText;
        }

        /// <summary>
        /// 初始化一个异常实例
        /// </summary>
        /// <param name="message">错误信息</param>
        /// <param name="httpCode">返回给客户端的错误码</param>
        /// <param name="supportText">自定义文本，可以在业务端弹窗提示，也可以写在文本里</param>
        /// <param name="erroCode">自定义错误Code</param>
        public CustomException(string message, HttpStatusCode httpCode, string supportText, int erroCode) : base(message)
        {
            // The only overload that sets all three properties; message goes to the base Message.
            this.HttpCode = httpCode;
            this.SupportText = supportText;
            ErroCode = erroCode;
        }
    }
}
