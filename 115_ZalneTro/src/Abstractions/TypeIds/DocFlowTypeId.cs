/*
 * Pair of a department code and a doc-flow code, used as a value key for finding a doc-flow type;
 * ordering and equality are computed field by field.
 */
using System;

namespace ZalneTro.Abstractions.TypeIds
{
    /// <summary>
    ///     Набор кодов для поиска типа документооборота
    /// </summary>
    internal readonly struct DocFlowTypeId : IComparable<DocFlowTypeId>, IEquatable<DocFlowTypeId>
    {
        #region Свойства

        /// <summary>
        ///     Код ведомства
        /// </summary>
        public readonly int DepartmentCode;

        /// <summary>
        ///     Код типа документооборота
        /// </summary>
        public readonly int DocFlowCode;
        
        #endregion
        
        #region Конструкторы

        public DocFlowTypeId(int departmentCode, int docFlowCode)
        {
            DocFlowCode = docFlowCode;
            DepartmentCode = departmentCode;
        }

        #endregion

        #region Методы и функции

        /// <inheritdoc />
        public int CompareTo(DocFlowTypeId obj)
        {
            // The department code decides first, and the doc-flow code only breaks a tie. The
            // argument is the receiver of each CompareTo. For example, this = (1, 5) against obj =
            // (2, 1) gives 2.CompareTo(1) = 1.
            var compare = obj.DepartmentCode.CompareTo(DepartmentCode);
            if (compare != 0) return compare;
            return obj.DocFlowCode.CompareTo(DocFlowCode);
        }

        /// <inheritdoc />
        public bool Equals(DocFlowTypeId other)
        {
            // True only when both codes match; the struct holds no other fields.
            return other.DocFlowCode.Equals(DocFlowCode) && other.DepartmentCode.Equals(DepartmentCode);
        }

        #endregion
    }
}
