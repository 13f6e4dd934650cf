using System.Collections.Generic;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Models.CheckSign
{
    /// <summary>
    /// Результат проверки документа
    /// </summary>
    public class CheckSignDocumentResult
    {
        /// <summary>
        /// Документ
        /// </summary>
        public IDocumentWithContent Document { get; set; }
        /// <summary>
        /// Результаты проверки всех подписей документа
        /// </summary>
        public IList<CheckSignResult> Signs { get; set; }
    }
}
