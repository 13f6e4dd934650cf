/*
 * AST node for built-in functions. It evaluates its argument list onto the data stack, then looks
 * up a handler by the function name, and that handler pops the arguments in reverse order. Scalar
 * cases are handled directly, while Matrix<double, DoubleCalculator> arguments are passed to the
 * matrix helpers. The "{" and "{{" forms read cell values through the runtime's external
 * interface, for the current and previous period respectively, and report them to the gather
 * source when one is set.
 */
using Irony.Ast;
using Irony.Interpreter;
using System;
using System.Collections.Generic;
using Irony.Parsing;
using RenbeTor;


namespace RenbeTor
{
    public class BuiltingFunctionNode:BaseFunctionNode
    {
        private delegate object BuiltingFunction(EvaluationContext context);
        private AstNode Arguments;
        Dictionary<string, BuiltingFunction> _functionTable;
        /// <summary>
        /// A one-element list holding "*", substituted for any cell coordinate argument that is not
        /// a ValueList.
        /// </summary>
        private static readonly ValueList AllValues;
        static BuiltingFunctionNode()
        {
            AllValues = new ValueList();
            AllValues.Add("*");
        }
        /// <summary>
        /// Parse child 1 holds the arguments. The handler table maps both "{" and "{{" to
        /// GetCellValues, which later tells the two apart by name length.
        /// </summary>
        public override void Init(ParsingContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            Arguments = base.AddChild("Args", treeNode.ChildNodes[1]);
            _functionTable = new Dictionary<string, BuiltingFunction> {
                        { "{", GetCellValues },
                        { "{{", GetCellValues },
                        { "abs", FuncOneParam },
                        { "floor", FuncOneParam },
                        { "nullif", Nullif },
                        { "isnull", Isnull },
                        { "coalesce", Coalesce },
                        { "round", Round }
                    };
        }

        /// <summary>
        /// All arguments are evaluated before the name is checked, so an unsupported function still
        /// evaluates its arguments and then throws.
        /// </summary>
        public override void Evaluate(EvaluationContext context, AstMode mode)
        {
            Arguments.Evaluate(context, AstMode.Read);
            if (!_functionTable.ContainsKey(Name))
                throw new NotSupportedException("Функция " + Name + " не поддерживается");
            context.Data.Push(_functionTable[Name](context));
        }
        /// <summary>
        /// Округление
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private object Round(EvaluationContext context)
        {
            // The last argument is on top of the stack, so the optional third (method) is popped
            // first, then the digits, then the value.
            int method = 0;
            //параметров может быть два или три, третий - это параметр округления( 1 - выбор пишется без округления, 0 - с округлением)
            if (Arguments.ChildNodes.Count == 3)
            {
                //проверяем, что третий параметр - целое число 
                if (!(context.Data.Top is int))
                    throw new NotSupportedException("Третьим параметром функции round может быть только целое число");
                method = (int)context.Data.Pop();

            }
            //проверяем, что второй параметр - целое число 
            if (!(context.Data.Top is int))
                throw new NotSupportedException("Вторым параметром функции round может быть только целое число");

            int digits = (int)context.Data.Pop();
            // The value may be a matrix, whose values are rounded by the matrix helper, or a
            // scalar double or int.
            var param1 = context.Data.Pop();
            //если параметр - матрица пересечения, то меняем в ней значения на округленные
            if (param1 is Matrix<double, DoubleCalculator>)
                return Matrix<double, DoubleCalculator>.Round((Matrix<double, DoubleCalculator>)param1, digits, method);
            //если параметр скалярное значение, то округляем его
            return Utils.Round((param1 is double ? (double)param1 : (int)param1), digits, method);
        }

        /// <summary>
        /// Обработка nullif
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private object Nullif(EvaluationContext context)
        {
            // Pops the second argument before the first.
            var param2 = context.Data.Pop();
            var param1 = context.Data.Pop();
            //если оба параметра - скалярные значения
            if (param1 is ValueType && param2 is ValueType)
            {
                //возвращаем null типа double
                if (param1.Equals(param2))
                    return Matrix<double, DoubleCalculator>.CreateScalarMatrix(null);
                else
                    return param1;
            }
            //если оба параметра - матрицы пересечения
            if (param1 is Matrix<double, DoubleCalculator> && param2 is Matrix<double, DoubleCalculator>)
                return Matrix<double, DoubleCalculator>.Nullif((Matrix<double, DoubleCalculator>)param1, (Matrix<double, DoubleCalculator>)param2);
            //если первый параметр - матрица, второй - значение
            if (param2 is ValueType)
                return Matrix<double, DoubleCalculator>.Nullif((Matrix<double, DoubleCalculator>)param1, param2 is double ? (double)param2 : (int)param2);

            //если первый параметр - значение, второй - матрица
            return Matrix<double, DoubleCalculator>.Nullif((param1 is double ? (double)param1 : (int)param1), (Matrix<double, DoubleCalculator>)param2);
        }

