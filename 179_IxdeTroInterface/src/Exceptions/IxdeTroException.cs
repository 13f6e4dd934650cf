/*
 * Gives the crypto service one exception family in which each exception carries a service
 * ErrorCodes value and an integer crypto-core code. The public constructors chain into two
 * base-calling constructors, one without and one with an inner exception, and each sets both
 * codes. The subclasses fix the ErrorCodes value and a Russian message, so a caller only passes
 * the native error code, an argument name or a direction. The protected constructor sets no crypto
 * code, so CryptoErrorCode keeps its default of 0.
 */
using System;

namespace IxdeTro.Interface.Exceptions
{
    /// <summary>
    /// Ошибка криптосервиса: код ошибки сервиса и код ошибки криптоядра (0, если его нет).
    /// </summary>
    public class IxdeTroException : Exception
    {
        /// <summary>
        /// The message is the enum member name, so ErrorCodes.InvalidArgument gives the message
        /// "InvalidArgument", and CryptoErrorCode is 0.
        /// </summary>
        public IxdeTroException(ErrorCodes errorCode)
            : this(errorCode, errorCode.ToString(), 0)
        {
        }

        public IxdeTroException(ErrorCodes errorCode, int cryptoErrorCode)
            : this(errorCode, errorCode.ToString(), cryptoErrorCode)
        {
        }

        public IxdeTroException(ErrorCodes errorCode, string message)
            : this(errorCode, message, 0)
        {
        }

        /// <summary>
        /// The constructors without an inner exception all end here, which is where both codes are
        /// stored.
        /// </summary>
        public IxdeTroException(ErrorCodes errorCode, string message, int cryptoErrorCode)
            : base(message)
        {
            ErrorCode = errorCode;
            CryptoErrorCode = cryptoErrorCode;
        }

        public IxdeTroException(Exception innerException, ErrorCodes errorCode, string message)
            : this(innerException, errorCode, message, 0)
        {
        }

        /// <summary>
        /// Same as the constructor above, but the caught exception is kept as InnerException so the
        /// original failure stays in the chain.
        /// </summary>
        public IxdeTroException(Exception innerException, ErrorCodes errorCode, string message, int cryptoErrorCode)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
            CryptoErrorCode = cryptoErrorCode;
        }

        /// <summary>
        /// Takes no crypto code, so CryptoErrorCode stays 0. Only subclasses can call it, and
        /// XmlDecryptException uses it to wrap another exception.
        /// </summary>
        protected IxdeTroException(ErrorCodes errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public ErrorCodes ErrorCode { get; }

        /// <summary>
        /// Zero whenever the constructor that was used took no crypto code.
        /// </summary>
        public int CryptoErrorCode { get; }
    }

    /// <summary>
    /// Недопустимый аргумент; сообщение - имя аргумента или описание.
    /// </summary>
    public class TxArgumentException : IxdeTroException
    {
        public TxArgumentException(string message) : base(ErrorCodes.InvalidArgument, message)
        {
        }
    }

    /// <summary>
    /// Недействительный дескриптор объекта.
    /// </summary>
    public class HandleInvalidException : IxdeTroException
    {
        /// <summary>
        /// The message is built by interpolation, so objectName "hStore" gives "hStore:
        /// недействительный дескриптор".
        /// </summary>
        public HandleInvalidException(string objectName)
            : base(ErrorCodes.InvalidHandle, $"{objectName}: недействительный дескриптор")
        {
        }
    }

    public class PrivateKeyNotFoundException : IxdeTroException
    {
        public PrivateKeyNotFoundException(int cryptoErrorCode)
            : base(ErrorCodes.MISSED_PRIVATE_KEY, "Не найден закрытый ключ", cryptoErrorCode)
        {
        }
    }

    public class CryptoProviderNotFoundException : IxdeTroException
    {
        public CryptoProviderNotFoundException(int cryptoErrorCode)
            : base(ErrorCodes.TxLocalContextNotFound, "Не удалось открыть криптопровайдер", cryptoErrorCode)
        {
        }
    }

    public class OpenCertStoreException : IxdeTroException
    {
        public OpenCertStoreException(int cryptoErrorCode)
            : base(ErrorCodes.OpenCertStoreError, "Не удалось открыть хранилище сертификатов", cryptoErrorCode)
        {
        }
    }

    public class GetCertFromStoreException : IxdeTroException
    {
        public GetCertFromStoreException(int cryptoErrorCode)
            : base(ErrorCodes.FailGetCertificateFromStore, "Сертификат не найден в хранилище", cryptoErrorCode)
        {
        }
    }

    /// <summary>
    /// Не удалось открыть криптографическое сообщение в указанном направлении.
    /// </summary>
    public class OpenMessageException : IxdeTroException
    {
        /// <summary>
        /// The member name is put into the message text, so Decode gives "Не удалось открыть
        /// сообщение (Decode)".
        /// </summary>
        public enum Direction
        {
            Encode,
            Decode,
            DECRYPT
        }

        public OpenMessageException(Direction direction, int cryptoErrorCode)
            : base(ErrorCodes.WorkingWithMessage, $"Не удалось открыть сообщение ({direction})", cryptoErrorCode)
        {
        }
    }

    public class XmlDecryptException : IxdeTroException
    {
        public XmlDecryptException(ErrorCodes errorCode, string message, int cryptoErrorCode)
            : base(errorCode, message, cryptoErrorCode)
        {
        }

        /// <summary>
        /// Goes through the protected base constructor, so this overload keeps the inner exception
        /// but leaves CryptoErrorCode at 0.
        /// </summary>
        public XmlDecryptException(ErrorCodes errorCode, string message, Exception innerException)
            : base(errorCode, message, innerException)
        {
        }
    }

    public class RevocationCheckException : IxdeTroException
    {
        /// <summary>
        /// Chains through the (errorCode, message) constructor, so CryptoErrorCode is always 0 for
        /// this type.
        /// </summary>
        public RevocationCheckException(string message) : base(ErrorCodes.REVOCATION_CHECK_CRL_ERROR, message)
        {
        }
    }
}
