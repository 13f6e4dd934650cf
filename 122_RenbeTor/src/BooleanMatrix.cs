/*
 * A matrix of nullable booleans over named rows and columns, built by comparison operations and
 * combined with & and |. DoOperation chooses one of three combination paths. It aligns rows
 * through a specific filter when both operands use one. It broadcasts the smaller operand when the
 * two are compatible. Otherwise it collapses both sides to single booleans. Converting to bool
 * reduces the whole matrix: in weak mode at least one cell must be true, and in strong mode no
 * cell may be false.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace RenbeTor
{
    public class BooleanMatrix<T, T1> : RawMatrix<bool>
        where T : class, new()
        where T1 : struct
    {
        public RawMatrix<T1> LeftArg;
        public RawMatrix<T1> RightArg;

        public T LeftOperand = new T();

        public bool Weak;

        /// <summary>
        /// Null cells count as true here, so a matrix holding only nulls, or no cells at all, is
        /// true.
        /// </summary>
        public bool StrongValue
        {
            get
            {
                var colCount = ColCount;
                for (int rows = RowCount, row = 0; row < rows; row++)
                    for (int col = 0; col < colCount; col++)
                    {
                        if (!Values[row][col].GetValueOrDefault(true))
                            return false;
                    }
                return true;
            }
        }

        /// <summary>
        /// Only a cell that is explicitly true counts; nulls are ignored, and an empty matrix gives
        /// false.
        /// </summary>
        public bool WeakValue
        {
            get
            {
                var colCount = ColCount;
                for (int rows = RowCount, row = 0; row < rows; row++)
                    for (int col = 0; col < colCount; col++)
                    {
                        if (Values[row][col].HasValue && Values[row][col].Value)
                            return true;

                    }
                return false;
            }
        }

        public BooleanMatrix(int section, IEnumerable<string[]> rows, IEnumerable<string> columns, bool weak)
            : base(section, rows, columns)
        {
            Weak = weak;
        }

        public BooleanMatrix(BooleanMatrix<T, T1> other)
            : base(other)
        {
            Weak = other.Weak;
        }

        /// <summary>
        /// The matrix's own Weak flag picks which reduction is used.
        /// </summary>
        public static implicit operator bool(BooleanMatrix<T, T1> matrix)
        {
            if (matrix.Weak)
                return matrix.WeakValue;
            else
                return matrix.StrongValue;
        }

        /// <summary>
        /// When a bool is combined with a matrix, the bool is wrapped as a 1x1 matrix that takes
        /// the matrix's Weak flag.
        /// </summary>
        public static BooleanMatrix<T, T1> operator &(BooleanMatrix<T, T1> matrix1, BooleanMatrix<T, T1> matrix2)
        {
            return DoOperation(matrix1, matrix2, And);
        }

        public static BooleanMatrix<T, T1> operator &(BooleanMatrix<T, T1> matrix1, bool value)
        {
            return DoOperation(matrix1, CreateScalarMatrix(value, matrix1.Weak), And);
        }

        public static BooleanMatrix<T, T1> operator &(bool value, BooleanMatrix<T, T1> matrix2)
        {
            return DoOperation(CreateScalarMatrix(value, matrix2.Weak), matrix2, And);
        }

        public static BooleanMatrix<T, T1> operator |(BooleanMatrix<T, T1> matrix1, BooleanMatrix<T, T1> matrix2)
        {
            return DoOperation(matrix1, matrix2, Or);
        }

        public static BooleanMatrix<T, T1> operator |(BooleanMatrix<T, T1> matrix1, bool value)
        {
            return DoOperation(matrix1, CreateScalarMatrix(value, matrix1.Weak), Or);
        }

        public static BooleanMatrix<T, T1> operator |(bool value, BooleanMatrix<T, T1> matrix2)
        {
            return DoOperation(CreateScalarMatrix(value, matrix2.Weak), matrix2, Or);
        }

        /// <summary>
        /// Builds a 1x1 matrix in section 0 with a single row and column both named "_", holding
        /// the given value.
        /// </summary>
        public static BooleanMatrix<T, T1> CreateScalarMatrix(bool? value, bool weak)
        {
            var result = new BooleanMatrix<T, T1>(0, new[] { new[] { "_" } }, new[] { "_" }, weak);
            result.Values[0][0] = value;
            return result;
        }

        /// <summary>
        /// Null is treated as false, so And and Or never return null.
        /// </summary>
        private static bool? And(bool? a, bool? b)
        {
            return a.GetValueOrDefault(false) && b.GetValueOrDefault(false);
        }

        private static bool? Or(bool? a, bool? b)
        {
            return a.GetValueOrDefault(false) || b.GetValueOrDefault(false);
        }

        protected static BooleanMatrix<T, T1> DoOperation(BooleanMatrix<T, T1> leftMatrix, BooleanMatrix<T, T1> rightMatrix, ValueOp op)
        {
            BooleanMatrix<T, T1> result;
            // The filter path needs both operands to be filtered, and their column counts must be
            // equal or one of them must have a single column.
            if (leftMatrix.BySpecificFilter && rightMatrix.BySpecificFilter &&
                (leftMatrix.ColCount == rightMatrix.ColCount || leftMatrix.ColCount == 1 || rightMatrix.ColCount == 1))
            {


                //объединяем строки с учетом фильтра по графам
                var filterComparer = new SpecificComparer() { Length = Math.Max(leftMatrix.SpecificFilterCount, rightMatrix.SpecificFilterCount) + 1, SpecificFilter = leftMatrix.SpecificFilter };
                // The rows of both operands are merged without duplicates; SpecificComparer
                // decides which rows count as the same.
                var newRows = CollectionHelper.DistinctMerge(leftMatrix.Rows, rightMatrix.Rows, filterComparer);
                var selectedRows = new List<string[]>();

                foreach (var newRow in newRows)
                {
                    // A row is dropped only if it has more than three elements and elements 1, 2
                    // and 3 are all empty. For example, ["a","","",""] is dropped while
                    // ["a","","","x"] is kept.
                    if (!(newRow.Length != 1 && newRow[1] == string.Empty && newRow.Length > 2 && newRow[2] == string.Empty)
                        || (newRow.Length <= 3 || newRow[3] != string.Empty))
                        selectedRows.Add(newRow);
                }
                var columns = leftMatrix.ColCount != 1 ? leftMatrix.Columns : rightMatrix.Columns;
                // If every merged row was dropped, the rows of the multi-column operand are used
                // instead.
                if (selectedRows.Count == 0)
                    selectedRows = leftMatrix.ColCount != 1 ? leftMatrix.Rows : rightMatrix.Rows;
                var resultMatrix = new BooleanMatrix<T, T1>(leftMatrix.Section, selectedRows, columns, leftMatrix.Weak)
                {
                    BySpecificFilter = true,
                    SpecificFilterCount = leftMatrix.SpecificFilterCount,
                    SpecificFilter = leftMatrix.SpecificFilter,
                    MultipleRows = leftMatrix.ColCount!=1?leftMatrix.MultipleRows:rightMatrix.MultipleRows
                };


                result = resultMatrix;
                //находим фильтр, по которому будет производиться операция
                var specificFilter = leftMatrix.SpecificFilterCount <= rightMatrix.SpecificFilterCount
                    ? leftMatrix.SpecificFilter : rightMatrix.SpecificFilter;

                var rows = selectedRows.Count;
                var cols = columns.Count;
                // rightCol indexes the single-column side. It advances with col only when the left
                // operand has several columns and so does the right. If the left operand has one
                // column, rightColCount is 1, rightCol stays 0, and that single column is paired
                // with every column of the right operand.
                var rightColCount = leftMatrix.ColCount != 1 ? rightMatrix.ColCount : leftMatrix.ColCount;
                for (int row = 0; row < rows; row++)
                {
                    for (int col = 0, rightCol = 0; col < cols; col++)
                    {
                        result[row, col] = leftMatrix.ColCount != 1 ? op(leftMatrix.FindBySpecific(selectedRows[row], col, specificFilter),
                                                             rightMatrix.FindBySpecific(selectedRows[row], rightCol, specificFilter))
                                                     :
                                                             op(leftMatrix.FindBySpecific(selectedRows[row], rightCol, specificFilter),
                                                            rightMatrix.FindBySpecific(selectedRows[row], col, specificFilter));
                        if (rightColCount > 1)
                            rightCol++;
                    }
                }
            }
            else if (leftMatrix.IsCompatible(rightMatrix))
            {
                // The result copies the superset operand. The other operand's row or column index
                // advances only when it has more than one row or column, so its single row or
                // column is repeated. For example, a 3x2 superset with a 1x2 operand pairs every
                // row with row 0.
                var leftSuperSet = leftMatrix.IsSuper(rightMatrix);
                var resultMatrix = new BooleanMatrix<T, T1>(leftSuperSet ? leftMatrix : rightMatrix);

                result = resultMatrix;
                var firstCols = leftSuperSet ? leftMatrix.ColCount : rightMatrix.ColCount;
                var firstRows = leftSuperSet ? leftMatrix.RowCount : rightMatrix.RowCount;
                var secondColCount = leftSuperSet ? rightMatrix.ColCount : leftMatrix.ColCount;
                var secondRowCount = leftSuperSet ? rightMatrix.RowCount : leftMatrix.RowCount;
                for (int row = 0, secondRow = 0; row < firstRows; row++)
                {
                    for (int col = 0, secondCol = 0; col < firstCols; col++)
                    {
                        resultMatrix[row, col] = leftSuperSet
                                                     ? op(leftMatrix[row, col], rightMatrix[secondRow, secondCol])
                                                     : op(leftMatrix[secondRow, secondCol], rightMatrix[row, col]);
                        if (secondColCount > 1)
                            secondCol++;
                    }
                    if (secondRowCount > 1)
                        secondRow++;
                }
            }
            else
            {
                // Incompatible operands are each reduced to one boolean using their own Weak flag.
                // The result is a scalar matrix that takes the left operand's Weak flag.
                var left = leftMatrix.Weak ? leftMatrix.WeakValue : leftMatrix.StrongValue;
                var right = rightMatrix.Weak ? rightMatrix.WeakValue : rightMatrix.StrongValue;
                result = CreateScalarMatrix(op(left, right), leftMatrix.Weak);
            }
            return result;
        }
    }
}
