/*
 * Read-only application settings: mail server and address, web app and partner URLs, a
 * test-abonent validation switch and redirect options.
 */
using System;

namespace RalleTro.WELTERIX.Common
{
    public interface ICommonApplicationSettingsRepository
    {
        /// <summary>
        /// Nullable, so a missing row limit can be told apart from any configured number.
        /// </summary>
        int? SearchQueryDefinitionMaxRowCount { get; } 
        string SmtpServer { get; }
        string ServerMailAddress { get; }
        string DefaultLinkToPartnerSystem { get; }
        string EgrulServiceUrl { get; }
        string InvitationLetterSubject { get; }
        string WebAppUrl { get; }
        string LoginPageUrl { get; }
        string WebAppContactsUrl { get; }
        string WebAppInvitationsUrl { get; }

        bool ValidateTestAbonents { get; }
        /// <summary>
        /// Nullable, so the setting can be absent.
        /// </summary>
        Guid? PartnerIdForSkipValidation  { get; }

        bool UseNewOSRedirect { get; }
        string NewOSUrl { get; }
        string NewOSMoreUrl { get; }
        bool ForcedNewOSRedirect { get; }
        string OldSprinterDomainName { get; }
        string CookiesSaveDomainName { get; }
    }
}
