/*
 * Parses a control or period-clause expression with an Irony grammar chosen by GrammarType, checks
 * the function calls in its AST, and evaluates it. The constructor records parse messages in
 * Errors. Validate adds AST and argument-count errors and sets IsCrossPeriod. Run and Execute
 * refuse to evaluate once Errors is non-empty. Validate must therefore run first, because the
 * argument checks and the cross-period flag passed to the grammar exist only after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using Irony.Ast;
using Irony.Interpreter;
using Irony.Interpreter.Ast;
using Irony.Parsing;

namespace RenbeTor
{
    public class Rule
    {
        public string Expr;
        private readonly GrammarType _grammarType;
        public bool IsCrossPeriod { get; private set; }
        public ParseTree ParseTree { get; private set; }
        public List<string> Errors = new List<string>();

        /// <summary>
        /// One grammar instance per type is shared by every Rule, and each constructor builds a new
        /// Parser over it.
        /// </summary>
        private static readonly Dictionary<GrammarType, BaseGrammar> Grammars = new Dictionary<GrammarType, BaseGrammar>
        {
            { GrammarType.Control, new ControlGrammar() },
            { GrammarType.PeriodClause, new PeriodClause() }
        };
        private static readonly Dictionary<ParserErrorLevel, string> _friendlyLevel = new Dictionary<ParserErrorLevel, string>
        {
            { ParserErrorLevel.Error, "Ошибка" },
            { ParserErrorLevel.Warning, "Предупреждение" },
            { ParserErrorLevel.Info, "Инфо" }
        };
        //формат массива <минимальный кол-во параметров> <максимальное кол-во параметров>. Если <минимальный кол-во параметров> установлен в -1, то проверка на кол-во параметров не проводится
        private static readonly Dictionary<string, int[]> ExpectedParams = new Dictionary<string, int[]>
        {
            { "{", new int[] {3, 6} },
            { "{{", new int[] {3, 6} },
            { "abs", new int[] {1, 1} },
            { "floor", new int[] {1, 1} },
            { "isnull", new int[] {2, 2} },
            { "nullif", new int[] {2, 2} },
            { "round", new int[] {2, 3} },
            { "coalesce", new int[] {-1, -1} },
            { "sum", new int[] {-1, -1} }
        };

        /// <summary>
        /// A null, empty or blank expression leaves ParseTree null and Errors empty, so Run returns
        /// True and Execute yields a true scalar. The text is trimmed before parsing, so message
        /// positions count from its first non-blank character.
        /// </summary>
        public Rule(string expr, GrammarType grammarType)
        {
            _grammarType = grammarType;
            var ctParser = new Parser(Grammars[_grammarType]);

            Expr = expr;
            if (string.IsNullOrEmpty(Expr))
                return;
            Expr = Expr.Trim();
            if (Expr != string.Empty)
            {
                ParseTree = ctParser.Parse(Expr);
                if (ParseTree.HasErrors())
                    foreach (ParserMessage errMsg in ParseTree.ParserMessages)
                        AddError(errMsg.Level, errMsg.Location.Position, errMsg.Message);
            }
        }

        /// <summary>
        /// Produces text such as "[Ошибка в позиции 12] message", with the level translated through
        /// the table above.
        /// </summary>
        private void AddError(ParserErrorLevel level, int position, string message)
        {
            Errors.Add(string.Format("[{0} в позиции {1}] {2}", _friendlyLevel[level], position, message));
        }

        /// <summary>
        /// Once an AST exists, any error in the list, including earlier parse errors, makes this
        /// return false. A root without an AST node is reported at position 0.
        /// </summary>
        public bool Validate()
        {
            if (ParseTree != null && ParseTree.Root != null)
            {
                if (ParseTree.Root.AstNode == null)
                {
                    AddError(ParserErrorLevel.Error, 0, "Не удалось создать AST дерево");
                    return false;
                }

                CheckFunctions(ParseTree.Root.AstNode as IBrowsableAstNode);
                if (Errors.Count > 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Walks every node depth-first. For a function node, the children of its first child are
        /// the arguments, and their count must fall within the ExpectedParams range unless the
        /// minimum is -1. For example, round with four arguments reports "(4, ожидается: 2-3)",
        /// while abs with two reports "(2, ожидается: 1)" because equal bounds print once. Names
        /// starting with "{" are reported by their grammar term name, and "{{" marks the rule as
        /// cross-period. The walk continues after an error.
        /// </summary>
        private void CheckFunctions(IBrowsableAstNode astNode)
        {
            if (astNode == null)
                return;
            var child = astNode.GetChildNodes();
            if (astNode is BaseFunctionNode && child is AstNodeList)
            {
                var nodeName = (astNode as BaseFunctionNode).Name;
                var paramIdList = (child as AstNodeList)[0].GetChildNodes();
                string errFuncName = "Функция \"" + nodeName + "\"";
                if (nodeName.StartsWith("{"))
                {
                    errFuncName = (astNode as AstNode).Term.Name;
                    if (nodeName == "{{")
                        IsCrossPeriod = true;
                }
                SourceLocation location;
                // The search starts at the argument list rather than the sum node itself, so it
                // finds only a sum nested inside this one.
                if (nodeName == "sum" && FindSum((child as AstNodeList)[0], out location))
                    AddError(ParserErrorLevel.Error, astNode.Location.Position, "Вложенный оператор SUM не допускается (позиция: " + location.Position + ")");

                if (ExpectedParams[nodeName][0] >= 0 && paramIdList is AstNodeList && ((paramIdList as AstNodeList).Count < ExpectedParams[nodeName][0] || (paramIdList as AstNodeList).Count > ExpectedParams[nodeName][1]))
                    AddError(ParserErrorLevel.Error, astNode.Location.Position, errFuncName + " имеет некорректное количество параметров (" + (paramIdList as AstNodeList).Count + ", ожидается: " + ExpectedParams[nodeName][0] + (ExpectedParams[nodeName][0] != ExpectedParams[nodeName][1] ? "-" + ExpectedParams[nodeName][1] : "") + ")");
            }
            foreach (var childRow in child)
                CheckFunctions(childRow as IBrowsableAstNode);
        }

        /// <summary>
        /// Returns the location of the first sum met depth-first. When none is found, the location
        /// stays (0, 0, 0).
        /// </summary>
        private static bool FindSum(IBrowsableAstNode astNode, out SourceLocation location)
        {
            location = new SourceLocation(0, 0, 0);
            var child = astNode.GetChildNodes() as AstNodeList;
            if (astNode is BaseFunctionNode && (astNode as BaseFunctionNode).Name == "sum")
            {
                location = astNode.Location;
                return true;
            }
            else
            {
                foreach (var childNodes in child)
                    if (FindSum(childNodes, out location))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Only RuntimeException becomes Error, and other exceptions propagate. In weak mode
        /// WeakValue decides the result; otherwise the matrix is converted to bool.
        /// </summary>
        public RunResult Run(IExternalRuntime externalRuntime, IArithmeticSetup arithmeticSetup, bool weak)
        {
            if (Errors.Count != 0)
                return RunResult.Invalid;
            if (string.IsNullOrEmpty(Expr))
                return RunResult.True;
            try
            {
                var result = Execute(externalRuntime, arithmeticSetup, weak, null, null);
                if (weak)
                    return result.WeakValue ? RunResult.True : RunResult.False;
                return (bool)result ? RunResult.True : RunResult.False;
            }
            catch (RuntimeException)
            {
                return RunResult.Error;
            }
        }

        /// <summary>
        /// Errors give a scalar null matrix and an empty expression gives a true scalar. Otherwise
        /// the grammar's result is returned, and a plain boolean is wrapped in a scalar matrix.
        /// </summary>
        internal BooleanMatrix<Matrix<double, DoubleCalculator>, double> Execute(IExternalRuntime externalRuntime, IArithmeticSetup arithmeticSetup, bool weak, IGatherSource gatherSource, List<string[]> conditionalRows)
        {
            if (Errors.Count != 0)
                return BooleanMatrix<Matrix<double, DoubleCalculator>, double>.CreateScalarMatrix(null, weak);

            if (string.IsNullOrEmpty(Expr))
                return BooleanMatrix<Matrix<double, DoubleCalculator>, double>.CreateScalarMatrix(true, weak);

            var obj = Grammars[_grammarType].Run(ParseTree, externalRuntime, arithmeticSetup, weak, gatherSource, conditionalRows, IsCrossPeriod);

            if (obj is BooleanMatrix<Matrix<double, DoubleCalculator>, double>)
                return (BooleanMatrix<Matrix<double, DoubleCalculator>, double>) obj;

            return BooleanMatrix<Matrix<double, DoubleCalculator>, double>.CreateScalarMatrix(((bool)obj), weak);
        }
    }
}
