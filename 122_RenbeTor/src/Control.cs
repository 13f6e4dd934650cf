/*
 * Represents one data control built from three expressions: a rule, an applicability condition and
 * a period clause. Each expression is parsed into a Rule object during construction, and any parse
 * or validation failure switches the control to Mode.Blocked. Run first checks the period clause,
 * then evaluates the condition, then evaluates the rule filtered by the condition's rows. When a
 * rule cell fails, MakeResultDetail records it in result.ErroneousRows, keyed by section, then
 * cell, then column.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace RenbeTor
{
    /// <summary>
    /// Контроль
    /// </summary>
    public class Control:IArithmeticSetup
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public int Id
        {
            get;
            private set;
        }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Входящие: Правило, Условие применимости
        /// </summary>
        public Dictionary<ExpressionType, Rule> Expr
        {
            get;
            private set;
        }

        /// <summary>
        /// Точность округления
        /// </summary>
        public int Precision
        {
            get;
            private set;
        }

        /// <summary>
        /// Величина допустимого расхождения
        /// </summary>
        public double Fault
        {
            get;
            private set;
        }

        /// <summary>
        /// Режим работы
        /// </summary>
        public Mode Mode
        {
            get;
            private set;
        }

        /// <summary>
        /// Стадия разбора контроля
        /// </summary>
        public ParserStage Stage
        {
            get;
            private set;
        }

        /// <summary>
        /// Корректность объекта
        /// </summary>
        public bool IsValid
        {
            get;
            private set;
        }

        /// <summary>
        /// Перекрестный контроль
        /// </summary>
        public bool IsCrossPeriod
        {
            get
            {
                // Init always fills the Rule and Condition keys, so this lookup does not fail on a
                // constructed object; the control is cross-period if either expression is.
                return Expr[ExpressionType.Rule].IsCrossPeriod || Expr[ExpressionType.Condition].IsCrossPeriod;
            }
        }


        /// <param name="id">Идентификатор</param>
        /// <param name="name">Наименование</param>
        /// <param name="rule">Правило контроля</param>
        /// <param name="condition">Условие применимости контроля</param>
        /// <param name="periodClause">Предметный критерий условия применимости контроля</param>
        public Control(int id, string name, string rule, string condition, string periodClause, int? precision, double? fault, Mode? mode)
        {
            // All parsing and validation happen here, so a constructed control already carries its
            // final Mode, Stage and IsValid.
            Init(id, name, rule, condition, periodClause, precision, fault, mode);
        }

        /// <summary>
        /// Метод проверяет аттрибут в окументе на пустоту
        /// </summary>
        private static bool CheckAttributeValue(XmlNode controlNode, string attrName)
        {
            if (controlNode.Attributes[attrName] == null ||
                string.IsNullOrEmpty(controlNode.Attributes[attrName].Value))
                return false;
            // A value made only of whitespace counts as empty, just like a missing attribute or an
            // empty string.
            return controlNode.Attributes[attrName].Value.Trim() != string.Empty;
        }

        /// <summary>
        /// Инициализация структур объекта контроля данных
        /// </summary>
        private void Init(int id, string name, string rule, string condition, string periodClause, int? precision, double? fault, Mode? mode)
        {
            // Stage shows how far Init got: if it stops at Parsing, a parse error blocked the
            // control; if it stops at Validate, validation failed.
            Stage = ParserStage.Parsing;
            Expr = new Dictionary<ExpressionType, Rule>();
            Id = id;
            Name = name;
            Expr[ExpressionType.Rule] = new Rule(rule, GrammarType.Control);
            Expr[ExpressionType.Condition] = new Rule(condition, GrammarType.Control);
            Expr[ExpressionType.PeriodClause] = new Rule(periodClause, GrammarType.PeriodClause);
            // These are the defaults when an argument is null: precision 2, no allowed deviation,
            // and full arithmetic mode.
            Precision = precision ?? 2;
            Fault = fault ?? 0;
            Mode = mode ?? Mode.FullArithmetic;
            foreach (KeyValuePair<ExpressionType, Rule> expr in Expr)
            {
                // An expression without a parse tree is skipped, so only actual syntax errors
                // block the control here.
                if (expr.Value.ParseTree == null || !expr.Value.ParseTree.HasErrors()) continue;
                Mode = Mode.Blocked;
                return;
            }
            Stage = ParserStage.Validate;
            // Only the condition and the rule are validated, with the condition first; the period
            // clause is only checked for parse errors.
            if(!Expr[ExpressionType.Condition].Validate())
            {
                Mode = Mode.Blocked;
                return;
            }
            if (!Expr[ExpressionType.Rule].Validate())
            {
                Mode = Mode.Blocked;
                return;
            }
            // A control can reach Stage Ok while IsValid is false, if any expression has collected
            // errors without failing validation.
            IsValid = true;
            foreach (Rule expr in Expr.Values)
            {
                if (expr.Errors.Count <= 0) continue;
                IsValid = false;
                break;
            }
            Stage = ParserStage.Ok;
        }

        public bool Run(IExternalRuntime externalRuntime, out ExpressionRunResult result)
        {
            // A result object is always produced, even on the early exits that return true without
            // recording anything.
            result = new ExpressionRunResult();
            if (Mode == Mode.Blocked)
                return true;

            // Проверяем попадание периода контроля в период данных
            RunResult periodResult = Expr[ExpressionType.PeriodClause].Run(externalRuntime, null, true);
            // The control is skipped as passed unless the period clause is exactly RunResult.True.
            if (periodResult != RunResult.True)
                return true;

            var savedFault = Fault;
            // The control passes itself as the arithmetic setup, so any Fault the condition reads
            // through it is zero; the saved value is restored before the rule runs.
            Fault = 0;
            var exprConditionResult = Expr[ExpressionType.Condition].Execute(externalRuntime, this, true, null, null);
            Fault = savedFault;
            if (!exprConditionResult.WeakValue && !exprConditionResult.BySpecificFilter)
                return true;

            var rowFilter = exprConditionResult.Rows;
            // With an empty condition text, an empty row filter is used instead of the condition's
            // rows.
            if (string.IsNullOrEmpty(Expr[ExpressionType.Condition].Expr))
                rowFilter = new List<string[]>();
            var exprRuleResult = Expr[ExpressionType.Rule].Execute(externalRuntime, this, false, result, rowFilter);

            // The detailed check runs when both results have the same shape, or when both are
            // by-specific results whose column counts match or where either has one column.
            if ((exprConditionResult.ColCount == exprRuleResult.ColCount && exprConditionResult.RowCount == exprRuleResult.RowCount) ||
                (exprRuleResult.BySpecificFilter && exprConditionResult.BySpecificFilter &&
                (exprRuleResult.ColCount == exprConditionResult.ColCount || exprRuleResult.ColCount == 1 || exprConditionResult.ColCount == 1)))
            {
                bool returnValue = true;
                var isStrict = exprConditionResult.ColCount == exprRuleResult.ColCount && exprConditionResult.RowCount == exprRuleResult.RowCount;
                // In the strict case the condition's cell [0,0] is used; otherwise the condition
                // value is looked up by the rule's first row key. A missing value counts as false.
                var conditionResult = (exprConditionResult[0, 0].GetValueOrDefault(false) && isStrict) || (!isStrict && exprConditionResult.FindBySpecific(exprRuleResult.Rows[0], 0, exprConditionResult.SpecificFilter).GetValueOrDefault(false));
                // A missing rule value counts as passed, so ruleResult is true only for an
                // explicit false at [0,0]; no other cells are checked.
                var ruleResult = !exprRuleResult[0, 0].GetValueOrDefault(true);
                if (conditionResult && ruleResult)
                {
                    returnValue = false;
                    MakeResultDetail(result, exprRuleResult, 0, 0);
                }
                return returnValue;
            }

            if (exprConditionResult.WeakValue)
            {
                // This branch is a fallback for shapes that differ: the first cell is recorded if
                // it failed, and the rule's StrongValue decides the return.
                if (!exprRuleResult[0, 0].GetValueOrDefault(true))
                    MakeResultDetail(result, exprRuleResult, 0, 0);
                return exprRuleResult.StrongValue;
            }

            return true;
        }

        static void MakeResultDetail(ExpressionRunResult result,
            BooleanMatrix<Matrix<double, DoubleCalculator>, double> exprRuleResult, int row, int column)
        {
            // The error location starts as the rule result's own section, joined row key and
            // column, and may then be replaced by an argument's location.
            var section = exprRuleResult.Section;
            var cell = String.Join(",",exprRuleResult.Rows[row]);
            var column2 =exprRuleResult.Columns[column];
            
            if (exprRuleResult.LeftArg != null &&
                exprRuleResult.LeftArg.RowCount > row)
            {
                section = exprRuleResult.LeftArg.Section;
                // In by-specific mode the key mixes sources: for example, rule row {"A","B","C"}
                // and left row starting "X" give "X,B,C".
                cell =exprRuleResult.BySpecificFilter ? 
                    exprRuleResult.LeftArg.Rows[row][0] + "," + String.Join(",", exprRuleResult.Rows[row], 1, exprRuleResult.Rows[row].Length-1) :
                    String.Join(",", exprRuleResult.LeftArg.Rows[row]);
                // An argument with a different column count is treated as a single column, so
                // column 0 is used.
                var col = exprRuleResult.ColCount == exprRuleResult.LeftArg.ColCount ? column : 0;
                column2 = exprRuleResult.LeftArg.Columns[col];
            }
            // The right argument is consulted only when the location so far has section 0 or a "_"
            // cell or column, and its location replaces it only if it has none of those.
            if (exprRuleResult.RightArg != null &&
                (section == 0 || cell == "_" || column2 == "_") &&
                exprRuleResult.RightArg.RowCount > row)
            {
                int section2 = exprRuleResult.RightArg.Section;
                string cell2 = String.Join(",", exprRuleResult.RightArg.Rows[row]);
                if (exprRuleResult.BySpecificFilter)
                    cell2 = exprRuleResult.RightArg.Rows[row][0] + "," + String.Join(",", exprRuleResult.Rows[row], 1, exprRuleResult.Rows[row].Length - 1);
                var col = exprRuleResult.ColCount == exprRuleResult.RightArg.ColCount ? column : 0;
                string column3 = exprRuleResult.RightArg.Columns[col];
                if (section2 != 0 && cell2 != "_" && column3 != "_")
                {
                    section = section2;
                    cell = cell2;
                    column2 = column3;
                }
            }

            // The nested section/cell/column buckets are created on demand, so repeated failures
            // at one location add to the same list.
            if (!result.ErroneousRows.ContainsKey(section))
                result.ErroneousRows[section] =
                    new Dictionary<string, Dictionary<string, List<ResultDetail>>>();
            double? left = null, right = null;
            if (exprRuleResult.LeftArg != null)
            {
                var col = exprRuleResult.ColCount == exprRuleResult.LeftArg.ColCount ? column : 0;
                // FindBySpecific is used only when the result and every existing argument are
                // by-specific; otherwise the row is indexed directly, falling back to row 0 when
                // row counts differ.
                if (exprRuleResult.BySpecificFilter && exprRuleResult.LeftArg.BySpecificFilter && (exprRuleResult.RightArg == null || exprRuleResult.RightArg.BySpecificFilter))
                {
                    left = exprRuleResult.LeftArg.FindBySpecific(exprRuleResult.Rows[row], col, exprRuleResult.SpecificFilter);
                }else
                {
                    var rr = exprRuleResult.RowCount == exprRuleResult.LeftArg.RowCount ? row : 0;
                    left = exprRuleResult.LeftArg[rr, col];
                }
                
            }
            if (exprRuleResult.RightArg != null)
            {
                var col = exprRuleResult.ColCount == exprRuleResult.RightArg.ColCount ? column : 0;

                if (exprRuleResult.BySpecificFilter && exprRuleResult.RightArg.BySpecificFilter && (exprRuleResult.LeftArg == null || exprRuleResult.LeftArg.BySpecificFilter))
                {
                    
                    right = exprRuleResult.RightArg.FindBySpecific(exprRuleResult.Rows[row], col, exprRuleResult.SpecificFilter);
                }
                else
                {
                    var rr = exprRuleResult.RowCount == exprRuleResult.RightArg.RowCount ? row : 0;
                    right = exprRuleResult.RightArg[rr, col];
                }
            }

            if (!result.ErroneousRows[section].ContainsKey(cell))
                result.ErroneousRows[section].Add(cell,
                    new Dictionary<string, List<ResultDetail>>());
            if (!result.ErroneousRows[section][cell].ContainsKey(column2))
                result.ErroneousRows[section][cell].Add(column2, new List<ResultDetail>());

            // Delta is null only when both sides are missing; otherwise a missing side counts as
            // 0. For example, left 5 and right null give a delta of 5.
            result.ErroneousRows[section][cell][column2].
                Add(new ResultDetail { Left = left, Right = right, Delta = left == null && right == null ? (double?)null : left.GetValueOrDefault() - right.GetValueOrDefault() });
        }
    }
}
