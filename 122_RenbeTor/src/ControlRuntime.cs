/*
 * Sets up the Irony interpreter runtime for a language whose values are doubles, ints, double
 * matrices, booleans, boolean matrices and period lists. The constructor stores the collaborators
 * and flags. The Init overrides then replace the base type list, add converters to string and from
 * int to double, and rebuild the operator table from an empty one. Every comparison, whatever mix
 * of scalar and matrix operands it gets, is routed to a static Matrix comparison method along with
 * the stored arithmetic setup, the weak flag and a flag derived from ConditionalRows. Arithmetic
 * goes to the Matrix operators or to checked int and plain double math. The two-type
 * AddImplementation overloads register the mixed-type pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Irony.Interpreter;
using Irony.Parsing;
using Irony.Interpreter.Ast;

namespace RenbeTor
{
    /// <summary>
    /// The operator lambdas registered below capture this instance and read its fields and
    /// ConditionalRows each time they run, not when they are registered. So they always see the
    /// values the constructor stored, whichever order the base class calls the Init methods in.
    /// </summary>
    class ControlRuntime : LanguageRuntime, IRuntimeData
    {
        /// <summary>
        /// Passed unchanged as the setup argument of every Matrix comparison call (OperatorLt,
        /// OperatorGt, OperatorLte, OperatorGte, OperatorEq, OperatorNeq). The arithmetic operators
        /// go through Matrix's overloaded operators and never see it.
        /// </summary>
        readonly IArithmeticSetup _doubleMatrixArithmeticSetup;
        /// <summary>
        /// Passed as the weak argument of every Matrix comparison call. It is assigned once in the
        /// constructor and never changed afterwards.
        /// </summary>
        readonly bool _doubleMatrixWeak;

        /// <summary>
        /// Stored once by the constructor and exposed read-only. No operator registered in this
        /// class reads it.
        /// </summary>
        public IExternalRuntime ExternalRuntime { get; private set; }
        /// <summary>
        /// Stored once by the constructor and exposed read-only. No operator registered in this
        /// class reads it.
        /// </summary>
        public IGatherSource GatherSource { get; private set; }
        /// <summary>
        /// Each comparison passes true as its last argument only when this list is non-null and
        /// empty; a null list or one with rows gives false. The reference is fixed after
        /// construction, but Count is read on every comparison call, so rows added or removed later
        /// by whoever holds the list change the flag.
        /// </summary>
        public List<String[]> ConditionalRows { get; private set; }
        /// <summary>
        /// Set only in the constructor. No code in this class branches on it.
        /// </summary>
        public bool IsCrossPeriod { get; private set; }

        /// <summary>
        /// Stores its arguments as given, without null checks. A null collaborator is only noticed
        /// where something later dereferences it, and a null conditionalRows simply makes every
        /// comparison flag false.
        /// </summary>
        public ControlRuntime(LanguageData language, IExternalRuntime externalRuntime, IGatherSource gatherSource, IArithmeticSetup arithmeticSetup, bool weak, List<String[]> conditionalRows, bool isCrossPeriod) :
            base(language)
        {
            _doubleMatrixArithmeticSetup = arithmeticSetup;
            _doubleMatrixWeak = weak;
            ExternalRuntime = externalRuntime;
            GatherSource = gatherSource;
            ConditionalRows = conditionalRows;
            IsCrossPeriod = isCrossPeriod;
        }

        /// <summary>
        /// Replaces the list inherited from the base class instead of extending it, so these six
        /// types are the only base types the runtime knows. InitTypeConverters walks this list, so
        /// it depends on this list having been filled first.
        /// </summary>
        public override void InitBaseTypeList()
        {
            // Clearing first drops any types the base class put in, so the list cannot end up
            // holding a type twice.
            BaseTypeSequence.Clear();
            // The matrix types are the same closed generic forms that every operator entry below
            // is keyed on. A matrix value of another generic shape would therefore find no entry
            // of its own in the table.
            BaseTypeSequence.AddRange(new[] { typeof(double), typeof(int), typeof(Matrix<double, DoubleCalculator>), typeof(bool), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(PeriodList) });
        }

        /// <summary>
        /// Because the loop reads BaseTypeSequence, any type added in InitBaseTypeList
        /// automatically gets a string converter. No other conversions are added apart from int to
        /// double.
        /// </summary>
        public override void InitTypeConverters()
        { // we can convert any value to string as it is done by "standard" .NET Object.ToString() method
            // The comparison guards the loop so that a string entry, if one were ever in the list,
            // would not get a converter to its own type.
            var stringType = typeof(string);
            foreach (var t in BaseTypeSequence)
                if (t != stringType)
                    TypeConverters.Add(t, stringType, LanguageRuntime.ConvertAnyToString);

            // The boxed value has to be unboxed as int before it is widened, because casting a
            // boxed int straight to double throws InvalidCastException. For example, a boxed 3
            // becomes 3.0.
            TypeConverters.Add(typeof(int), typeof(double), value => (double)(int)value); //this will be used in operators when one of the arguments is double and other is int
        }

        /// <summary>
        /// Builds the whole operator table. Single-type calls to base.AddImplementation cover
        /// operands of one type, and the local two-type overloads add mixed pairs, with each
        /// ordered pair listed separately. Every comparison and "in" entry passes
        /// BoolResultConverter as its result converter; the arithmetic entries pass none.
        /// </summary>
        public override void InitOperatorImplementations()
        {
            // The new table discards anything registered earlier, so only the pairs added below
            // exist. Any combination not listed here, for example bool with a plain matrix, has no
            // entry of its own.
            _baseOperatorImplementations = new OperatorImplementationTable();

            // Boolean

            base.AddImplementation("and", typeof(bool), (x, y) => (bool)x == false ? false : (bool)y == true ? true : false);
            // Two boolean matrices are combined with BooleanMatrix's & operator. The next two
            // entries mix a plain bool with a boolean matrix, keeping the operands in the order
            // they appear in the expression.
            base.AddImplementation("and", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x & (BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y);
            // bool on the left, boolean matrix on the right, combined through BooleanMatrix's &
            // overload for that operand order.
            AddImplementation("and", typeof(bool), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)x & (BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y);
            // Mirror of the entry above, with the boolean matrix on the left and the bool on the
            // right.
            AddImplementation("and", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(bool), (x, y) => (BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x & (bool)y);
            // On two bools this gives the same result as x || y, and the "and" entry above gives
            // the same as x && y. Both values reach the lambda already evaluated, so the lambda
            // itself cannot skip the second operand.
            base.AddImplementation("or", typeof(bool), (x, y) => (bool)x ? true : (bool)y ? true : false);
            // Two boolean matrices are combined with BooleanMatrix's | operator. The following two
            // entries cover a plain bool on either side.
            base.AddImplementation("or", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x | (BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y);
            AddImplementation("or", typeof(bool), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)x | (BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y);
            // Mirror of the entry above, with the boolean matrix on the left and the bool on the
            // right.
            AddImplementation("or", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(bool), (x, y) => (BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x | (bool)y);


            // Less

            base.AddImplementation("<", typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorLt(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // Scalar comparisons also go through the matrix code. The left value is wrapped with
            // CreateScalarMatrix and the right stays a scalar, so 2.5 < 3.0 calls OperatorLt with
            // a one-value matrix and 3.0. The int entry above does the same with int values.
            base.AddImplementation("<", typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorLt(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // The trailing argument is true only while ConditionalRows is non-null and empty. It
            // is evaluated on every call, not at registration.
            base.AddImplementation("<", typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorLt((Matrix<double, DoubleCalculator>)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // Here the double is passed as is rather than wrapped, so OperatorLt's scalar-first
            // overload handles it. The int entries two lines down do the same with an int.
            AddImplementation("<", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorLt((double)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorLt((Matrix<double, DoubleCalculator>)x, (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorLt((int)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorLt((Matrix<double, DoubleCalculator>)x, (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // Entries with a boolean matrix on one side handle comparisons whose other operand is
            // an earlier comparison result. If that BooleanMatrix converts to true, the other
            // operand is compared with its LeftOperand. If it converts to false, the BooleanMatrix
            // itself is returned and no comparison runs. For example, M < y with a false y yields
            // y.
            AddImplementation("<", typeof(Matrix<double, DoubleCalculator>), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorLt((Matrix<double, DoubleCalculator>)x, ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            // Unlike the plain double-versus-Matrix entry, a scalar facing a boolean matrix is
            // first wrapped with CreateScalarMatrix, so both sides reach OperatorLt as matrices.
            AddImplementation("<", typeof(double), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorLt(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation("<", typeof(int), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorLt(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            // Mirror case with the boolean matrix on the left. Its LeftOperand becomes the left
            // side of the comparison, and a false x is returned unchanged.
            AddImplementation("<", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(Matrix<double, DoubleCalculator>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorLt(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            AddImplementation("<", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(double), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorLt(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            // Same as the double case above, with the int widened through CreateScalarMatrix
            // before comparing against x's LeftOperand.
            AddImplementation("<", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(int), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorLt(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);


            // More

            base.AddImplementation(">", typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorGt(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // The ">" group registers the same thirteen type pairs as "<", only calling
            // OperatorGt. A change to one comparison group usually has to be repeated in the other
            // five.
            base.AddImplementation(">", typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorGt(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // Two matrices are passed straight to OperatorGt, together with the setup, the weak
            // flag and the ConditionalRows flag.
            base.AddImplementation(">", typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorGt((Matrix<double, DoubleCalculator>)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation(">", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorGt((double)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation(">", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorGt((Matrix<double, DoubleCalculator>)x, (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // An int on the left is passed unwrapped, so OperatorGt's int-first overload is used.
            AddImplementation(">", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorGt((int)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation(">", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorGt((Matrix<double, DoubleCalculator>)x, (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // A false boolean matrix on the right is passed through unchanged. A true one has its
            // LeftOperand compared with x.
            AddImplementation(">", typeof(Matrix<double, DoubleCalculator>), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorGt((Matrix<double, DoubleCalculator>)x, ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation(">", typeof(double), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorGt(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation(">", typeof(int), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorGt(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            // With the boolean matrix on the left, x's LeftOperand is the left side of OperatorGt.
            // When x converts to false, x is returned as the result.
            AddImplementation(">", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(Matrix<double, DoubleCalculator>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorGt(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            AddImplementation(">", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(double), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorGt(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            // The int on the right is wrapped with CreateScalarMatrix before it is compared with
            // x's LeftOperand.
            AddImplementation(">", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(int), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorGt(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);


            // LessOrEqual

            base.AddImplementation("<=", typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorLte(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // The "<=" group mirrors "<", with OperatorLte receiving the same three trailing
            // arguments in every entry.
            base.AddImplementation("<=", typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorLte(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // Matrix against matrix goes straight to OperatorLte.
            base.AddImplementation("<=", typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorLte((Matrix<double, DoubleCalculator>)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // The double is passed unwrapped here, unlike the boolean-matrix entries of this
            // group, which wrap scalars with CreateScalarMatrix.
            AddImplementation("<=", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorLte((double)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<=", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorLte((Matrix<double, DoubleCalculator>)x, (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<=", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorLte((int)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<=", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorLte((Matrix<double, DoubleCalculator>)x, (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // If y converts to true, x is compared with y's LeftOperand; otherwise y is the result
            // and OperatorLte is not called.
            AddImplementation("<=", typeof(Matrix<double, DoubleCalculator>), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorLte((Matrix<double, DoubleCalculator>)x, ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation("<=", typeof(double), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorLte(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation("<=", typeof(int), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorLte(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            // If x converts to true, its LeftOperand is compared with y; otherwise x is returned.
            AddImplementation("<=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(Matrix<double, DoubleCalculator>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorLte(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            AddImplementation("<=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(double), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorLte(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            // The right int becomes a scalar matrix before the comparison with x's LeftOperand.
            AddImplementation("<=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(int), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorLte(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);


            // MoreOrEqual

            base.AddImplementation(">=", typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorGte(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // The ">=" group registers the same pairs again, calling OperatorGte.
            base.AddImplementation(">=", typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorGte(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // Matrix against matrix goes straight to OperatorGte.
            base.AddImplementation(">=", typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorGte((Matrix<double, DoubleCalculator>)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation(">=", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorGte((double)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation(">=", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorGte((Matrix<double, DoubleCalculator>)x, (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // int and Matrix are passed with no wrapping; the Matrix side keeps its own shape.
            AddImplementation(">=", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorGte((int)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation(">=", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorGte((Matrix<double, DoubleCalculator>)x, (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // The right boolean matrix decides whether the comparison runs: true compares x with
            // its LeftOperand, false returns y.
            AddImplementation(">=", typeof(Matrix<double, DoubleCalculator>), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorGte((Matrix<double, DoubleCalculator>)x, ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation(">=", typeof(double), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorGte(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation(">=", typeof(int), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorGte(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            // The left boolean matrix decides: true compares its LeftOperand with y, false returns
            // x.
            AddImplementation(">=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(Matrix<double, DoubleCalculator>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorGte(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            AddImplementation(">=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(double), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorGte(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            // The int is widened to a scalar matrix before OperatorGte.
            AddImplementation(">=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(int), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorGte(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);


            // Equal

            base.AddImplementation("=", typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorEq(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // "=" is the equality operator in this table. It uses OperatorEq over the same
            // thirteen pairs as the other comparisons, and never uses .NET Equals on the operands.
            base.AddImplementation("=", typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorEq(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // Two matrices are handed to OperatorEq with the setup and flags. How elements are
            // matched is left to that method.
            base.AddImplementation("=", typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorEq((Matrix<double, DoubleCalculator>)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("=", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorEq((double)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("=", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorEq((Matrix<double, DoubleCalculator>)x, (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // int against Matrix passes the int unwrapped to OperatorEq's int-first overload.
            AddImplementation("=", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorEq((int)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("=", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorEq((Matrix<double, DoubleCalculator>)x, (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // A false boolean matrix on the right is returned as the result without comparing; a
            // true one has its LeftOperand compared with x.
            AddImplementation("=", typeof(Matrix<double, DoubleCalculator>), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorEq((Matrix<double, DoubleCalculator>)x, ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation("=", typeof(double), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorEq(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation("=", typeof(int), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorEq(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            // With the boolean matrix on the left, a false x is the result, and a true x has its
            // LeftOperand compared with y.
            AddImplementation("=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(Matrix<double, DoubleCalculator>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorEq(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            AddImplementation("=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(double), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorEq(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            // The right int is wrapped as a scalar matrix before the comparison.
            AddImplementation("=", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(int), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorEq(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);

            
            // NotEqual

            base.AddImplementation("<>", typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorNeq(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // "<>" is inequality and uses OperatorNeq. Its thirteen entries follow the same
            // pattern as "=".
            base.AddImplementation("<>", typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorNeq(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // Matrix against matrix goes straight to OperatorNeq.
            base.AddImplementation("<>", typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorNeq((Matrix<double, DoubleCalculator>)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<>", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorNeq((double)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<>", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => Matrix<double, DoubleCalculator>.OperatorNeq((Matrix<double, DoubleCalculator>)x, (double)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // int on the left is passed unwrapped to OperatorNeq.
            AddImplementation("<>", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => Matrix<double, DoubleCalculator>.OperatorNeq((int)x, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            AddImplementation("<>", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => Matrix<double, DoubleCalculator>.OperatorNeq((Matrix<double, DoubleCalculator>)x, (int)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0), BoolResultConverter);
            // If y converts to true, x is compared with y's LeftOperand; if false, y is returned.
            AddImplementation("<>", typeof(Matrix<double, DoubleCalculator>), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorNeq((Matrix<double, DoubleCalculator>)x, ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation("<>", typeof(double), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorNeq(Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            AddImplementation("<>", typeof(int), typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y ? Matrix<double, DoubleCalculator>.OperatorNeq(Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)x), ((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)y).LeftOperand, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : y, BoolResultConverter);
            // If x converts to true, its LeftOperand is compared with y; if false, x is returned.
            AddImplementation("<>", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(Matrix<double, DoubleCalculator>), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorNeq(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, (Matrix<double, DoubleCalculator>)y, _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            AddImplementation("<>", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(double), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorNeq(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((double)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);
            // The right int becomes a scalar matrix before OperatorNeq.
            AddImplementation("<>", typeof(BooleanMatrix<Matrix<double, DoubleCalculator>, double>), typeof(int), (x, y) => (bool)(BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x ? Matrix<double, DoubleCalculator>.OperatorNeq(((BooleanMatrix<Matrix<double, DoubleCalculator>, double>)x).LeftOperand, Matrix<double, DoubleCalculator>.CreateScalarMatrix((int)y), _doubleMatrixArithmeticSetup, _doubleMatrixWeak, ConditionalRows != null && ConditionalRows.Count == 0) : x, BoolResultConverter);


            // Sum

            base.AddImplementation("+", typeof(int), new BinaryOperatorMethod(intSum));
            // Sum entries point at the named methods further down instead of lambdas. Each method
            // unboxes its arguments to exactly the types of the pair it is registered for.
            base.AddImplementation("+", typeof(double), new BinaryOperatorMethod(doubleSum));
            // Matrix plus matrix goes to matrixSum, which uses Matrix's + operator.
            base.AddImplementation("+", typeof(Matrix<double, DoubleCalculator>), new BinaryOperatorMethod(matrixSum));
            // Argument order matters: doubleMatrixSum expects the double first, matching the
            // (double, Matrix) key.
            AddImplementation("+", typeof(double), typeof(Matrix<double, DoubleCalculator>), new BinaryOperatorMethod(doubleMatrixSum));
            AddImplementation("+", typeof(Matrix<double, DoubleCalculator>), typeof(double), new BinaryOperatorMethod(matrixDoubleSum));
            // int operands are widened to double inside these methods, so Matrix only needs its
            // double overloads of +.
            AddImplementation("+", typeof(int), typeof(Matrix<double, DoubleCalculator>), new BinaryOperatorMethod(intMatrixSum));
            // Mirror of the entry above: matrixIntSum expects the matrix first, matching the
            // (Matrix, int) key.
            AddImplementation("+", typeof(Matrix<double, DoubleCalculator>), typeof(int), new BinaryOperatorMethod(matrixIntSum));


            // Difference

            base.AddImplementation("-", typeof(int), (x, y) => checked((int)x - (int)y));
            // Double subtraction is not checked: results past the double range become infinity
            // instead of throwing. The int entry above is checked, so int.MinValue - 1 throws
            // OverflowException.
            base.AddImplementation("-", typeof(double), (x, y) => (double)x - (double)y);
            // Matrix minus matrix uses Matrix's - operator.
            base.AddImplementation("-", typeof(Matrix<double, DoubleCalculator>), (x, y) => (Matrix<double, DoubleCalculator>)x - (Matrix<double, DoubleCalculator>)y);
            // Scalar minus matrix uses Matrix's double-first - overload.
            AddImplementation("-", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => (double)x - (Matrix<double, DoubleCalculator>)y);
            AddImplementation("-", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => (Matrix<double, DoubleCalculator>)x - (double)y);
            // The boxed int is unboxed as int and then widened, so 2 - M is computed as 2.0 - M by
            // Matrix's double overload.
            AddImplementation("-", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => (double)(int)x - (Matrix<double, DoubleCalculator>)y);
            // Same widening on the right: M - 2 becomes M - 2.0.
            AddImplementation("-", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => (Matrix<double, DoubleCalculator>)x - (double)(int)y);


            // Multiplication

            base.AddImplementation("*", typeof(int), (x, y) => checked((int)x * (int)y));
            // The int entry above is checked: 65536 * 65536 is 2^32, past int.MaxValue, so it
            // throws OverflowException instead of wrapping to 0. Double products are not checked.
            base.AddImplementation("*", typeof(double), (x, y) => (double)x * (double)y);
            // Matrix times matrix uses Matrix's * operator.
            base.AddImplementation("*", typeof(Matrix<double, DoubleCalculator>), (x, y) => (Matrix<double, DoubleCalculator>)x * (Matrix<double, DoubleCalculator>)y);
            // Scalar and matrix products use Matrix's double overloads of *.
            AddImplementation("*", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => (double)x * (Matrix<double, DoubleCalculator>)y);
            AddImplementation("*", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => (Matrix<double, DoubleCalculator>)x * (double)y);
            // The int is widened to double first, so 3 * M is computed as 3.0 * M.
            AddImplementation("*", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => (double)(int)x * (Matrix<double, DoubleCalculator>)y);
            // Same widening on the right: M * 3 becomes M * 3.0.
            AddImplementation("*", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => (Matrix<double, DoubleCalculator>)x * (double)(int)y);
            
            // Division

            base.AddImplementation("/", typeof(int), (x, y) => (int)x / (int)y);
            // The int entry above uses integer division: 7 / 2 gives 3 and -7 / 2 gives -3, and a
            // zero divisor throws DivideByZeroException. Double division by zero instead gives
            // infinity or NaN.
            base.AddImplementation("/", typeof(double), (x, y) => (double)x / (double)y);
            // Matrix divided by matrix uses Matrix's / operator.
            base.AddImplementation("/", typeof(Matrix<double, DoubleCalculator>), (x, y) => (Matrix<double, DoubleCalculator>)x / (Matrix<double, DoubleCalculator>)y);
            AddImplementation("/", typeof(double), typeof(Matrix<double, DoubleCalculator>), (x, y) => (double)x / (Matrix<double, DoubleCalculator>)y);
            AddImplementation("/", typeof(Matrix<double, DoubleCalculator>), typeof(double), (x, y) => (Matrix<double, DoubleCalculator>)x / (double)y);
            // Because the int is widened before dividing, 1 / M uses 1.0 and never falls into
            // integer division.
            AddImplementation("/", typeof(int), typeof(Matrix<double, DoubleCalculator>), (x, y) => (double)(int)x / (Matrix<double, DoubleCalculator>)y);
            // Same widening on the right: M / 2 becomes M / 2.0.
            AddImplementation("/", typeof(Matrix<double, DoubleCalculator>), typeof(int), (x, y) => (Matrix<double, DoubleCalculator>)x / (double)(int)y);

            // The "in" operator takes an int on the left and a PeriodList on the right and returns
            // the list's Contains result. It is registered only in that order and only for int, so
            // a double on the left has no entry here.
            AddImplementation("in", typeof(int), typeof(PeriodList), (x, y) => ((PeriodList)y).Contains((int)x), BoolResultConverter);
        }

        /// <summary>
        /// Convenience overload for mixed pairs that need no result converter; it forwards null as
        /// the converter.
        /// </summary>
        protected void AddImplementation(string op, Type arg1Type, Type arg2Type, BinaryOperatorMethod baseMethod)
        {
            AddImplementation(op, arg1Type, arg2Type, baseMethod, null);
        }

        /// <summary>
        /// The dispatch key is built from the operator and both argument types in order, so
        /// (double, Matrix) and (Matrix, double) are separate keys and each order has to be
        /// registered on its own.
        /// </summary>
        protected void AddImplementation(string op, Type arg1Type, Type arg2Type, BinaryOperatorMethod baseMethod, TypeConverter resultConverter)
        { //note - there's missing AddImplementation() with first parameter of int and second of double - we provide conversion from int to double as base
            var dispatchKey = OperatorDispatchKey.CreateFromTypes(op, arg1Type, arg2Type);
            // The first operand's type is what OperatorImplementation receives as its type
            // argument, together with the method and the optional result converter.
            var operatorImpl = new OperatorImplementation(dispatchKey, arg1Type, baseMethod, null, null, resultConverter);
            // Entries are added to the fresh table created at the start of
            // InitOperatorImplementations, so this overload must only run after that table exists.
            _baseOperatorImplementations.Add(dispatchKey, operatorImpl);
        }

        /// <summary>
        /// Registered for (int, int) "+". The addition is checked, so int.MaxValue + 1 throws
        /// OverflowException rather than wrapping to int.MinValue.
        /// </summary>
        protected object intSum(object arg1, object arg2)
        {
            var x = (int)arg1;
            var y = (int)arg2;
            return checked(x + y);
        }

        /// <summary>
        /// Registered for (double, double) "+". This is plain IEEE addition with no overflow
        /// exception; a sum past double.MaxValue becomes positive infinity.
        /// </summary>
        protected object doubleSum(object arg1, object arg2)
        {
            var x = (double)arg1;
            var y = (double)arg2;
            return x + y;
        }

        /// <summary>
        /// Registered for (Matrix, Matrix) "+" and delegates to Matrix's + operator, which decides
        /// how shapes combine.
        /// </summary>
        protected object matrixSum(object arg1, object arg2)
        {
            var x = (Matrix<double, DoubleCalculator>)arg1;
            var y = (Matrix<double, DoubleCalculator>)arg2;
            return x + y;
        }

        /// <summary>
        /// Registered for (Matrix, double) "+", with the matrix as the left operand of Matrix's +
        /// overload.
        /// </summary>
        protected object matrixDoubleSum(object arg1, object arg2)
        {
            var x = (Matrix<double, DoubleCalculator>)arg1;
            var y = (double)arg2;
            return x + y;
        }

        /// <summary>
        /// Registered for (double, Matrix) "+", keeping the double on the left when calling
        /// Matrix's + overload.
        /// </summary>
        protected object doubleMatrixSum(object arg1, object arg2)
        {
            var x = (double)arg1;
            var y = (Matrix<double, DoubleCalculator>)arg2;
            return x + y;
        }

        /// <summary>
        /// Registered for (Matrix, int) "+". The int is widened to double first, so M + 2 is
        /// evaluated as M + 2.0.
        /// </summary>
        protected object matrixIntSum(object arg1, object arg2)
        {
            var x = (Matrix<double, DoubleCalculator>)arg1;
            // Declaring y as double converts the unboxed int implicitly. A direct (double) cast of
            // the boxed argument would throw InvalidCastException.
            double y = (int)arg2;
            return x + y;
        }

        /// <summary>
        /// Registered for (int, Matrix) "+", with the same widening on the left, so 2 + M becomes
        /// 2.0 + M.
        /// </summary>
        protected object intMatrixSum(object arg1, object arg2)
        {
            // The int is unboxed first and then converted to double by the declaration, the same
            // pattern as in matrixIntSum.
            double x = (int)arg1;
            var y = (Matrix<double, DoubleCalculator>)arg2;
            return x + y;
        }
    }
}
