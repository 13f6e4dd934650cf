using System;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Model;

namespace IxdeTro.InternalInterfaces;

/// <summary>
/// Интерфейс для фабрики создания сертификата
/// </summary>
internal interface IX509CertificateFactory
{
    /// <summary>
    /// Создать из <see cref="SafeCertContextHandle"/>
    /// </summary>
    X509CertificateTx Create(SafeCertContextHandle safeCertContextHandle);

    /// <summary>
    /// Создать из нативного указателя
    /// </summary>
    X509CertificateTx Create(IntPtr handle);

    /// <summary>
    /// Создать из byte[]
    /// </summary>
    X509CertificateTx Create(byte[] rawData);
}
