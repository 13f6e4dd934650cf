/*
 * Defines an Irony grammar for control conditions. A condition joins comparisons with and/or, and
 * each comparison sets arithmetic expressions against each other. Those expressions are built from
 * numbers, cell coordinates in braces, sums, a fixed set of functions and a current-period check.
 * The constructor declares the terminals, then the nonterminals with their AST node types, then
 * wires the rules, sets operator precedence, punctuation and transient nodes, and enables AST
 * creation. CreateRuntime passes the base-class fields to a ControlRuntime, so those fields must
 * be set before the runtime is created.
 */
#region Using Directives

using System;
using Irony.Ast;
using Irony.Interpreter;
using Irony.Parsing;

#endregion

namespace RenbeTor
{
    class ControlGrammar : BaseGrammar
    {
        public ControlGrammar()
        {
            // General numeric constant: a sign and a leading or trailing dot are allowed, so "-3"
            // and ".5" both lex here, with integers typed Int32 and fractions Double.
            var number = new NumberLiteral("константа", NumberOptions.AllowStartEndDot | NumberOptions.AllowSign, typeof(LiteralValueNode))
            {
                DefaultIntTypes = new[] { TypeCode.Int32 },
                DefaultFloatType = TypeCode.Double
            };
            // Terminal for specification values: ".", "А" and "Г" are accepted as extra identifier
            // characters and digits may also start one, so a value such as "01.2" is read as a
            // single identifier.
            var identifier = new IdentifierTerminal("идентификатор специфики", ".АГ", "0123456789")
            {
                AstNodeType = typeof(LiteralValueNode)
            };
            var integer = new NumberLiteral("номер", NumberOptions.IntOnly, typeof(LiteralValueNode))
            {
                DefaultIntTypes = new[] { TypeCode.Int32 }
            };
            // The sign is removed so that in a range like "1-3" the "-" stays a separate token
            // instead of making "-3" a negative number.
            integer.Options &= ~NumberOptions.AllowSign;

            #region Определение нетерминалов (правил)

            var expression = new NonTerminal("условие");
            var nonBinExpression = new NonTerminal("логическое выражение");
            var ornExpression = new NonTerminal("объединение", typeof(LogicalPredicatNode));
            // The second argument is the error alias, so parse errors name this slot "operator"
            // rather than the Russian rule name.
            var binaryLogicalOperator = new NonTerminal("логическая операция", "operator");
            var binaryMathExpression = new NonTerminal("арифметическое выражение", typeof(BinaryOperationNode));
            var mathExpression = new NonTerminal("арифметическое выражение");
            var binaryComparExpression = new NonTerminal("сравнение", typeof(BinaryOperationNode));
            var binComparOperator = new NonTerminal("сравнение", "operator");
            // Comparison operators inside conditions must be wrapped in pipes, e.g. "|>=|"; bare
            // operators are reserved for period conditions.
            var sugarBinComparOperator = new NonTerminal("сравнение (сахар)");
            var binaryMathOperator = new NonTerminal("арифметическая операция", "operator");

            // AllowAlphaAfterKeyword lets "sum" match as the keyword even when a letter follows it
            // directly.
            var sum = new KeyTerm("sum", "sum") { AllowAlphaAfterKeyword = true };
            var sumNode = new NonTerminal("сумма", typeof(SumNode));
            var sumParam = new NonTerminal("параметр суммы");

            var element = new NonTerminal("элемент");
            var function = new NonTerminal("функция", typeof(BuiltingFunctionNode));
            var functionName = new NonTerminal("имя функции");
            var functionParamList = new NonTerminal("список параметров функции", typeof(BuiltingFunctionParamListNode));
            
            var currentPeriodElement = new NonTerminal("текущий период", typeof(BuiltingFunctionNode));
            var oldPeriodElement = new NonTerminal("предыдущий период", typeof(BuiltingFunctionNode));
            var coordinate = new NonTerminal("координаты", typeof(CoordinateNode));

            var selection = new NonTerminal("координата");
            var selectionValue = new NonTerminal("значения координат");
            var section = new NonTerminal("раздел");
            var specification = new NonTerminal("специфика");
            var specificationValue = new NonTerminal("значения специфики");
            var specificationValueList = new NonTerminal("список значений специфики", typeof(ValueListNode));
            var specificationUnit = new NonTerminal("значение специфики");
            var specificationRange = new NonTerminal("диапазон специфик", typeof(RangeNode));

            var position = new NonTerminal("список позиций", typeof(ValueListNode));
            var positionUnit = new NonTerminal("позиция", typeof(Irony.Ast.IdentifierNode));
            var positionRange = new NonTerminal("диапазон", typeof(RangeNode));
            var anyValues = new NonTerminal("все значения", typeof(AllValuesNode));
            
            //установить начальное правило
            Root = expression;

            #endregion

            #region установить правила
            var currentPeriod = new NonTerminal("текущий период", typeof(GetCurrentPeriodNode));
            var periodValue = new NonTerminal("выражение условия на период", typeof(OperatorNode));
            var periodList = new NonTerminal("список периодов", typeof(PeriodListNode));
            var periodValueNode = new NumberLiteral("период", NumberOptions.IntOnly, typeof(LiteralValueNode))
            {
                DefaultIntTypes = new[] { TypeCode.Int32 }
            };
            periodValueNode.Options &= ~NumberOptions.AllowSign;

            currentPeriod.Rule = ToTerm("&NP");
            // Period conditions test the current period "&NP" with a bare operator, e.g. "&NP >=
            // 3", or against a list, e.g. "&NP in (1, 2, 4)".
            periodValue.Rule = currentPeriod + binComparOperator + periodValueNode |
                               currentPeriod + "in" + "(" + periodList + ")";
            periodList.Rule = MakePlusRule(periodList, ToTerm(","), periodValueNode);
            //периоды//конец
            
            expression.Rule = ornExpression | "(" + expression + ")"
                      | nonBinExpression;
            // Both sides are expression, so the rule is ambiguous on its own; the precedence
            // registered below makes "and" bind tighter than "or".
            ornExpression.Rule = expression + binaryLogicalOperator + expression;
            binaryLogicalOperator.Rule = ToTerm("and") | "or";
            nonBinExpression.Rule = (binaryComparExpression | mathExpression | periodValue | ("(" + nonBinExpression + ")"));
            // A comparison joins two non-logical expressions through the piped operator, e.g.
            // "{[1][2][3]} |>| 0".
            binaryComparExpression.Rule = nonBinExpression + sugarBinComparOperator + nonBinExpression;
            sugarBinComparOperator.Rule = ToTerm("|") + binComparOperator + ToTerm("|");
            binComparOperator.Rule = ToTerm("<") | "<=" | "=" | ">=" | ">" | "<>";
            binaryMathOperator.Rule = ToTerm("+") | "-" | "*" | "/";
            // Arithmetic operands are constants, cell references, sums, "&NP", built-in functions,
            // nested binary operations or parenthesised expressions.
            mathExpression.Rule = number | element | sumNode | currentPeriod | function | binaryMathExpression | ("(" + mathExpression + ")");
            binaryMathExpression.Rule = mathExpression + binaryMathOperator + mathExpression;
            functionParamList.Rule = MakePlusRule(functionParamList, ToTerm(","), mathExpression);
            functionName.Rule = ToTerm("abs") | "coalesce" | "floor" | "isnull" | "nullif" | "round";
            function.Rule = functionName + "(" + functionParamList + ")";
            sumParam.Rule = element | function | "(" + mathExpression + ")";
            // "sum" takes a single operand that is a cell reference, a function or a parenthesised
            // expression, e.g. "sum {[1][*][2]}"; a bare constant is not accepted.
            sumNode.Rule = sum + sumParam;
            element.Rule = currentPeriodElement | oldPeriodElement;
            // Single braces address the current period, and the double braces on the next rule
            // address the previous one; both build a BuiltingFunctionNode around the coordinate.
            currentPeriodElement.Rule = ToTerm("{") + coordinate + "}";
            oldPeriodElement.Rule = ToTerm("{{") + coordinate + "}}";

            anyValues.Rule = ToTerm("*");

            // A coordinate is a section number followed by two position selections and up to three
            // optional specifications, e.g. "[5][1-3,7][*][А1-А9]".
            coordinate.Rule = section + selection + selection + specification + specification + specification;
            specification.Rule = Empty | (ToTerm("[") + specificationValue + "]");
            specificationValue.Rule = anyValues | specificationValueList;
            specificationValueList.Rule = MakePlusRule(specificationValueList, ToTerm(","), specificationUnit);
            specificationUnit.Rule = identifier | specificationRange;
            specificationRange.Rule = identifier + ToTerm("-") + identifier;
            section.Rule = ToTerm("[") + integer + "]";
            selection.Rule = ToTerm("[") + selectionValue + "]";
            selectionValue.Rule = anyValues | position;
            position.Rule = MakePlusRule(position, ToTerm(","), positionUnit);
            positionUnit.Rule = integer | positionRange;
            positionRange.Rule = integer + ToTerm("-") + integer;
            #endregion

            #region настроить приоритет операций

            // A higher number binds tighter, so "a + b * c" groups "b * c" first, and comparisons
            // bind tighter than "and" and "or".
            RegisterOperators(1, "or");
            RegisterOperators(2, "and");
            RegisterOperators(3, "<", "<=", "=", ">=", ">", "<>");
            RegisterOperators(4, "+", "-");
            RegisterOperators(5, "*", "/");


            // These tokens are dropped from the AST after parsing, which leaves only operands and
            // operators as child nodes.
            MarkPunctuation(",", "|", "(", ")", "}", "}}", "[", "]");
            RegisterBracePair("(", ")");
            RegisterBracePair("{", "}");
            RegisterBracePair("{{", "}}");
            RegisterBracePair("[", "]");
            // Each transient nonterminal is replaced by its single child in the tree, so the AST
            // holds only nodes that have their own node types.
            MarkTransient(binaryMathOperator, binComparOperator, element, selection, section, positionUnit, functionName, specification, sumParam, nonBinExpression, binaryLogicalOperator, expression, mathExpression, sugarBinComparOperator, selectionValue, specificationValue, specificationUnit);

            #endregion
            // CreateAst is required for the AST node types given above to be instantiated.
            LanguageFlags = LanguageFlags.CanRunSample | LanguageFlags.CreateAst;
        }

        /// <summary>
        /// Copies the base-class fields into locals and hands them, together with the language
        /// data, to the ControlRuntime constructor.
        /// </summary>
        public override LanguageRuntime CreateRuntime(LanguageData data)
        {
            var externalRuntime = _externalRuntime;
            var gatherSource = _gatherSource;
            var arithmeticSetup = _arithmeticSetup;
            var weak = _weak;
            var conditionalRows = _conditionalRows;
            var isCrossPeriod = _isCrossPeriod;

            return new ControlRuntime(data, externalRuntime, gatherSource, arithmeticSetup, weak, conditionalRows, isCrossPeriod);
        }
    }
}
