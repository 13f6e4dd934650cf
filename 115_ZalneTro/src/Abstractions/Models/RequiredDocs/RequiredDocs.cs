using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;

namespace ZalneTro.Abstractions.Models.RequiredDocs
{
    /// <summary>
    /// Необходимые документы
    /// </summary>
    public class RequiredDocs
    {
        /// <summary>
        /// Конструктор с необходимым массивом документов
        /// </summary>
        /// <param name="checkType">Как проверять (все, хотя бы адин)</param>
        /// <param name="and">Необходимые документы, которые должны быть определены для выполнения условия</param>
        /// <param name="or">Документы, которые необходимо определить как дополнение к необходимым для выполения услвоия</param>
        public RequiredDocs(CheckRequiredDocsType checkType, DocumentType[] requiredDocTypes, RequiredDocs and = null, RequiredDocs or = null)
        {
            // requiredDocTypes is stored as passed, without a copy or null check, so later changes
            // to the caller's array show through RequiredDocTypes.
            CheckType = checkType;
            RequiredDocTypes = requiredDocTypes;
            And = and;
            Or = or;
        }
        /// <summary>
        /// Конструктор с перечнем необходимых документов
        /// </summary>
        public RequiredDocs(CheckRequiredDocsType checkType, params DocumentType[] requiredDocTypes) : this(checkType, requiredDocTypes, null, null)
        {
        }
        /// <summary>
        /// Конструктор с ОДНИМ необходимым документом
        /// </summary>
        public RequiredDocs(DocumentType requiredDoc, RequiredDocs and = null, RequiredDocs or = null):this(CheckRequiredDocsType.All, requiredDocTypes: new[] { requiredDoc })
        {
            // The chained constructor passes neither and nor or, so both are set here. This form
            // always checks with CheckType All against a one-element array.
            And = and;
            Or = or;

        }


        /// <summary>
        /// Как проверять (все, хотя бы адин)
        /// </summary>
        public CheckRequiredDocsType CheckType { get; }
        /// <summary>
        /// Необходимые документы этого уровня
        /// </summary>
        public DocumentType[] RequiredDocTypes { get; }
        /// <summary>
        /// Необходимые документы, которые должны быть определены для выполнения условия
        /// </summary>
        public RequiredDocs And { get; }
        /// <summary>
        /// Документы, которые необходимо определить как дополнение к необходимым для выполения услвоия
        /// </summary>
        public RequiredDocs Or { get; }
    }
}
