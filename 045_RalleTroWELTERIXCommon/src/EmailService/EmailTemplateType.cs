/*
 * Kinds of email template, each carrying a ValueDescription string that names its template. Values
 * are explicit, 0 to 16, so reordering members does not change their numbers. Member names do not
 * always match their description strings, so any template key must be read from the attribute and
 * not from ToString.
 */
using RalleTro.WELTERIX.Common.Attributes;

namespace RalleTro.WELTERIX.Common.EmailService
{
    public enum EmailTemplateType
    {
        /// <summary>
        /// Example of a name mismatch: ForgotPasswordLetter's description is
        /// ForgotPasswordEmailTemplate.
        /// </summary>
        [ValueDescription("ForgotPasswordEmailTemplate")]
        ForgotPasswordLetter = 0,

        [ValueDescription("WelcomeLetterEmailTemplate")]
        WelcomeLetter = 1,

        [ValueDescription("ContactInvitationEmailTemplate")]
        ContactInvitationLetter = 2,

        [ValueDescription("RegistrationRequestTemplate")]
        RegistrationRequestLetter = 3,

        [ValueDescription("ContactInvitationCopyToEmailTemplate")]
        InvitationCopyToEmail = 4,
        
        [ValueDescription("FriendInvitationToCabinetTemplate")]
        FriendInvitationToCabinetTemplate = 5,

        [ValueDescription("SelfRegistrationInitialMessage")]
        SelfRegistrationInitialMessage = 6,

        [ValueDescription("EmployeeInvitationLetter")]
        EmployeeInvitationLetter = 7,

        [ValueDescription("EmployeeInvitationLetterSprinter")]
        EmployeeInvitationLetterSprinter = 8,

        [ValueDescription("EmployeeChangePasswordLetter")]
        EmployeeChangePasswordLetter = 9,

        [ValueDescription("RegistrationRequestCompleteTemplate")]
        RegistrationRequestCompleteLetter = 10,

        [ValueDescription("SelfRegistrationNotificatePartnerTemplate")]
        SelfRegistrationNotificatePartner = 11,

        [ValueDescription("RegistrationNotificationCredintalsTemplate")]
        EmailWithCridentialsTemplate = 12,

        [ValueDescription("ContactInvitationFromRoamingRequest")]
        ContactInvitationFromRoamingRequest = 13,

        [ValueDescription("TrustorDocumentSprinter")]
        TrustorDocumentSprinter = 14,

        [ValueDescription("TrustorDocumentInternalSprinter")]
        TrustorDocumentInternalSprinter = 15,

        /// <summary>
        /// This is the highest value. A new member needs an unused number such as 17, because
        /// reusing a number would make two members compare equal.
        /// </summary>
        [ValueDescription("UserNewEmployee")]
        UserNewEmployee = 16
    }
}
