/*
 * Holds the candidate RawMatrix readings of one operand and combines two such sets cell by cell.
 * DoOperation applies a ValueOp to every compatible pair of candidates and keeps the results.
 * DoCompare applies a CompareOp to every pair and then settles on a single BooleanMatrix. When
 * exactly one operand has a single candidate, both methods first narrow the other operand to
 * candidates shaped like it. Rows are then aligned by specific keys, or a one-row or one-column
 * side is broadcast across the other, and picks whose boolean results disagree are rejected with
 * an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FormatCheck4PX_Interfaces;
using Irony.Interpreter;

namespace RenbeTor {
    /// <summary>
    /// Представляет класс для операций с матрицей (вектором).
    /// </summary>
    /// <typeparam name="T">Тип значения матрицы.</typeparam>
    /// <typeparam name="C">Тип стратегии вычисления значения.</typeparam>
    public partial class Matrix<T, C> where T : struct where C : ICalculator<T>, new() {
        #region Nested Types

        /// <summary>
        /// Combines two cell values into one; both inputs and the result are nullable.
        /// </summary>
        protected delegate Nullable<T> ValueOp(Nullable<T> value1, Nullable<T> value2);
        /// <summary>
        /// Compares two cell values within the fault tolerance. DoCompare passes weak as true in
        /// the key-aligned branch and as isArguments in the positional branch.
        /// </summary>
        protected delegate bool CompareOp(Nullable<T> value1, Nullable<T> value2, double fault, bool weak);
        public delegate Matrix<T, C> UnaryFunction(Matrix<T, C> matrix);
        /// <summary>
        /// Maps a candidate index to the matching cell of DoCompare's pair array, so ChooseOne can
        /// scan one row or one column of it.
        /// </summary>
        private delegate BooleanMatrix<Matrix<T, C>, T> GetResult(int index);

        #endregion Nested Types


        #region Fields

        /// <summary>
        /// Created once per closed generic type through the new() constraint.
        /// </summary>
        private static readonly C s_calculator = new C();
        /// <summary>
        /// Candidate matrices for this operand. DoOperation and DoCompare pair every left candidate
        /// with every right one.
        /// </summary>
        public List<RawMatrix<T>> Matrixes = new List<RawMatrix<T>>();

        #endregion Fields


        #region Properties

        /// <summary>
        /// Возвращает количество матриц.
        /// </summary>
        public int Count {
            get {
                return Matrixes.Count;
            }
        }

        #endregion Properties


        #region Constructors

        public Matrix() {
        }

        /// <summary>
        /// Starts with exactly one candidate built from the section, row headers and column names.
        /// </summary>
        public Matrix(int section, IEnumerable<string[]> rows, IEnumerable<string> columns) {
            Matrixes.Add(new RawMatrix<T>(section, rows, columns));
        }

        #endregion Constructors


        #region Static Methods

        /// <summary>
        /// Wraps a one-cell matrix in section 0; a null value is handed on as is to
        /// RawMatrix.CreateScalarMatrix.
        /// </summary>
        public static Matrix<T, C> CreateScalarMatrix(Nullable<T> value) {
            Matrix<T, C> matrix = new Matrix<T, C>();
            matrix.AddIfNotExists(RawMatrix<T>.CreateScalarMatrix(0, value));
            return matrix;
        }

        /// <summary>
        /// Returns every matrix produced by a compatible pair, cut down to the strong-compatible
        /// ones when there are several. When no pair matches, the result is an empty Matrix and no
        /// exception is thrown.
        /// </summary>
        protected static Matrix<T, C> DoOperation(Matrix<T, C> leftMatrix, Matrix<T, C> rightMatrix, ValueOp op) {
            Matrix<T, C> result = new Matrix<T, C>();
            Matrix<T, C> strongResult = new Matrix<T, C>();

            //если один из операндов матрица
            if (leftMatrix.Count > 1 || rightMatrix.Count > 1) {
                // The operand with a single candidate supplies the reference, and the other
                // operand is filtered against it. If both operands have several candidates,
                // neither assignment runs, the reference stays empty and no filtering happens.
                Matrix<T, C> matrixWithManyValues = new Matrix<T, C>();
                Matrix<T, C> matrixToTest = new Matrix<T, C>();
                bool left = true;
                if (leftMatrix.Count == 1) {
                    matrixWithManyValues = leftMatrix;
                    matrixToTest = rightMatrix;
                }
                if (rightMatrix.Count == 1) {
                    // left records which side was filtered. The filtered set replaces the right
                    // operand when the left one was the reference, and the left operand otherwise.
                    left = false;
                    matrixWithManyValues = rightMatrix;
                    matrixToTest = leftMatrix;
                }

                // Filtering is skipped for a scalar reference, so every candidate of the other
                // operand stays in play.
                if (matrixWithManyValues.Count != 0 && !matrixWithManyValues.Matrixes[0].IsScalar()) {
                    RawMatrix<T> matrixToCheck = matrixWithManyValues.Matrixes[0];
                    // выделение только тех матриц, которые обладают такой же шапкой
                    Matrix<T, C> newMatrixToTest = new Matrix<T, C>();
                    for (int matrixToTestIndex = 0; matrixToTestIndex < matrixToTest.Count; matrixToTestIndex++) {
                        // The two branches together keep a candidate with the same column count
                        // and either the same row count or both filtered by specific. For a
                        // reference of 3x2 filtered by specific, a 5x2 filtered candidate is kept,
                        // while a 5x2 unfiltered one is dropped.
                        if ((matrixToCheck.RowCount == matrixToTest.Matrixes[matrixToTestIndex].RowCount &&
                            matrixToCheck.BySpecificFilter == matrixToTest.Matrixes[matrixToTestIndex].BySpecificFilter ||
                            matrixToCheck.BySpecificFilter && matrixToTest.Matrixes[matrixToTestIndex].BySpecificFilter) &&
                            matrixToCheck.ColCount == matrixToTest.Matrixes[matrixToTestIndex].ColCount)
                            newMatrixToTest.AddIfNotExists(matrixToTest.Matrixes[matrixToTestIndex]);
                        else if (matrixToCheck.RowCount == matrixToTest.Matrixes[matrixToTestIndex].RowCount &&
                            matrixToCheck.ColCount == matrixToTest.Matrixes[matrixToTestIndex].ColCount)
                            newMatrixToTest.AddIfNotExists(matrixToTest.Matrixes[matrixToTestIndex]);
                    }

                    // If nothing matched, the operand keeps all its candidates rather than
                    // becoming empty.
                    if (newMatrixToTest.Count > 0) {
                        if (left)
                            rightMatrix = newMatrixToTest;
                        else
                            leftMatrix = newMatrixToTest;
                    }
                }
            }

            // With m left and n right candidates, up to m·n pairs are tried. AddIfNotExists drops
            // repeated results.
            foreach (RawMatrix<T> leftRaw in leftMatrix.Matrixes) {
                foreach (RawMatrix<T> rightRaw in rightMatrix.Matrixes) {
                    // Pairs from the same section carrying different positive convolution marks
                    // are never combined.
                    if (leftRaw.ConvolutionSpecific > 0 && rightRaw.ConvolutionSpecific > 0 && leftRaw.ConvolutionSpecific != rightRaw.ConvolutionSpecific && leftRaw.Section == rightRaw.Section)
                        continue;

                    // The key-aligned branch needs both sides filtered by specific and equal
                    // column counts, or one side with a single column. It also needs the first
                    // three SpecificDicts entries equal under ==, so both sides must have at least
                    // three entries.
                    if (leftRaw.BySpecificFilter && rightRaw.BySpecificFilter && (leftRaw.ColCount == rightRaw.ColCount || leftRaw.ColCount == 1 || rightRaw.ColCount == 1) &&
                        leftRaw.SpecificDicts[0] == rightRaw.SpecificDicts[0] && leftRaw.SpecificDicts[1] == rightRaw.SpecificDicts[1] && leftRaw.SpecificDicts[2] == rightRaw.SpecificDicts[2]) {
                        // The comparer looks at one more key column than the larger filter count:
                        // counts 2 and 3 give Length 4.
                        SpecificComparer comparer = new SpecificComparer {
                            Length = Math.Max(leftRaw.SpecificFilterCount, rightRaw.SpecificFilterCount) + 1,
                            SpecificFilter = leftRaw.SpecificFilter
                        };
                        IEnumerable<string[]> rowsDst = CollectionHelper.DistinctMerge(leftRaw.Rows, rightRaw.Rows, comparer);
                        // Удаляем из матрицы записи, имеющие '' в колонках, относящихся к показателям
                        List<string[]> rows234 = new List<string[]>();
                        foreach (string[] row in rowsDst) {
                            // A row is dropped only when it is longer than three items and items
                            // 1, 2 and 3 are all empty. So ["x","","",""] is dropped, while
                            // ["x","","","5"] and ["x","",""] are kept.
                            if (!(row.Length != 1 && row[1] == string.Empty && row.Length > 2 && row[2] == string.Empty) ||
                                (row.Length <= 3 || row[3] != string.Empty))
                                rows234.Add(row);
                        }
                        // Columns come from the multi-column side; when the left side has one
                        // column, the right side's columns are used.
                        List<string> columns = (leftRaw.ColCount != 1) ? leftRaw.Columns : rightRaw.Columns;
                        // If every merged row was dropped, the rows of the side that supplied the
                        // columns are used instead, so the result is never left rowless.
                        if (rows234.Count == 0)
                            rows234 = (leftRaw.ColCount != 1) ? leftRaw.Rows : rightRaw.Rows;
                        // The result copies the filter metadata from the left operand.
                        RawMatrix<T> resultRaw = new RawMatrix<T>(leftRaw.Section, rows234, columns) {
                            BySpecificFilter = true,
                            SpecificFilterCount = leftRaw.SpecificFilterCount,
                            SpecificFilter = leftRaw.SpecificFilter,
                            MultipleRows = leftRaw.ColCount != 1 ? leftRaw.MultipleRows : rightRaw.MultipleRows,
                            ConvolutionSpecific = leftRaw.ConvolutionSpecific,
                            SpecificDicts = leftRaw.SpecificDicts
                        };

                        int rCount = rows234.Count;
                        int cCount = columns.Count;
                        // commCol exceeds 1 only when both sides have several columns. In that
                        // case skipped tracks cIndex; otherwise it stays 0 and the single column
                        // is reused. For a 3-column left side and a 1-column right side, right
                        // column 0 meets each of the three left columns.
                        int commCol = leftRaw.ColCount != 1 ? rightRaw.ColCount : leftRaw.ColCount;
                        for (int rIndex = 0; rIndex < rCount; rIndex++) {
                            for (int cIndex = 0, skipped = 0; cIndex < cCount; cIndex++) {
                                // Values are found by row key through FindBySpecific rather than
                                // by position, so rows that appear in only one operand still reach
                                // op, looked up with the shared key.
                                resultRaw[rIndex, cIndex] = (leftRaw.ColCount != 1) ?
                                                                op(leftRaw.FindBySpecific(rows234[rIndex], cIndex, leftRaw.SpecificFilter), rightRaw.FindBySpecific(rows234[rIndex], skipped, leftRaw.SpecificFilter)) :
                                                                op(leftRaw.FindBySpecific(rows234[rIndex], skipped, leftRaw.SpecificFilter), rightRaw.FindBySpecific(rows234[rIndex], cIndex, leftRaw.SpecificFilter));
                                if (commCol > 1)
                                    skipped++;
                            }
                        }
                        // The key-aligned result counts as strongly compatible, so it goes into
                        // both sets.
                        result.AddIfNotExists(resultRaw);
                        strongResult.AddIfNotExists(resultRaw);

                        // When both sides have a single row, a second result is added that is
                        // built by position. It carries no by-specific flag, so later steps can
                        // treat it as a plain row.
                        if (leftRaw.RowCount == 1 && rightRaw.RowCount == 1) {
                            List<string> columns2 = (leftRaw.ColCount != 1) ? leftRaw.Columns : rightRaw.Columns;
                            List<string[]> rows2 = (leftRaw.ColCount != 1) ? leftRaw.Rows : rightRaw.Rows;
                            RawMatrix<T> rawResult2 = new RawMatrix<T>(leftRaw.Section, rows2, columns2) { ConvolutionSpecific = leftRaw.ConvolutionSpecific, SpecificDicts = leftRaw.SpecificDicts };
                            cCount = columns2.Count;
                            commCol = leftRaw.ColCount != 1 ? rightRaw.ColCount : leftRaw.ColCount;
                            for (int cIndex = 0, skipped = 0; cIndex < cCount; cIndex++) {
                                rawResult2[0, cIndex] = (leftRaw.ColCount != 1) ?
                                                                op(leftRaw[0, cIndex], rightRaw[0, skipped]) :
                                                                op(leftRaw[0, skipped], rightRaw[0, cIndex]);
                                if (commCol > 1)
                                    skipped++;
                            }
                            result.AddIfNotExists(rawResult2);
                            strongResult.AddIfNotExists(rawResult2);
                        }
                    } else if (leftRaw.IsCompatible(rightRaw)) {
                        // swp chooses which operand gives the result its shape and headers: true
                        // means the left side, false the right side.
                        bool swp = leftRaw.IsSuper(rightRaw);
                        // With equal shapes, a right side filtered by specific wins over a left
                        // side that is unfiltered or rowless, so the result keeps the right side's
                        // row keys.
                        if (swp && leftRaw.RowCount == rightRaw.RowCount && leftRaw.ColCount == rightRaw.ColCount && ((!leftRaw.BySpecificFilter || leftRaw.WithoutRows) && rightRaw.BySpecificFilter))
                            swp = false;
                        RawMatrix<T> rval = new RawMatrix<T>(swp ? leftRaw : rightRaw);
                        // The l-prefixed counts describe the shape-giving side and the r-prefixed
                        // counts the other side.
                        int lColCount = swp ? leftRaw.ColCount : rightRaw.ColCount;
                        int lRowCount = swp ? leftRaw.RowCount : rightRaw.RowCount;
                        int rColCount = swp ? rightRaw.ColCount : leftRaw.ColCount;
                        int rRowCount = swp ? rightRaw.RowCount : leftRaw.RowCount;

                        // The other side's row and column indexes advance only when it has more
                        // than one row or column. A 4x3 shape against a 1x3 operand therefore
                        // reuses that single row for all four rows; rColIndex restarts on each
                        // row.
                        for (int lRowIndex = 0, rRowIndex = 0; lRowIndex < lRowCount; lRowIndex++) {
                            for (int lColIndex = 0, rColIndex = 0; lColIndex < lColCount; lColIndex++) {
                                // op always receives the left operand's value first. When swp is
                                // false, the left side is the one indexed by the r-prefixed
                                // counters.
                                if (!leftRaw.WithoutRows && !rightRaw.WithoutRows)
                                    rval[lRowIndex, lColIndex] = swp ? op(leftRaw[lRowIndex, lColIndex], rightRaw[rRowIndex, rColIndex]) :
                                                                            op(leftRaw[rRowIndex, rColIndex], rightRaw[lRowIndex, lColIndex]);
                                else
                                    rval[lRowIndex, lColIndex] = swp ? (leftRaw.WithoutRows ? op(default(T), rightRaw[rRowIndex, rColIndex]) : op(leftRaw[lRowIndex, lColIndex], default(T))) :
                                                                            (rightRaw.WithoutRows ? op(leftRaw[rRowIndex, rColIndex], default(T)) : op(default(T), rightRaw[lRowIndex, lColIndex]));
                                if (rColCount > 1)
                                    rColIndex++;
                            }
                            if (rRowCount > 1)
                                rRowIndex++;
                        }
                        // Filter metadata is copied from an operand whose shape equals the result.
                        // The right operand is checked second, so it wins when both qualify.
                        if (!leftRaw.WithoutRows && leftRaw.BySpecificFilter && (leftRaw.ColCount == rval.ColCount && leftRaw.RowCount == rval.RowCount)) {
                            rval.BySpecificFilter = true;
                            rval.SpecificFilterCount = leftRaw.SpecificFilterCount;
                            rval.SpecificFilter = leftRaw.SpecificFilter;
                            rval.MultipleRows = leftRaw.MultipleRows;
                            rval.ConvolutionSpecific = leftRaw.ConvolutionSpecific;
                            rval.SpecificDicts = leftRaw.SpecificDicts;
                        }

                        if (!rightRaw.WithoutRows && rightRaw.BySpecificFilter && (rightRaw.ColCount == rval.ColCount && rightRaw.RowCount == rval.RowCount)) {
                            rval.BySpecificFilter = true;
                            rval.SpecificFilterCount = rightRaw.SpecificFilterCount;
                            rval.SpecificFilter = rightRaw.SpecificFilter;
                            rval.MultipleRows = rightRaw.MultipleRows;
                            rval.ConvolutionSpecific = rightRaw.ConvolutionSpecific;
                            rval.SpecificDicts = rightRaw.SpecificDicts;
                        }
                        // Every compatible pair reaches result; only strongly compatible pairs
                        // also reach strongResult.
                        result.AddIfNotExists(rval);

                        if (leftRaw.IsStrongCompatible(rightRaw))
                            strongResult.AddIfNotExists(rval);
                    }
                }
            }


            // если множество сильной совместимости не пустое, то в нем находятся совместимые строки из всех операндов.
            // Если результат содержит хотя бы одну неколичественную матрицу,
            // то чистим результат, заменяя его множеством сильной совместимости.
            if (result.Count > 1 && strongResult.Count > 0) {
                // Scalar results move into the strong set too. For example, three results made of
                // one strong matrix, one other matrix and one scalar shrink to the strong matrix
                // and the scalar.
                foreach (RawMatrix<T> resultRaw in result.Matrixes) {
                    // Тем не менее из результата не удаляются скалярные матрицы
                    if (resultRaw.IsScalar())
                        strongResult.AddIfNotExists(resultRaw);
                }
                // When there is a single result or no strong one, the result is returned
                // unchanged.
                result = strongResult;
            }

            return result;
        }

        /// <summary>
        /// Возвращает признак того, что матрица является скалярной.
        /// Скалярная матрица содержит один столбей и одну строку.
        /// </summary>
        /// <param name="matrix">Вектор-матрица</param>
        /// <returns>Если матрица является скалряной, то true, иначе false.</returns>
        internal static bool IsScalar(RawMatrix<T> matrix) {
            // Serves as the Predicate passed to List.FindIndex in DoCompare and ChooseOne.
            return matrix.IsScalar();
        }

        /// <summary>
        /// Builds a BooleanMatrix for every left and right candidate pair, leaving a cell null when
        /// its pair is skipped or incompatible, then picks one cell. The chosen matrix records the
        /// left candidate it came from in LeftOperand; weak is handed to each BooleanMatrix
        /// constructor.
        /// </summary>
        protected static BooleanMatrix<Matrix<T, C>, T> DoCompare(Matrix<T, C> leftMatrix, Matrix<T, C> rightMatrix, CompareOp op, IArithmeticSetup arithmeticSetup, bool weak, bool weakCompare) {
            BooleanMatrix<Matrix<T, C>, T>[,] result = new BooleanMatrix<Matrix<T, C>, T>[leftMatrix.Matrixes.Count, rightMatrix.Matrixes.Count];

            if (leftMatrix.Count > 1 || rightMatrix.Count > 1) {
                Matrix<T, C> matrixWithManyValues = new Matrix<T, C>();
                Matrix<T, C> matrixToTest = new Matrix<T, C>();
                bool left = true;
                if (leftMatrix.Count == 1) {
                    matrixWithManyValues = leftMatrix;
                    matrixToTest = rightMatrix;
                }
                if (rightMatrix.Count == 1) {
                    left = false;
                    matrixWithManyValues = rightMatrix;
                    matrixToTest = leftMatrix;
                }

                // Unlike DoOperation, the filter also applies to a scalar reference, which keeps
                // only scalar candidates. The third branch adds filtered candidates whose row
                // count differs but whose column count matches.
                if (matrixWithManyValues.Count != 0) {
                    RawMatrix<T> matrixToCheck = matrixWithManyValues.Matrixes[0];
                    // выделение только тех матриц, которые обладают такой же шапкой
                    Matrix<T, C> newMatrixToTest = new Matrix<T, C>();
                    for (int matrixToTestIndex = 0; matrixToTestIndex < matrixToTest.Count; matrixToTestIndex++) {
                        if (matrixToCheck.IsScalar()) {
                            if (matrixToTest.Matrixes[matrixToTestIndex].IsScalar())
                                newMatrixToTest.AddIfNotExists(matrixToTest.Matrixes[matrixToTestIndex]);
                        } else if (matrixToCheck.RowCount == matrixToTest.Matrixes[matrixToTestIndex].RowCount && matrixToCheck.ColCount == matrixToTest.Matrixes[matrixToTestIndex].ColCount)
                            newMatrixToTest.AddIfNotExists(matrixToTest.Matrixes[matrixToTestIndex]);
                        else if ((matrixToCheck.RowCount == matrixToTest.Matrixes[matrixToTestIndex].RowCount &&
                            matrixToCheck.BySpecificFilter == matrixToTest.Matrixes[matrixToTestIndex].BySpecificFilter ||
                            matrixToCheck.BySpecificFilter && matrixToTest.Matrixes[matrixToTestIndex].BySpecificFilter) &&
                            matrixToCheck.ColCount == matrixToTest.Matrixes[matrixToTestIndex].ColCount)
                            newMatrixToTest.AddIfNotExists(matrixToTest.Matrixes[matrixToTestIndex]);
                    }

                    if (newMatrixToTest.Count > 0) {
                        if (left)
                            rightMatrix = newMatrixToTest;
                        else
                            leftMatrix = newMatrixToTest;
                    }
                }
            }

            // Without an arithmetic setup, fault stays 0 and Round is not called; a negative
            // configured fault is raised to 0.
            double fault = 0;
            if (arithmeticSetup != null) {
                fault = arithmeticSetup.Fault;
                if (fault < 0)
                    fault = 0;
                // Both operand sets pass through Round at the configured precision before any pair
                // is compared.
                Round(leftMatrix, arithmeticSetup.Precision, 0);
                Round(rightMatrix, arithmeticSetup.Precision, 0);
            }

            for (int i = 0; i < leftMatrix.Matrixes.Count; i++) {
                for (int j = 0; j < rightMatrix.Matrixes.Count; j++) {
                    RawMatrix<T> leftRaw = leftMatrix.Matrixes[i];
                    RawMatrix<T> rightRaw = rightMatrix.Matrixes[j];
                    if (leftRaw.ConvolutionSpecific > 0 && rightRaw.ConvolutionSpecific > 0 && leftRaw.ConvolutionSpecific != rightRaw.ConvolutionSpecific && leftRaw.Section == rightRaw.Section)
                        continue;

                    if (leftRaw.BySpecificFilter && rightRaw.BySpecificFilter && (leftRaw.ColCount == rightRaw.ColCount || leftRaw.ColCount == 1 || rightRaw.ColCount == 1) &&
                        leftRaw.SpecificDicts[0] == rightRaw.SpecificDicts[0] && leftRaw.SpecificDicts[1] == rightRaw.SpecificDicts[1] && leftRaw.SpecificDicts[2] == rightRaw.SpecificDicts[2]) {
                        SpecificComparer comparer = new SpecificComparer {
                            Length = Math.Max(leftRaw.SpecificFilterCount, rightRaw.SpecificFilterCount) + 1,
                            SpecificFilter = leftRaw.SpecificFilter
                        };
                        IEnumerable<string[]> rowsDst = CollectionHelper.DistinctMerge(leftRaw.Rows, rightRaw.Rows, comparer);
                        // Удаляем из матрицы записи, имеющие '' в колонках, относящихся к показателям
                        List<string[]> rows234 = new List<string[]>();
                        foreach (string[] row in rowsDst) {
                            if (!(row.Length != 1 && row[1] == string.Empty && row.Length > 2 && row[2] == string.Empty) ||
                                (row.Length <= 3 || row[3] != string.Empty))
                                rows234.Add(row);
                        }
                        List<string> columns = (leftRaw.ColCount != 1) ? leftRaw.Columns : rightRaw.Columns;
                        if (rows234.Count == 0)
                            rows234 = (leftRaw.ColCount != 1) ? leftRaw.Rows : rightRaw.Rows;

                        // SpecificFilterCount receives the merged key length, the larger count
                        // plus 1, and not the left side's own count.
                        result[i, j] = new BooleanMatrix<Matrix<T, C>, T>(leftRaw.Section, rows234, columns, weak) {
                            BySpecificFilter = true,
                            SpecificFilterCount = comparer.Length,
                            SpecificFilter = leftRaw.SpecificFilter,
                            MultipleRows = (leftRaw.ColCount != 1) ? leftRaw.MultipleRows : rightRaw.MultipleRows,
                            LeftArg = leftRaw,
                            RightArg = rightRaw,
                            ConvolutionSpecific = leftRaw.ConvolutionSpecific,
                            SpecificDicts = leftRaw.SpecificDicts
                        };

                        int rCount = rows234.Count;
                        int cCount = columns.Count;
                        int commCol = leftRaw.ColCount != 1 ? rightRaw.ColCount : leftRaw.ColCount;
                        for (int rIndex = 0; rIndex < rCount; rIndex++) {
                            for (int cIndex = 0, skipped = 0; cIndex < cCount; cIndex++) {
                                // Two rowless sides under a weak compare yield true without
                                // calling op.
                                if (leftRaw.WithoutRows && rightRaw.WithoutRows && weakCompare)
                                    result[i, j][rIndex, cIndex] = true;
                                else
                                    result[i, j][rIndex, cIndex] = (leftRaw.ColCount != 1) ? op(leftRaw.FindBySpecific(rows234[rIndex], cIndex, leftRaw.SpecificFilter), rightRaw.FindBySpecific(rows234[rIndex], skipped, leftRaw.SpecificFilter), fault, true) :
                                                                                op(leftRaw.FindBySpecific(rows234[rIndex], skipped, leftRaw.SpecificFilter), rightRaw.FindBySpecific(rows234[rIndex], cIndex, leftRaw.SpecificFilter), fault, true);
                                if (commCol > 1)
                                    skipped++;
                            }
                        }
                    } else if (leftRaw.IsCompatible(rightRaw)) {
                        bool swp = leftRaw.IsSuper(rightRaw);
                        // The equal-shape override applies whatever IsSuper returned, so an
                        // unfiltered or rowless left side always yields to a filtered right side
                        // of the same shape.
                        if (leftRaw.RowCount == rightRaw.RowCount && leftRaw.ColCount == rightRaw.ColCount && ((!leftRaw.BySpecificFilter || leftRaw.WithoutRows) && rightRaw.BySpecificFilter))
                            swp = false;
                        RawMatrix<T> s = swp ? leftRaw : rightRaw;
                        result[i, j] = new BooleanMatrix<Matrix<T, C>, T>(s.Section, s.Rows, s.Columns, weak);
                        int lColCount = swp ? leftRaw.ColCount : rightRaw.ColCount;
                        int lRowCount = swp ? leftRaw.RowCount : rightRaw.RowCount;
                        int rColCount = swp ? rightRaw.ColCount : leftRaw.ColCount;
                        int rRowCount = swp ? rightRaw.RowCount : leftRaw.RowCount;
                        // Passed to op as its weak flag. It is true when both sections are
                        // positive or when weakCompare is false.
                        bool isArguments = (rightRaw.Section > 0 && leftRaw.Section > 0) || !weakCompare;

                        for (int lRowIndex = 0, rRowIndex = 0; lRowIndex < lRowCount; lRowIndex++) {
                            for (int lColIndex = 0, rColIndex = 0; lColIndex < lColCount; lColIndex++) {
                                if (!leftRaw.WithoutRows && !rightRaw.WithoutRows) {
                                    result[i, j][lRowIndex, lColIndex] = swp ? op(leftRaw[lRowIndex, lColIndex], rightRaw[rRowIndex, rColIndex], fault, isArguments) :
                                                                            op(leftRaw[rRowIndex, rColIndex], rightRaw[lRowIndex, lColIndex], fault, isArguments);
                                } else if (leftRaw.WithoutRows && rightRaw.Section > 0 || rightRaw.WithoutRows && leftRaw.Section > 0) {
                                    result[i, j][lRowIndex, lColIndex] = swp ? (leftRaw.WithoutRows ? op(default(T), rightRaw[rRowIndex, rColIndex], fault, isArguments) : op(leftRaw[lRowIndex, lColIndex], default(T), fault, isArguments)) :
                                                                            (rightRaw.WithoutRows ? op(leftRaw[rRowIndex, rColIndex], default(T), fault, isArguments) : op(default(T), rightRaw[lRowIndex, lColIndex], fault, isArguments));
                                } else
                                    result[i, j][lRowIndex, lColIndex] = true;
                                if (rColCount > 1)
                                    rColIndex++;
                            }
                            if (rRowCount > 1)
                                rRowIndex++;
                        }
                        // LeftArg and RightArg keep the source pair next to each result.
                        result[i, j].LeftArg = leftRaw;
                        result[i, j].RightArg = rightRaw;
                        if (!leftRaw.WithoutRows && leftRaw.BySpecificFilter && (leftRaw.ColCount == result[i, j].ColCount && leftRaw.RowCount == result[i, j].RowCount)) {
                            result[i, j].BySpecificFilter = true;
                            result[i, j].SpecificFilterCount = leftRaw.SpecificFilterCount;
                            result[i, j].SpecificFilter = leftRaw.SpecificFilter;
                            result[i, j].MultipleRows = leftRaw.MultipleRows;
                            result[i, j].ConvolutionSpecific = leftRaw.ConvolutionSpecific;
                            result[i, j].SpecificDicts = leftRaw.SpecificDicts;
                        }

                        if (!rightRaw.WithoutRows && rightRaw.BySpecificFilter && (rightRaw.ColCount == result[i, j].ColCount && rightRaw.RowCount == result[i, j].RowCount)) {
                            result[i, j].BySpecificFilter = true;
                            result[i, j].SpecificFilterCount = rightRaw.SpecificFilterCount;
                            result[i, j].SpecificFilter = rightRaw.SpecificFilter;
                            result[i, j].MultipleRows = rightRaw.MultipleRows;
                            result[i, j].ConvolutionSpecific = rightRaw.ConvolutionSpecific;
                            result[i, j].SpecificDicts = rightRaw.SpecificDicts;
                        }
                    }
                }
            }

            BooleanMatrix<Matrix<T, C>, T> comp = null;
            int chosenIndex = -1;
            // More than one cell means the choice is ambiguous; a single cell is taken directly
            // below.
            if (result.Length > 1) {
                // ChooseOne scans the right candidates here, but LeftOperand must index the left
                // list, whose only entry is 0, so chosenIndex is overwritten.
                if (leftMatrix.Matrixes.Count == 1) {
                    comp = ChooseOne(leftMatrix.Matrixes[0], rightMatrix, index => result[0, index], out chosenIndex);
                    chosenIndex = 0;
                }
                // Here ChooseOne scans the left candidates, so its chosenIndex indexes the left
                // list directly.
                if (rightMatrix.Matrixes.Count == 1)
                    comp = ChooseOne(rightMatrix.Matrixes[0], leftMatrix, index => result[index, 0], out chosenIndex);

                // Among non-scalar pairs the one with the fewest rows is kept, since comp is
                // replaced only by a smaller RowCount. For example, pairs of 5 and 3 rows that
                // both convert to true yield the 3-row pair; if the 3-row pair converted to false,
                // the exception is thrown instead.
                if (leftMatrix.Matrixes.Count != 1 && rightMatrix.Matrixes.Count != 1) {
                    //выбор матрицы с максимальным количеством строк
                    for (int i = 0; i < leftMatrix.Matrixes.Count; i++) {
                        if (!leftMatrix.Matrixes[i].IsScalar()) {
                            for (int j = 0; j < rightMatrix.Matrixes.Count; j++) {
                                if (!rightMatrix.Matrixes[j].IsScalar() && result[i, j] != null) {
                                    if (comp != null) {
                                        // проверка корректности выбора - результаты выбора матрицы должны быть не больше друг-друга
                                        if ((bool)comp != (bool)result[i, j])
                                            throw new RuntimeException("Выражение допускает несколько вариантов вычисления");
                                        if (comp.RowCount > result[i, j].RowCount) {
                                            comp = result[i, j];
                                            chosenIndex = i;
                                        }
                                    } else {
                                        comp = result[i, j];
                                        chosenIndex = i;
                                    }
                                }
                            }
                        }
                    }
                    // If no non-scalar pair qualified, the pair of the first scalar candidate on
                    // each side is used, provided its cell was filled.
                    if (comp == null) {
                        int leftIndex = leftMatrix.Matrixes.FindIndex(IsScalar);
                        int rightIndex = rightMatrix.Matrixes.FindIndex(IsScalar);
                        if (leftIndex != -1 && rightIndex != -1 && result[leftIndex, rightIndex] != null) {
                            chosenIndex = leftIndex;
                            comp = result[leftIndex, rightIndex];
                        }
                    }
                }
            } else if (result.Length > 0)
                comp = result[0, 0];

            // This is also reached when the only pair was skipped and its cell stayed null.
            if (comp == null)
                throw new RuntimeException("Выражение не может быть вычислено из-за несовпадения числа строк или столбцов операндов выражения");

            // Without a recorded choice the whole left set becomes LeftOperand; otherwise
            // LeftOperand holds just the chosen left candidate.
            if (chosenIndex < 0)
                comp.LeftOperand = leftMatrix;
            else {
                comp.LeftOperand = new Matrix<T, C>();
                comp.LeftOperand.Matrixes.Add(leftMatrix.Matrixes[chosenIndex]);
            }
            return comp;
        }

        /// <summary>
        /// Picks the cell for the single candidate matrix by scanning matrixToTest's candidates
        /// through getResult, and reports the chosen index. Both passes keep the candidate with the
        /// fewest rows and throw when two results convert to different booleans.
        /// </summary>
        private static BooleanMatrix<Matrix<T, C>, T> ChooseOne(RawMatrix<T> matrix, Matrix<T, C> matrixToTest, GetResult getResult, out int chosenIndex) {
            BooleanMatrix<Matrix<T, C>, T> comp = null;
            chosenIndex = -1;
            // Candidates of Normal kind skip both shape passes and fall straight to the scalar
            // fallback.
            if (matrix.Kind != FormatCheck4PX_Interfaces.OptionType.Normal) {
                for (int i = 0; i < matrixToTest.Matrixes.Count; i++) {
                    if (!matrixToTest.Matrixes[i].IsScalar() && matrix.RowCount == matrixToTest.Matrixes[i].RowCount
                                && matrix.ColCount == matrixToTest.Matrixes[i].ColCount) {
                        BooleanMatrix<Matrix<T, C>, T> res = getResult(i);
                        if (res != null) {
                            if (comp != null) {
                                if ((bool)comp != (bool)res)
                                    throw new RuntimeException("Выражение допускает несколько вариантов вычисления");
                                if (comp.RowCount > res.RowCount) {
                                    chosenIndex = i;
                                    comp = res;
                                }
                            } else {
                                chosenIndex = i;
                                comp = res;
                            }
                        }
                    }
                }
                // The second pass drops the shape test and accepts any non-scalar candidate with a
                // filled cell.
                if (comp != null)
                    return comp;
                for (int i = 0; i < matrixToTest.Matrixes.Count; i++) {
                    if (!matrixToTest.Matrixes[i].IsScalar()) {
                        BooleanMatrix<Matrix<T, C>, T> res = getResult(i);
                        if (res != null) {
                            if (comp != null) {
                                if ((bool)comp != (bool)res)
                                    throw new RuntimeException("Выражение допускает несколько вариантов вычисления");
                                if (comp.RowCount > res.RowCount) {
                                    chosenIndex = i;
                                    comp = res;
                                }
                            } else {
                                chosenIndex = i;
                                comp = res;
                            }
                        }
                    }
                }
            }
            // Falls back to the first scalar candidate; its cell may still be null, and the caller
            // must check for that.
            if (comp == null) {
                int indexScalaraMatrix = matrixToTest.Matrixes.FindIndex(IsScalar);
                if (indexScalaraMatrix != -1) {
                    chosenIndex = indexScalaraMatrix;
                    comp = getResult(indexScalaraMatrix);
                }
            }
            return comp;
        }

        #endregion Static Methods


        #region Methods

        /// <summary>
        /// Возвращает строковое представление матриц.
        /// </summary>
        /// <returns>Строковое представление матриц.</returns>
        public override string ToString() {
            // Candidate strings are joined with no separator.
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < Matrixes.Count; i++)
                builder.AppendFormat("{0}", Matrixes[i]);
            return builder.ToString();
        }

        #endregion
    }
}
