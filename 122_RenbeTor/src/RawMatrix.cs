/*
 * A grid of nullable struct values labelled by row keys (string arrays) and column names, with
 * shape tests, label comparisons and reductions. Init sizes Values from the counts of Rows and
 * Columns, so the label lists fix the shape. Each reduction folds cells with a caller-supplied
 * ValueOp and returns a new matrix. It can fold the whole grid, each row, each column, or groups
 * of rows sharing key parts. The grouped column convolutions also write ConvolutionSpecific and
 * filter-count state onto this instance. They copy filter flags and dictionaries onto the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace RenbeTor {
  public class RawMatrix<T> where T:struct {
    /// <summary>
    /// IsTheSame calls this with 0 and true as the last two arguments.
    /// </summary>
    public delegate bool CompareOp(T? value1, T? value2, double fault, bool weak);
    public delegate T? ValueOp(T? value1, T? value2);

    /// <summary>
    /// Indexed [row][column]. Its size is fixed when constructed, so adding to Rows or Columns
    /// afterwards does not grow it.
    /// </summary>
    protected T?[][] Values;

    /// <summary>
    /// Entry j-1 decides whether key part j takes part in FindBySpecific matching. Part 0 is never
    /// filtered there.
    /// </summary>
    public bool[] SpecificFilter = new []{false, false, false};
    public string[] SpecificDicts = new [] {string.Empty, string.Empty, string.Empty};

    public List<string[]> Rows;
    public List<string> Columns;
    public int Section;

    /// <summary>
    /// Shared zero-size instance. With WithoutRows set, ToScalar returns a default scalar and the
    /// column convolutions return the instance itself.
    /// </summary>
    public static readonly RawMatrix<T> Empty = new RawMatrix<T>(0, new string[0][], new string[0]) { WithoutRows = true };

    public bool BySpecificFilter;
    public int SpecificFilterCount;
    public bool MultipleRows;
    public bool WithoutRows;
    public int ConvolutionSpecific;

    public T? this[int row, int column] {
      [DebuggerStepThrough]
      get {
        return Values[row][column];
      }
      [DebuggerStepThrough]
      set {
        Values[row][column] = value;
      }
    }

    public int RowCount {
      get {
        return Rows.Count;
      }
    }

    public int ColCount {
      get {
        return Columns.Count;
      }
    }

    /// <summary>
    /// For example, 1x1 is Scalar, 1x3 or 3x1 is Vector, and 0x0 or 2x3 is Matrix.
    /// </summary>
    public MatrixKind Kind {
      get {
        return IsScalar() ? MatrixKind.Scalar : (IsVector() ? MatrixKind.Vector : MatrixKind.Matrix);
      }
    }

    /// <summary>
    /// Shares other's Rows and Columns list instances but allocates fresh, all-null Values. Cell
    /// values and flags are not copied.
    /// </summary>
    public RawMatrix(RawMatrix<T> other) {
      Init(other.Section, other.Rows, other.Columns);
    }

    /// <summary>
    /// The sequences are copied into new lists, but each row key array is shared.
    /// </summary>
    public RawMatrix(int section, IEnumerable<string[]> rows, IEnumerable<string> columns) {
      Init(section, new List<string[]>(rows), new List<string>(columns));
    }
    /// <summary>
    /// Scans rows in order and returns the cell in the given column of the first matching row, or
    /// null if none match. A stored null looks the same as no match. Multi-part keys skip
    /// single-part rows and compare parts 1 up to the shorter length, counting only filtered parts.
    /// Example: key {"a","x","y"} with filter {true,false} matches any multi-part row whose part 1
    /// is "x".
    /// </summary>
    public T? FindBySpecific(string[] row, int column, bool[] specificFilter)
    {
        for (int i = 0; i < RowCount; i++)
        {
            int cmp = 0;
            int lrow = Math.Min(Rows[i].Length, row.Length);
            if (row.Length > 1)
            {
                // Only multi-part rows can match a multi-part key.
                if (Rows[i].Length == 1) continue;
                for (int j = 1; j < lrow; j++)
                    if (specificFilter[j - 1]) cmp += Math.Abs(string.CompareOrdinal(Rows[i][j], row[j]));
            }
            else
            {
                // A single-part key matches only single-part rows, compared by part 0.
                if (Rows[i].Length > 1) continue;
                cmp = string.CompareOrdinal(Rows[i][0], row[0]);
            }
            if (cmp == 0) return this[i, column];
        }
        return null;
    }
    
    private void Init(int section, List<string[]> rows, List<string> columns) {
      Section = section;
      Rows = rows;
      Columns = columns;
      // Every cell starts null.
      Values = new T?[Rows.Count][];
      int length = Columns.Count;
      for (int row = 0; row < Values.Length; row++)
        Values[row] = new T?[length];
    }

    public bool IsScalar() {
      return ColCount == 1 && RowCount == 1;
    }

    public bool IsVector() {
      // The inequality excludes 1x1, which IsScalar covers.
      return (ColCount == 1 || RowCount == 1) && ColCount != RowCount;
    }

    public bool IsCompatible(RawMatrix<T> other) {
      // True for equal shapes, for one side with a single row or single column and the other
      // dimension matching, or when either side is 1x1.
      return (RowCount == other.RowCount && ColCount == other.ColCount) || ((RowCount == 1 || other.RowCount == 1) && ColCount == other.ColCount) || ((ColCount == 1 || other.ColCount == 1) && RowCount == other.RowCount) || IsScalar() || other.IsScalar();
    }

    public bool IsStrongCompatible(RawMatrix<T> other)
    {
        // True if the row keys or the column names match. Because the length restriction is on, a
        // single-entry list on this side never counts as a match.
        return RowsCompare(Rows, other.Rows, false) || ListCompare(Columns, other.Columns, false);

    }

    public bool IsTheSame(RawMatrix<T> other, CompareOp op) {
      // Labels must match exactly, including single-entry lists, before any value is compared.
      // Cells that are null on both sides are skipped.
      if (RowCount != other.RowCount || ColCount != other.ColCount || !ListCompare(Columns, other.Columns, true) || !RowsCompare(Rows, other.Rows, true)) return false;
      for (int row = 0; row < RowCount; row++) {
        for (int col = 0; col < ColCount; col++)
          if ((this[row, col] != null || other[row, col] != null) && !op(this[row, col], other[row, col], 0, true)) return false;
      }
      return true;
    }

    private static bool ListCompare(List<string> list1, List<string> list2, bool noLengthRestriction) {
      // When noLengthRestriction is false, a list1 with a single element is never equal.
      if ((noLengthRestriction || list1.Count != 1) && (list1.Count == list2.Count)) {
        int lrow = list1.Count;
        for (int i = 0; i < lrow; i++)
          if (list1[i] != list2[i]) return false;
        return true;
      }
      return false;
    }
    private static bool RowsCompare(List<string[]> list1, List<string[]> list2, bool noLengthRestriction)
    {
        if ((noLengthRestriction || list1.Count != 1) && (list1.Count == list2.Count))
        {
            int lrow = list1.Count;
            for (int i = 0; i < lrow; i++)
            {
                // Only the common prefix of each key pair is compared, so {"a"} and {"a","b"}
                // count as equal.
                int lrow2 = Math.Min(list1[i].Length, list2[i].Length);
                for (int j = 0; j < lrow2; j++) 
                    if (list1[i][j] != list2[i][j]) return false;
            }
            return true;
        }
        return false;
    }

    public bool IsSuper(RawMatrix<T> other) {
      // Throws unless compatible. The result is true when this is at least as large as other in
      // both dimensions.
      if (!IsCompatible(other)) throw new InvalidOperationException("Неправильное использование метода IsSuper");
      return (RowCount == other.RowCount && ColCount == other.ColCount) || (RowCount >= other.RowCount && ColCount >= other.ColCount);
    }

    public static RawMatrix<T> CreateScalarMatrix(int section, T? value) {
      // "_" serves as the row key part and column name of a collapsed dimension.
      RawMatrix<T> matrix = new RawMatrix<T>(section, new[] {new[] {"_"}}, new[] {"_"});
      matrix[0, 0] = value;
      return matrix;
    }

    /// <summary>
    /// Folds every cell in row-major order, starting from default(T). Example: with an adding op,
    /// 2x2 values {1,2;3,null} give op(op(op(op(0,1),2),3),null). Handling of null is left to op.
    /// </summary>
    public RawMatrix<T> ToScalar(ValueOp op) {
      if (WithoutRows) {
        RawMatrix<T> scalar = CreateScalarMatrix(Section, new T());
        scalar.WithoutRows = true;
        return scalar;
      }

      T? sum = new T();
      int colLength = ColCount;
      int rowLength = RowCount;
      for (int row = 0; row < rowLength; row++) {
        for (int col = 0; col < colLength; col++)
          sum = op(sum, Values[row][col]);
      }
      return CreateScalarMatrix(Section, sum);
    }

    public RawMatrix<T> RowConvolution(ValueOp op) {
      // Shares this matrix's Rows array list, filter flags and dictionaries. The single "_" column
      // holds each row's fold.
      RawMatrix<T> result = new RawMatrix<T>(Section, Rows, new[] {"_"}) {SpecificFilter = this.SpecificFilter, ConvolutionSpecific = this.ConvolutionSpecific, SpecificDicts = this.SpecificDicts};
      int colLength = ColCount;
      int rowLength = RowCount;
      for (int row = 0; row < rowLength; row++) {
        T? sum = new T();
        for (int col = 0; col < colLength; col++)
          sum = op(sum, Values[row][col]);
        result[row, 0] = sum;
      }
      return result;
    }

    public RawMatrix<T> ColConvolution(ValueOp op) {
      // Returns this matrix itself, not a copy.
      if (WithoutRows) return this;
      // One "_" row that shares this matrix's Columns list.
      RawMatrix<T> result = new RawMatrix<T>(Section, new[] {new[] {"_"}}, Columns) {SpecificDicts = this.SpecificDicts};
      int colLength = ColCount;
      int rowLength = RowCount;
      for (int col = 0; col < colLength; col++) {
        T? sum = new T();
        for (int row = 0; row < rowLength; row++)
          sum = op(sum, Values[row][col]);
        result[0, col] = sum;
      }
      return result;
    }

    /// <summary>
    /// Merges runs of adjacent rows whose key parts 0 and 1 are equal, folding each column per run.
    /// Equal keys that are not adjacent produce separate result rows. Example: keys {a,x,p},
    /// {a,x,q}, {b,x,p} give result rows {a,x} and {b,x}. A missing part 1 counts as an empty
    /// string.
    /// </summary>
    public RawMatrix<T> ColSpec1Convolution(ValueOp op)
    {
        // This is set on this instance even when the method returns early.
        ConvolutionSpecific = 1;
        // Single-part row keys fall back to a plain column fold.
        if (RowCount > 0 && Rows[0].Length <= 1) return ColConvolution(op);
        // A matrix without rows is returned as is, after lowering its filter count by one step.
        if (WithoutRows)
        {
            if (SpecificFilterCount > 1)
            {
                SpecificFilterCount = 1;
            }
            else
            {
                SpecificFilterCount = 0;
                BySpecificFilter = false;
            }
            return this;
        }
        int colLength = ColCount;
        int rowLength = RowCount;

        string lastFirstString = string.Empty;
        string lastEndString = string.Empty;
        List<string[]> resultRows = new List<string[]>();
        for (int row = 0; row < rowLength; row++)
        {
            if (Rows[row][0] != lastFirstString || (Rows[row].Length > 1 ? Rows[row][1] : string.Empty) != lastEndString)
            {
                lastFirstString = Rows[row][0];
                lastEndString = Rows[row].Length > 1 ? Rows[row][1] : string.Empty;
                resultRows.Add(new string[] { lastFirstString, lastEndString });
            }
        }
        // When true, every column collapses into one "_" column. Each group's column sum is folded
        // into that column with op.
        bool one = !MultipleRows && SpecificFilterCount == 1;
        RawMatrix<T> result = new RawMatrix<T>(Section, resultRows, one ? new List<string>(new string[] { "_" }) : Columns) { BySpecificFilter = true, SpecificFilterCount = 1, SpecificFilter = SpecificFilter, ConvolutionSpecific = 1, SpecificDicts = new string[] { this.SpecificDicts[0], string.Empty, string.Empty } };
        for (int col = 0; col < colLength; col++)
        {
            T? sum = new T();
            string lastFirstString2 = string.Empty;
            string lastEndString2 = string.Empty;
            int rowNum = 0;
            for (int row = 0; row < rowLength; row++)
            {
                if (Rows[row][0] != lastFirstString2 || (Rows[row].Length > 1 ? Rows[row][1] : string.Empty) != lastEndString2)
                {
                    // Skips the flush before the first group has started. Later key changes store
                    // the finished group's sum and reset the accumulator.
                    if (lastFirstString2 != string.Empty)
                    {
                        if (one) { result[rowNum, 0] = op(result[rowNum, 0], sum); rowNum++; }
                        else result[rowNum++, col] = sum;
                        sum = new T();
                    }
                    lastFirstString2 = Rows[row][0];
                    lastEndString2 = Rows[row].Length > 1 ? Rows[row][1] : string.Empty;
                }
                sum = op(sum, Values[row][col]);
            }
            // Flushes the last group, which no key change follows.
            if (one) result[rowNum, 0] = op(result[rowNum, 0], sum);
            else result[rowNum, col] = sum;
        }
        return result;
    }

    /// <summary>
    /// Groups rows by key parts 0 and n whether or not they are adjacent. It collects the distinct
    /// key pairs, sorts them, and folds each source cell into the row that has its pair. A missing
    /// part n counts as an empty string. n must be at least 1 because SpecificDicts[n - 1] is read.
    /// </summary>
    public RawMatrix<T> ColSpecNConvolution(ValueOp op, int n)
    {
        ConvolutionSpecific = n;
        if (RowCount > 0 && Rows[0].Length <= 1) return ColConvolution(op);
        if (WithoutRows)
        {
            if (SpecificFilterCount > 1)
            {
                SpecificFilterCount = 1;
            }
            else
            {
                SpecificFilterCount = 0;
                BySpecificFilter = false;
            }
            return this;
        }
        int colLength = ColCount;
        int rowLength = RowCount;

        string lastFirstString = string.Empty;
        string lastEndString = string.Empty;
        List<string[]> resultRows = new List<string[]>();
        for (int row = 0; row < rowLength; row++)
        {
            if (Rows[row][0] != lastFirstString || (Rows[row].Length > n ? Rows[row][n] : string.Empty) != lastEndString)
            {
                lastFirstString = Rows[row][0];
                lastEndString = Rows[row].Length > n ? Rows[row][n] : string.Empty;
                // A linear search keeps the pairs distinct, so collecting keys is quadratic in the
                // row count.
                if (resultRows.FindIndex(x => x[0] == lastFirstString && x[1] == lastEndString) == -1)
                    resultRows.Add(new string[] { lastFirstString, lastEndString });
            }
        }
        bool[] sf = new[] {true, false, false};
        var sc = new SpecificComparer { Length = 2, SpecificFilter = sf };
        // The list is sorted before the result is built, so the row positions found below follow
        // the sorted order.
        resultRows.Sort(sc);
        bool one = !MultipleRows && SpecificFilterCount == 1;
        RawMatrix<T> result = new RawMatrix<T>(Section, resultRows, one ? new List<string>(new string[] { "_" }) : Columns) { BySpecificFilter = true, SpecificFilterCount = 1, SpecificFilter = sf, ConvolutionSpecific = n, SpecificDicts = new string[] { SpecificDicts[n - 1], string.Empty, string.Empty } };
        for (int col = 0; col < colLength; col++)
        {
            for (int row = 0; row < rowLength; row++) 
            {
                string endString = Rows[row].Length > n ? Rows[row][n] : string.Empty;
                int newRow = resultRows.FindIndex(x => string.CompareOrdinal(x[0], Rows[row][0]) == 0 && string.CompareOrdinal(x[1], endString) == 0);
                // Every source pair was added to resultRows above, so this lookup finds a row.
                if(newRow == -1) throw new Exception(string.Format("ColSpecNConvolution: Не удалось найти строку {0}, {1}",Rows[row][0],endString));
                // Result cells start null, so the first fold into a cell passes null as its first
                // argument. ColSpec1Convolution instead starts each group from default(T).
                result[newRow, one ? 0 : col] = op(result[newRow, one ? 0 : col], Values[row][col]);
            }
        }
        return result;
    }


    public override string ToString() {
      StringBuilder str = new StringBuilder();
      int colLength = ColCount;
      int rowLength = RowCount;
      // Header: the filter state, the three filter flags, ConvolutionSpecific, WithoutRows and the
      // dictionaries joined by "/".
      str.AppendFormat("[{0}, {1}, {2};{3};{4}, {5}, {6}, {7}]", BySpecificFilter, SpecificFilterCount, SpecificFilter[0], SpecificFilter[1], SpecificFilter[2], ConvolutionSpecific, WithoutRows, string.Join("/", SpecificDicts));
      str.Append('[');
      for (int row = 0; row < rowLength; row++) {
        str.AppendFormat("{0}: | ",String.Join(",",Rows[row]));
        for (int col = 0; col < colLength; col++) {
          str.AppendFormat("{0}=>{1} ", Columns[col], Values[row][col]);
        }
        str.AppendFormat("| ");
      }
      str.Append(']');
      return str.ToString();
    }
  }

  public enum MatrixKind {
    Scalar,
    Vector,
    Matrix
  }
} 
