using System.Text.RegularExpressions;

namespace PFR_EmplHistoryView.Service
{
    /// <summary>
    /// Conversions between the documents' values and the forms' masks.
    /// </summary>
    public static class HelperService
    {
        private const string EmptyPhoneMask = "8 (___) ___-__-__";

        /// <summary>
        /// The code of the PFR office: the first two groups of a registration number ("001-002-000003" gives "001-002").
        /// </summary>
        public static string CreateUpfr(string rns)
        {
            return rns == null || rns.Length < 7 ? rns : rns.Substring(0, 7);
        }

        /// <summary>
        /// A phone of the form, or null when the mask holds no number.
        /// </summary>
        public static string PhoneCheck(string phone)
        {
            return string.IsNullOrEmpty(phone) || phone == EmptyPhoneMask ? null : phone;
        }

        /// <summary>
        /// The phone as the document keeps it: its digits only.
        /// </summary>
        public static string GetPhoneFromPattern(string phone)
        {
            return phone == null ? null : Regex.Replace(phone, @"\D", "");
        }

        /// <summary>
        /// A document's phone in the form's mask "8 (123) 456-78-90"; a value of other than 11 digits stays as it is.
        /// </summary>
        public static string SetNormalTelephone(string phone)
        {
            if (string.IsNullOrEmpty(phone))
                return null;
            var digits = Regex.Replace(phone, @"\D", "");
            if (digits.Length != 11)
                return phone;
            return string.Format("8 ({0}) {1}-{2}-{3}", digits.Substring(1, 3), digits.Substring(4, 3), digits.Substring(7, 2), digits.Substring(9, 2));
        }
    }
}
