/*
 * Builds, validates and parses participant identifiers made of an operator prefix and a GUID. The
 * operator id comes from settings once and is then kept for the life of the instance. Identifiers
 * are generated from a settings-supplied template, and the operator prefix is extracted only after
 * the format check passes.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using RalleTro.WELTERIX.Common.Interfaces;

namespace RalleTro.WELTERIX.Common
{
    public class EdxClientIdLogic : IEdxClientIdLogic
    {
        public EdxClientIdLogic(ICommonApplicationSettingsProvider applicationSettingsProvider)
        {
            ApplicationSettingsProvider = applicationSettingsProvider;
        }

        /// <summary>
        /// This pattern requires 3 allowed characters followed by 1 to 43 more, so the total length
        /// is 4 to 46. The allowed characters are letters, digits, '@', '.' and '-'.
        /// </summary>
        private const string EdxclientIdTemplate = @"^[a-zA-Z0-9@.-]{3}[a-zA-Z0-9@.-]{1,43}$";
        private ICommonApplicationSettingsProvider ApplicationSettingsProvider { get; set; }

        private string _jalmevoEdxOperatorId;
        public string JalmevoEdxOperatorId
        {
            get
            {
                // The provider is consulted only on the first read; later reads return the stored
                // value even if the setting changes.
                return _jalmevoEdxOperatorId ??
                       (_jalmevoEdxOperatorId =
                        ApplicationSettingsProvider.GetSettingByKey<string>("JalmevoEdxOperatorId", "2AL"));
            }
        }

        public string GetSpecOperatorEdxClientId()
        {
            const string specIdFormat = "{0}-{1}-00000";
            // This uses the same layout as the default template, with the empty GUID in place of
            // an abonent id, uppercased and hyphenated.
            return string.Format(specIdFormat, JalmevoEdxOperatorId, Guid.Empty.ToString("D", CultureInfo.InvariantCulture).ToUpper());
        }
        
        public string GenerateEdxClientIdByAbonentId(Guid abonentId)
        {
            // The template comes from settings on every call. Argument {0} is the operator id and
            // {1} is the uppercased hyphenated GUID.
            return
                string.Format(
                    ApplicationSettingsProvider.GetSettingByKey<string>("EdxIdTemplate", "{0}-{1}-00000"),
                    JalmevoEdxOperatorId,
                    abonentId.ToString("D", CultureInfo.InvariantCulture).ToUpper());
        }

        public bool CheckEdxClientIdFormat(string edxClientId)
        {
            if (string.IsNullOrWhiteSpace(edxClientId))
            {
                return false;
            }
            return Regex.Match(edxClientId, EdxclientIdTemplate).Success;
        }
        public string GetOperatorId(string edxClientId)
        {
            if (!CheckEdxClientIdFormat(edxClientId))
            {
                throw new ArgumentException("ИД участника документооборота не соответствует формату", "edxClientId");
            }

            // Taking three characters is safe here because the pattern guarantees at least four.
            return edxClientId.Substring(0, 3);
        }
    }
}
