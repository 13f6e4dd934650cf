/*
 * Key for finding a document type: a DocFlowTypeId plus a document code, compared and equated with
 * the doc-flow key first.
 */
using System;

namespace ZalneTro.Abstractions.TypeIds
{
    /// <summary>
    ///     Набор кодов для поиска типа документа
    /// </summary>
    internal readonly struct DocumentTypeId : IComparable<DocumentTypeId>, IEquatable<DocumentTypeId>
    {
        #region Свойства
        /// <summary>
        ///     Код типа документооборота
        /// </summary>
        public readonly DocFlowTypeId DocFlowTypeId;

        /// <summary>
        ///     Код типа документа
        /// </summary>
        public readonly int DocumentCode;

        #endregion
        
        #region Конструкторы

        public DocumentTypeId(DocFlowTypeId docFlowTypeId, int documentCode)
        {
            DocFlowTypeId = docFlowTypeId;
            DocumentCode = documentCode;
        }

        #endregion

        #region Методы и функции

        /// <inheritdoc />
        public int CompareTo(DocumentTypeId obj)
        {
            // Defers to DocFlowTypeId.CompareTo and compares document codes only on a tie, again
            // with the argument as receiver. For example, with equal doc flows, this code 3
            // against obj code 7 gives 7.CompareTo(3) = 1.
            var compare = obj.DocFlowTypeId.CompareTo(DocFlowTypeId);
            if (compare != 0) return compare;
            return obj.DocumentCode.CompareTo(DocumentCode);
        }

        /// <inheritdoc />
        public bool Equals(DocumentTypeId other)
        {
            // Equal only when department, doc-flow and document codes all match.
            return other.DocFlowTypeId.Equals(DocFlowTypeId) && other.DocumentCode.Equals(DocumentCode);
        }

        #endregion
    }
}
