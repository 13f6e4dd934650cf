using System;

namespace NativeLibs.Interfaces.Enums
{
    /// <summary>
    /// Тип ключевой пары контейнера.
    /// </summary>
    public enum CryptKeySpec : uint
    {
        AT_NONE = 0,
        AT_KEYEXCHANGE = 1,
        AT_SIGNATURE = 2,
        CERT_AT_KEYEXCHANGE = AT_KEYEXCHANGE,
        CoDefaultKeyType = AT_KEYEXCHANGE,
        CERT_NCRYPT_KEY_SPEC = 0xFFFFFFFF
    }

    /// <summary>
    /// Кодировка сообщений и сертификатов.
    /// </summary>
    [Flags]
    public enum MsgEncodingType : uint
    {
        X509_ASN_ENCODING = 0x00000001,
        PKCS_7_ASN_ENCODING = 0x00010000,
        X509_ANY = X509_ASN_ENCODING | PKCS_7_ASN_ENCODING
    }

    /// <summary>
    /// Параметры криптографического сообщения (CMSG_*_PARAM).
    /// </summary>
    public enum CryptMsgParamType
    {
        Type = 1,
        InnerContentObjId = 4,
        SignerCount = 5,
        SignerCertInfo = 7,
        SignedAttributes = 9,
        CMSG_RECIPIENT_COUNT_PARAM = 17,
        CMSG_RECIPIENT_INFO_PARAM = 19
    }

    /// <summary>
    /// Тип криптографического сообщения.
    /// </summary>
    public enum CryptMsgType
    {
        Data = 1,
        Signed = 2,
        Enveloped = 3
    }

    /// <summary>
    /// Управляющие команды сообщения (CMSG_CTRL_*).
    /// </summary>
    public enum MsgControlType
    {
        VerifyCertSing = 1,
        Decrypt = 2
    }

    [Flags]
    public enum CryptSignAndVerifyHashFlags : uint
    {
        None = 0,
        NONE = None
    }

    [Flags]
    public enum CryptAcquireCertificatePrivateKeyFlags : uint
    {
        None = 0,
        CryptAcquireCacheFlag = 0x1,
        CompareKey = 0x4,
        CommonFlags = CryptAcquireCacheFlag | CompareKey,
        Silent = 0x40
    }

    /// <summary>
    /// Флаги получения закрытого ключа сертификата (CRYPT_ACQUIRE_*).
    /// </summary>
    [Flags]
    public enum dwFlags : uint
    {
        CRYPT_ACQUIRE_CACHE_FLAG = 0x1,
        CRYPT_ACQUIRE_COMPARE_KEY_FLAG = 0x4,
        CRYPT_ACQUIRE_SILENT_FLAG = 0x40
    }

    /// <summary>
    /// Параметры ключа (KP_*). Имена get_IV/set_IV и подобные - названия тех же параметров в местах вызова.
    /// </summary>
    public enum CryptGetKeyParamFlags : uint
    {
        KP_IV = 1,
        KP_PADDING = 3,
        KP_MODE = 4,
        KP_MODE_BITS = 5,
        KP_ALGID = 7,
        KP_BLOCKLEN = 8,
        KP_X = 14,
        KP_CERTIFICATE = 26,
        KP_DHOID = 106,
        get_IV = KP_BLOCKLEN,
        set_IV = KP_IV,
        set_cipher_mode = KP_MODE,
        set_padding = KP_PADDING,
        get_mode_bits = KP_MODE_BITS,
        set_mode_bits = KP_ALGID
    }

    /// <summary>
    /// Формат экспортируемого ключа.
    /// </summary>
    public enum CryptExportKeyBlobType : uint
    {
        SIMPLEBLOB = 0x1,
        PUBLICKEYBLOB = 0x6,
        PRIVATEKEYBLOB = 0x7
    }

    [Flags]
    public enum CryptExportKeyTypes : uint
    {
        None = 0
    }

    /// <summary>
    /// Коды ошибок криптопровайдера.
    /// </summary>
    public enum ERROR
    {
        NTE_BAD_KEYSET = unchecked((int)0x80090016),
        NTE_EXISTS = unchecked((int)0x8009000F)
    }
}
