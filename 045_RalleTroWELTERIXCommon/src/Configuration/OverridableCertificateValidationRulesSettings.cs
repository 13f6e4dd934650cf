/*
 * Wraps another set of certificate validation settings and lets each setting be overridden on its
 * own. Every property has its own nullable backing field. While that field is null, the getter
 * reads through to the wrapped settings. Once the setter has run, the stored value is returned
 * instead. Overrides live only in this instance, and this class never writes to the wrapped
 * settings. The list of reglaments excluded from the 63-FZ check has no override and always comes
 * from the wrapped settings.
 */
using System.Collections.Generic;

namespace RalleTro.WELTERIX.Common.Configuration
{

    public class OverridableCertificateValidationRulesSettings : ICertificateValidationRulesSettings
    {
        private readonly ICertificateValidationRulesSettings _baseSettings;
        /// <summary>
        /// Null means "not overridden". No public member can set a field back to null, because each
        /// setter takes a non-nullable value, so an override lasts for the life of the instance.
        /// </summary>
        private bool? _ownTrustChainValidationDisabled;
        private TrustChainValidationMode? _ownTrustChainValidationMode;
        private RevocationListValidationMode? _ownRevocationListValidationMode;
        private bool? _ownRevocationListValidationDisabled;
        private bool? _ownRevocationListAvailableValidation;
        private bool? _ownAllTrustValidationDisabled;
        private bool? _ownFL63ValidationDisabled;
        private bool? _ownInnMismatchValidationDisabled;
        private bool? _ownCertificateBelongsToAnotherAbonentValidationDisabled;


        /// <summary>
        /// The base is not checked for null here. A null base fails only later, with
        /// NullReferenceException, at the first getter that has no override or at
        /// GetFL63ValidationDisableReglaments.
        /// </summary>
        public OverridableCertificateValidationRulesSettings(ICertificateValidationRulesSettings baseSettings)
        {
            _baseSettings = baseSettings;
        }


        public bool TrustChainValidationDisabled
        {
            // Example: the base returns false, so the getter yields false. After
            // TrustChainValidationDisabled = true is set, it yields true whatever the base later
            // returns.
            get { return _ownTrustChainValidationDisabled ?? _baseSettings.TrustChainValidationDisabled; }
            set { _ownTrustChainValidationDisabled = value; }
        }

        public TrustChainValidationMode TrustChainValidationMode 
        {
            get { return _ownTrustChainValidationMode ?? _baseSettings.TrustChainValidationMode; }
            set { _ownTrustChainValidationMode = value; }
        }

        public RevocationListValidationMode RevocationListValidationMode
        {
            get { return _ownRevocationListValidationMode ?? _baseSettings.RevocationListValidationMode; }
            set { _ownRevocationListValidationMode = value; }
        }

        public bool RevocationListValidationDisabled
        {
            get { return _ownRevocationListValidationDisabled ?? _baseSettings.RevocationListValidationDisabled; }
            set { _ownRevocationListValidationDisabled = value; }
        }

        public bool RevocationListAvailableValidation
        {
            get { return _ownRevocationListAvailableValidation ?? _baseSettings.RevocationListAvailableValidation; }
            set { _ownRevocationListAvailableValidation = value; }
        }

        public bool AllTrustValidationDisabled
        {
            get { return _ownAllTrustValidationDisabled ?? _baseSettings.AllTrustValidationDisabled; }
            set { _ownAllTrustValidationDisabled = value; }
        }

        public bool FL63ValidationDisabled
        {
            get { return _ownFL63ValidationDisabled ?? _baseSettings.FL63ValidationDisabled; }
            set { _ownFL63ValidationDisabled = value; }
        }

        public bool InnMismatchValidationDisabled
        {
            get { return _ownInnMismatchValidationDisabled ?? _baseSettings.InnMismatchValidationDisabled; }
            set { _ownInnMismatchValidationDisabled = value; }
        }

        public bool CertificateBelongsToAnotherAbonentValidationDisabled
        {
            get { return _ownCertificateBelongsToAnotherAbonentValidationDisabled ?? _baseSettings.CertificateBelongsToAnotherAbonentValidationDisabled;  }
            set { _ownCertificateBelongsToAnotherAbonentValidationDisabled = value; }
        }

        public IEnumerable<string> GetFL63ValidationDisableReglaments()
        {
            return _baseSettings.GetFL63ValidationDisableReglaments();
        }
    }
}