        /// <summary>
        /// Обработка isnull(x,y)
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private object Isnull(EvaluationContext context)
        {
            var param2 = context.Data.Pop();
            var param1 = context.Data.Pop();
            return Isnull(param1, param2);
        }

        /// <summary>
        /// Two scalars always yield the first one. Otherwise whichever side is a matrix goes to the
        /// matching Matrix.Isnull overload, with an int scalar widened to double.
        /// </summary>
        private object Isnull(object arg1, object arg2)
        {
            //если оба параметра - скалярные значения, то берем первый
            if (arg1 is ValueType && arg2 is ValueType)
            {
                return arg1;
            }
            else
                //если оба параметра - матрицы пересечения
                if (arg1 is Matrix<double, DoubleCalculator> && arg2 is Matrix<double, DoubleCalculator>)
                    return Matrix<double, DoubleCalculator>.Isnull((Matrix<double, DoubleCalculator>)arg1, (Matrix<double, DoubleCalculator>)arg2);
                else
                    //если первый параметр - матрица, второй - значение
                    if (arg2 is ValueType)
                        return Matrix<double, DoubleCalculator>.Isnull((Matrix<double, DoubleCalculator>)arg1, arg2 is double ? (double)arg2 : (int)arg2);
                    else
                        //если первый параметр - значение, второй - матрица
                        return Matrix<double, DoubleCalculator>.Isnull(arg1 is double ? (double)arg1 : (int)arg1, (Matrix<double, DoubleCalculator>)arg2);
        }
        /// <summary>
        /// Pops all N arguments onto a local stack so that the first argument ends up on top. It
        /// then folds from the left. For coalesce(a, b, c) this gives Isnull(Isnull(a, b), c).
        /// </summary>
        private object Coalesce(EvaluationContext context)
        {
            Stack<object> args = new Stack<object>();
            for (int i = Arguments.ChildNodes.Count - 1; i >= 0; i--)
                args.Push(context.Data.Pop());
            while (args.Count > 1)
                args.Push(Isnull(args.Pop(), args.Pop()));

            return args.Peek();
        }
        /// <summary>
        ///  функция с одним параметром abs(x), floor(x)
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private object FuncOneParam(EvaluationContext context)
        {
            // Picks the matrix function by name: "abs" uses Abs and any other name uses Floor.
            Matrix<double, DoubleCalculator>.UnaryFunction func = Name == "abs" ? Matrix<double, DoubleCalculator>.Abs
                                                                     : new Matrix<double, DoubleCalculator>.UnaryFunction(Matrix<double, DoubleCalculator>.Floor);
            var param = context.Data.Pop();
            if (param is Matrix<double, DoubleCalculator>)
                return func((Matrix<double, DoubleCalculator>)param);
            // For scalars, floor of an int returns the int unchanged, while abs of an int uses
            // Math.Abs.
            return param is double ? (Name == "abs" ? Math.Abs((double)param) : Math.Floor((double)param))
                     : (Name == "abs" ? Math.Abs((int)param) : param);
        }

        private object GetCellValues(EvaluationContext context)
        {
            var runtimeData = context.Runtime as IRuntimeData;
            var coordNode = ChildNodes[0] as CoordinateNode;
            if (coordNode == null)
                throw new InvalidOperationException("В функцию получения значения ячейки передан некорретный параметр");

            // Each non-null specific node has pushed one value. Popping in reverse and inserting
            // at index 0 restores their original order.
            var specifics = new List<ValueList>();
            foreach (var node in coordNode.Specifics)
            {
                if (node != null)
                {

                    var param = context.Data.Pop();

                    specifics.Insert(0, param is ValueList ? (ValueList)param : AllValues);
                }
            }
            // Below the specifics, the stack holds the columns, then the rows, then the section id
            // at the bottom.
            var colParam = context.Data.Pop();

            var cols = colParam is ValueList ? (ValueList)colParam : AllValues;

            var rowParam = context.Data.Pop();

            var rows = rowParam is ValueList ? (ValueList)rowParam : AllValues;

            var sectionId = (int)context.Data.Pop();
            if (context.Runtime.Language.Grammar is ControlGrammar && runtimeData.ExternalRuntime != null)
            {
                // A one-character name ("{") reads current values, with conditional rows and the
                // cross-period flag. The two-character "{{" reads previous values.
                var values = Name.Length == 1 ? runtimeData.ExternalRuntime.GetCurrentValues(sectionId, rows, cols, specifics, runtimeData.ConditionalRows,runtimeData.IsCrossPeriod)
                               : runtimeData.ExternalRuntime.GetPreviousValues(sectionId, rows, cols, specifics, runtimeData.ConditionalRows);
                if (runtimeData.GatherSource != null)
                    runtimeData.GatherSource.PutValues(sectionId, values, Name.Length == 1);
                return new Matrix<double, DoubleCalculator> { Matrixes = { values } };
            }
            else
                throw new System.InvalidOperationException("Не установлен внешний интерфейс для получения значений");
        }
    }
}
