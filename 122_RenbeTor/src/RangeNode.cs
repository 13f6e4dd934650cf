/*
 * AST node for a closed range "a-b" of coordinate values. It evaluates both ends and expects the
 * caller to have already pushed the section and a CoordSelector beneath them. It then asks the
 * external runtime for the values between the ends and pushes that list.
 */
using Irony.Ast;
using Irony.Interpreter;
using Irony.Parsing;
using System;

namespace RenbeTor
{
  /// <summary>
  /// Реализация бинарного узла - диапазона
  /// </summary>
  internal class RangeNode : BinaryOperationNode
  {
    public override void Init(ParsingContext context, ParseTreeNode treeNode)
    {
      base.Init(context, treeNode);
      // The internal operator symbol is "#", while the node displays as "-".
      Op = "#";
      AsString = "-";
    }

    /// <summary>
    /// Возвращает диапазон закрытый с обеих сторон
    /// </summary>
    /// <param name="context">Контекст вычислений</param>
    /// <param name="mode">Режим выполнения</param>
    /// <exception cref="CheckerException"/>
    public override void EvaluateNode(EvaluationContext context, AstMode mode)
    {
      var irfo = context.Runtime as IRuntimeData;
      Left.Evaluate(context, AstMode.Read);
      Right.Evaluate(context, AstMode.Read);
      // Right was pushed last, so the first pop is the right end and the second is the left end.
      var first = context.Data.Pop().ToString();
      var second = context.Data.Pop().ToString();
      // The stack must then hold a CoordSelector above an int section, or these casts fail.
      var coordSelector = (CoordSelector)context.Data.Pop();
      var section = (int)context.Data.Pop();

      // Throws when the grammar is not ControlGrammar or the runtime has no external source.
      if (!(context.Runtime.Language.Grammar is ControlGrammar) || irfo.ExternalRuntime == null)
        throw new InvalidOperationException("Не установлен внешний интерфейс для получения значений");

      // Passes the left end as fromValue and the right end as toValue, e.g. "1-5" asks for 1
      // through 5.
      var range=irfo.ExternalRuntime.GetRange(coordSelector, section, second, first);
      context.Data.Push(range);
    }
  }
}
