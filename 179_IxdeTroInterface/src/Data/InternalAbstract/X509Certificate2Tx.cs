using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface.Support.CertInfo;

namespace IxdeTro.Interface.Data.InternalAbstract
{
    /// <summary>
    /// Сертификат вместе с его контекстом в криптоядре. Сведения о владельце берутся из полей сертификата.
    /// Dispose освобождает контекст.
    /// </summary>
    public abstract class X509Certificate2Tx : X509Certificate2
    {
        protected X509Certificate2Tx(byte[] rawData) : base(rawData)
        {
        }

        /// <summary>
        /// Контекст сертификата в криптоядре.
        /// </summary>
        public abstract SafeHandle InnerHandle { get; }

        /// <summary>
        /// Указатель на контекст сертификата в криптоядре.
        /// </summary>
        public new IntPtr Handle => InnerHandle.DangerousGetHandle();

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Токен, на котором лежит сертификат; null для сертификатов вне токена.
        /// </summary>
        public ITokenInfo TokenInfo { get; set; }

        protected abstract ICertInfo CertInfo { get; }

        public string Surname => CertInfo.SurName;

        public string GivenName => CertInfo.GivenName;

        public string Inn => CertInfo.Inn;

        public string O => CertInfo.O;

        public string Title => CertInfo.Title;

        public string Email => CertInfo.Email;

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                if (disposing)
                    InnerHandle?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
