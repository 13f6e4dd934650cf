using System;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Helper;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.Extensions;

/// <summary>
/// Some extensions for X509Certificate2
/// </summary>
internal static class X509Certificate2Extensions
{

    #region internal methods

    /// <summary>
    /// Сравнить с CertFindParam
    /// </summary>
    /// <param name="x509Cert"> Cертификат для сравнения</param>
    /// <param name="certFindParam">Поисковые параметры</param>
    /// <returns>true - если сертификаты идентичны , false - если нет</returns>
    public static bool IsEqualToCertFindParam(this X509Certificate2 x509Cert, ICertFindParam certFindParam)
    {
        // Comparison ignores case. Only thumbprint and serial searches are supported; any other
        // type never matches.
        switch (certFindParam.TypeToSearchBy)
        {
            case CertParams.ThumbPrintCert:
                return (x509Cert.Thumbprint != null && x509Cert.Thumbprint.Equals(certFindParam.DataToSearch, StringComparison.InvariantCultureIgnoreCase));
            case CertParams.Serial:
                return (x509Cert.SerialNumber != null && x509Cert.SerialNumber.Equals(certFindParam.DataToSearch, StringComparison.InvariantCultureIgnoreCase));
            default:
                return false;
        }
    }

    /// <summary>
    /// Проверка на null и IsDisposed
    /// </summary>
    /// <param name="certificate">Сертификат</param>
    /// <param name="certObjectName">Объект для ошибки</param>
    /// <param name="logger">Для ошибки</param>
    /// <returns>При освобождении или null кидает исключение, если нет true</returns>
    /// <exception cref="HandleInvalidException"></exception>
    /// <exception cref="TxArgumentException"></exception>
    public static bool CheckCertificate(this X509Certificate2Tx certificate, string certObjectName, ILoggerAdapter logger)
    {
        // Null is checked first so that later member access cannot throw NullReferenceException.
        if (certificate == null)
            throw LoggerHelper.LogException(new TxArgumentException($"{certObjectName} == null"), logger);
        // The disposed check runs before InnerHandle is touched.
        if (certificate.IsDisposed)
            throw LoggerHelper.LogException(new TxArgumentException($"{certObjectName} освобожден"), logger);
        if (certificate.InnerHandle.IsInvalid)
            throw LoggerHelper.LogException(new HandleInvalidException(certObjectName), logger);
        // Either returns true or throws; it never returns false.
        return true;
    }

    #endregion


}
