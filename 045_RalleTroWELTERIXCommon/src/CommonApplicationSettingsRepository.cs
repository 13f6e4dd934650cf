/*
 * Exposes typed application settings. Each property looks up one fixed key in the injected
 * settings provider and passes a fallback value along with the key. Nothing is cached here, so
 * every property read calls the provider again. The constructor rejects a null provider, which
 * means every getter can rely on it being present.
 */
using System;
using RalleTro.WELTERIX.Common.Interfaces;

namespace RalleTro.WELTERIX.Common
{
    public sealed class CommonApplicationSettingsRepository : ICommonApplicationSettingsRepository
    {
        public CommonApplicationSettingsRepository(ICommonApplicationSettingsProvider settingsProvider)
        {
            if (settingsProvider == null)
                throw new ArgumentNullException("settingsProvider");
            SettingsProvider = settingsProvider;
        }

        private ICommonApplicationSettingsProvider SettingsProvider { get; set; }

        /// <summary>
        /// WELTERIX.Search.QueryDefinition.MaxRowCount
        /// </summary>
        public int? SearchQueryDefinitionMaxRowCount
        {
            // The fallback is null, so callers must treat a missing limit as "no value" rather
            // than zero.
            get { return SettingsProvider.GetSettingByKey<int?>("WELTERIX.Search.QueryDefinition.MaxRowCount", null); }
        }

        /// <summary>
        /// smtpServer
        /// </summary>
        public string SmtpServer
        {
            get { return SettingsProvider.GetSettingByKey<string>("smtpServer", null); }
        }

        /// <summary>
        /// serverMailAddress
        /// </summary>
        public string ServerMailAddress
        {
            get { return SettingsProvider.GetSettingByKey<string>("serverMailAddress", null); }
        }

        /// <summary>
        /// Ссылка на партнерскую систему по умолчанию.
        /// </summary>
        public string DefaultLinkToPartnerSystem
        {
            get { return SettingsProvider.GetSettingByKey<string>("WELTERIX.Jalmevo.DefaultLink.To.PartnerSystem", null); }
        }

        public string EgrulServiceUrl
        {
            // This is the only URL setting with a full absolute default; the others fall back to
            // site-relative paths or null.
            get { return SettingsProvider.GetSettingByKey<string>("Jalmevo.WELTERIX.Egrul.EgrulServiceUrl", "http://203.0.113.21/EgrulService/EgrulService.asmx"); }
        }

        /// <summary>
        /// Тема письма-приглашения
        /// </summary>
        public string InvitationLetterSubject
        {
            // The empty string as fallback means callers get a non-null subject even when the key
            // is absent.
            get { return SettingsProvider.GetSettingByKey<string>("InvitationLetterSubject", string.Empty); }
        }

        /// <summary>
        /// Страница входа в личный кабинет
        /// </summary>
        public string LoginPageUrl
        {
            // The fallback is a path relative to the site root, not a full URL.
            get { return SettingsProvider.GetSettingByKey<string>("LoginPageUrl", "/Account/LogOn"); }
        }

        /// <summary>
        /// Страница списка контактов в личном кабинете
        /// </summary>
        public string WebAppContactsUrl
        {
            get { return SettingsProvider.GetSettingByKey<string>("WebAppContactsUrl", "/Contacts/AbonentContacts.aspx"); }
        }

        /// <summary>
        /// Страница предложений в личном кабинете
        /// </summary>
        public string WebAppInvitationsUrl
        {
            get { return SettingsProvider.GetSettingByKey<string>("WebAppInvitationsUrl", "/Contacts/AbonentContacts.aspx?tab=Invitations"); }
        }

        /// <summary>
        /// The value is stored as text and parsed here.
        /// </summary>
        public bool ValidateTestAbonents
        {
            get
            {
                bool result;

                // If the key is missing, the fallback "true" yields true. If the stored text is
                // not a valid boolean, such as "yes", TryParse fails and result stays false.
                bool.TryParse(SettingsProvider.GetSettingByKey<string>("ValidateTestAbonents", "true"), out result);

                return result;
            }
        }

        /// <summary>
        /// Returns null both when the key is absent or empty and when the stored text is not a
        /// valid GUID.
        /// </summary>
        public Guid? PartnerIdForSkipValidation
        {
            get
            {
                string guid = SettingsProvider.GetSettingByKey<string>("PartnerIdForSkipValidation", string.Empty);

                Guid result;

                if (!string.IsNullOrEmpty(guid) && Guid.TryParse(guid, out result))
                    return result;

                return null;
            }
        }

        public string WebAppUrl
        {
            get { return SettingsProvider.GetSettingByKey<string>("WebAppUrl", null); }
        }

        public bool UseNewOSRedirect
        {
            // The generic argument is inferred as bool from the false fallback, so the provider is
            // asked for a typed bool rather than text.
            get { return SettingsProvider.GetSettingByKey("UseNewOSRedirect", false); }
        }

        public string NewOSUrl
        {
            get { return SettingsProvider.GetSettingByKey<string>("NewOSUrl", null); }
        }

        public string NewOSMoreUrl
        {
            get { return SettingsProvider.GetSettingByKey<string>("NewOSMoreUrl", null); }
        }

        public bool ForcedNewOSRedirect
        {
            // Like UseNewOSRedirect, this reads a typed bool with a false fallback rather than
            // parsing text.
            get { return SettingsProvider.GetSettingByKey("ForcedNewOSRedirect", false); }
        }

        public string OldSprinterDomainName
        {
            get { return SettingsProvider.GetSettingByKey<string>("OldSprinterDomainName", null); }
        }

        public string CookiesSaveDomainName
        {
            get { return SettingsProvider.GetSettingByKey<string>("CookiesSaveDomainName", null); }
        }
    }
}
