using System;
using System.Collections.Generic;
using RalleTro.WELTERIX.Common.Interfaces;

namespace RalleTro.WELTERIX.Common.Configuration
{
    /// <summary>
    ///     Модель проверки цепочки доверия
    /// </summary>
    [Flags]
    public enum TrustChainValidationMode
    {
        /// <summary>
        ///     Выполнить проверку по корневым сертификатам УЦ
        /// </summary>
        TrustedRootCertificates = 1,

        /// <summary>
        ///     Выполнить проверку по сертификатам УЦ, аккредитованных в ФСБ
        /// </summary>
        AccreditedCACertificates = 2,

        /// <summary>
        ///     Выполнить проверку по корневым и аккредитованным в ФСБ сертификатам УЦ
        /// </summary>
        TrustedRootAndAccreditedCACertificates = TrustedRootCertificates | AccreditedCACertificates
    }

    /// <summary>
    ///     Модель проверки отзыва сертификатов
    /// </summary>
    public enum RevocationListValidationMode
    {
        /// <summary>
        ///     Выполнить проверку списком отзыва сертификатов, полученным штатными методами
        /// </summary>
        BuiltInRevocationListCache = 1,

        /// <summary>
        ///     Выполнить проверку по внешнему хранилищу списков отзыва сертификатов
        /// </summary>
        ExternalCRLStorage = 2
    }

    /// <summary>
    ///     Настройки проверок сертификата
    /// </summary>
    public interface ICertificateValidationRulesSettings
    {
        /// <summary>
        ///     Не выполнять проверку цепочки доверия
        /// </summary>
        bool TrustChainValidationDisabled { get; }

        /// <summary>
        ///     Модель проверки цепочки доверия
        /// </summary>
        TrustChainValidationMode TrustChainValidationMode { get; }
        
        /// <summary>
        ///     Не выполнять проверку списка отозванных сертификатов
        /// </summary>
        bool RevocationListValidationDisabled { get; }

        /// <summary>
        ///     Модель проверки списка отозванных сертификатов
        /// </summary>
        RevocationListValidationMode RevocationListValidationMode { get; }

        /// <summary>
        ///     Разрешить предоставить отчет при недоступности модуля проверки отозваных сертификатов
        /// </summary>
        bool RevocationListAvailableValidation { get; }

        /// <summary>
        ///     Не выполнять расширенную проверку цепочки доверия
        /// </summary>
        bool AllTrustValidationDisabled { get; }

        /// <summary>
        ///     Не выполнять проверку 63 ФЗ
        /// </summary>
        bool FL63ValidationDisabled { get; }

        /// <summary>
        ///     Не выполнять проверку соотвествия ИНН в сертификате и в отчетном документе
        /// </summary>
        bool InnMismatchValidationDisabled { get; }

        /// <summary>
        ///     Не выполнять проверку что подпись на сертъфикате не принадлежит актуальному абоненту
        /// </summary>
        bool CertificateBelongsToAnotherAbonentValidationDisabled { get; }

        /// <summary>
        /// Получение регламентов для которых правило проверки 63ФЗ не надо регистрировать
        /// </summary>
        /// <returns>Множество регистрированных регламентов</returns>
        IEnumerable<string> GetFL63ValidationDisableReglaments();
    }
}
