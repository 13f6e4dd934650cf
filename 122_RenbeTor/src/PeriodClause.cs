/*
 * Defines the Irony grammar for period selection conditions. An input opens with "(&", then
 * compares NP with an unsigned integer or tests NP in a comma list, and joins such terms with
 * and/or and nested brackets. Parsing builds an AST from OperatorNode, PeriodListNode,
 * LogicalPredicatNode and GetCurrentPeriodNode. The runtime it creates is Period, given the
 * grammar's external runtime and gather source. An example input is "(&NP>=2 and NP in (3,4))".
 */
using System;
using Irony.Ast;
using Irony.Parsing;
using Irony.Interpreter;

namespace RenbeTor
{
  /// <summary>
  /// Грамматика задающая условия отбора отчётных периодов
  /// </summary>
  internal class PeriodClause : BaseGrammar
  {
    public PeriodClause()
    {
      //Тип периода
      var period = new NumberLiteral("период", NumberOptions.IntOnly, typeof(LiteralValueNode))
      {
        DefaultIntTypes = new[] { TypeCode.Int32 }
      };
      //удаляем поддержку знака числа
      period.Options &= ~NumberOptions.AllowSign;

      // Нетерминалы
      var logicalExpression = new NonTerminal("логическое выражение");
      var logicalOperator = new NonTerminal("логическая операция", "operator");
      var comparisionOperator = new NonTerminal("сравнение", "operator");
      var periodId = new NonTerminal("период");
      var condition = new NonTerminal("условие на период");
      var comparision = new NonTerminal("выражение условия на период", typeof(OperatorNode));
      var periodList = new NonTerminal("список периодов", typeof(PeriodListNode));
      var expand = new NonTerminal("синтаксическая уловка");
      var compound = new NonTerminal("объединение",typeof(LogicalPredicatNode));
      var currentPeriod = new NonTerminal("текущий период", typeof(GetCurrentPeriodNode));

      // Корневой нетерминал
      Root = logicalExpression;

      // Правила
      logicalOperator.Rule = ToTerm("and") | "or";

      // The root demands the literal prefix "(" and "&" and a closing ")", so a bare "NP=3" is
      // rejected while "(&NP=3)" parses.
      logicalExpression.Rule = ToTerm("(") + "&" + condition + ")";

      condition.Rule = compound | "(" + condition + ")" | comparision;
      // Because "&" is optional after an operator, "and &" and "and" parse the same.
      expand.Rule = ToTerm("&") | Empty;
      compound.Rule = condition + logicalOperator + expand + condition;

      currentPeriod.Rule = ToTerm("NP");
      // NP may stand only on the left, e.g. "NP<>2" or "NP in (1,2)"; "2<NP" does not parse.
      comparision.Rule = currentPeriod + comparisionOperator + period | currentPeriod + "in" + "(" + periodList + ")";
      // One or more periods separated by commas; an empty list "()" does not parse.
      periodList.Rule = MakePlusRule(periodList, ToTerm(","), period);

      comparisionOperator.Rule = ToTerm("<") | "<=" | "=" | ">=" | ">" | "<>";

      // Порядок действий
      RegisterOperators(1, "or");
      RegisterOperators(2, "and");
      RegisterOperators(3, "<", "<=", "=", ">=", ">", "<>");

      // Знаки препинания
      MarkPunctuation(",", "(", ")", "&");

      //Скобки
      RegisterBracePair("(", ")");

      //Транзитные переменные
      MarkTransient(comparisionOperator, logicalOperator, periodId, expand, logicalExpression, condition);

      // CreateAst is needed so the node types named above are built and evaluated.
      LanguageFlags = LanguageFlags.CanRunSample | LanguageFlags.CreateAst;
    }

    public override LanguageRuntime CreateRuntime(LanguageData data)
    {
      return new Period(data, _externalRuntime, _gatherSource);
    }
  }
}
