/*
 * Describes one package party: organization details plus free-form string key/value data.
 */
using System.Collections.Generic;

namespace CommonHandler.Interface.DocCircInfo.Models
{
    public class Participant
    {
        public Participant()
        {
            // Starts empty so callers can add entries without a null check, though the setter may
            // still assign null.
            AdditionalData = new Dictionary<string, string>();
        }

        #region Properties

        /// <summary>
        ///     Дополнительные данные
        /// </summary>
        public Dictionary<string, string> AdditionalData { get; set; }

        /// <summary>
        ///     Информация об организации
        /// </summary>
        public CompanyInfo CompanyInfo { get; set; }

        #endregion Properties
    }
}
