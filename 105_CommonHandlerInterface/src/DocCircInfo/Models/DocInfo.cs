using System.Collections.Generic;

namespace CommonHandler.Interface.DocCircInfo.Models
{
    /// <summary>
    ///     Контейнер доп.инфо документа
    /// </summary>
    public class DocInfo
    {
        public DocInfo()
        {
            // Created empty so entries can be added directly, but assigning through the setter can
            // still leave null.
            AdditionalData = new Dictionary<string, string>();
        }

        /// <summary>
        ///     Дополнительные данные
        /// </summary>
        public Dictionary<string, string> AdditionalData { get; set; }

        /// <summary>
        ///     Наименование файла документа
        /// </summary>
        public string FileName { get; set; }
    }
}
