/*
 * Sends mail through an SMTP server whose name, like the sender address, is read from the settings
 * repository.
 */
using System;
using System.Net.Mail;

namespace RalleTro.WELTERIX.Common
{
    public class EmailUtil
    {
        public CommonApplicationSettingsRepository SettingsRepository { get; set; }

        /// <summary>
        /// Empty Cstor
        /// </summary>
        public EmailUtil() { }

        /// <summary>
        /// Cstor
        /// </summary>
        /// <param name="settingsRepository"></param>
        public EmailUtil(CommonApplicationSettingsRepository settingsRepository)
        {
            if (settingsRepository == null)
                throw new ArgumentNullException("settingsRepository");
            SettingsRepository = settingsRepository;
        }

        private string SmtpServerName { get { return SettingsRepository.SmtpServer; } }
        public string EmailFrom { get { return SettingsRepository.ServerMailAddress; } }

        public virtual void Send(MailMessage message)
        {
            // A new client is created for each message, using the current server setting.
            var smtpClientObj = new SmtpClient(SmtpServerName);
            smtpClientObj.Send(message);
        }
    }
}
