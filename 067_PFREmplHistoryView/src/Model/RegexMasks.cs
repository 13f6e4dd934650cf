/*
 * Keeps regular-expression pattern strings for validating entered values. The fields are public
 * and not readonly, so any code can replace them.
 */
namespace PFR_EmplHistoryView.Model
{
    public static class RegexMasks
    {
        public static string MaskOfRegNumber = @"^\d{3}-\d{3}-\d{6}$";

        public static string MaskOfIpInn = @"^\d{12}$";

        public static string MaskOfYrInn = @"^\d{10}$";

        public static string MaskOfKpp = @"^[0-9A-Za-z]{9}$";

        /// <summary>
        /// The pattern is unanchored and one character long, so it matches any text containing at
        /// least one word character.
        /// </summary>
        public static string FullNameMask = @"\w";

        public static string MailMasks = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";

        public static string TelephoneMask = @"^(8) (\([0-9]{3}\)) [0-9]{3}-[0-9]{2}-[0-9]{2}$";

    }
}
