using Irony.Ast;
using Irony.Interpreter;
using Irony.Parsing;

namespace RenbeTor
{
  /// <summary>
  /// Реализация терминального узла содержащего отчётный период
  /// </summary>
  internal class PeriodListNode: AstNode
  {
    /// <summary>
    /// One child per period literal. Commas are punctuation and never become children.
    /// </summary>
    public override void Init(ParsingContext context, ParseTreeNode treeNode)
    {
      base.Init(context, treeNode);
      foreach (var child in treeNode.ChildNodes)
        AddChild("parameter", child);
      AsString = "Period list";
    }

    /// <summary>
    /// Создаёт экземпляр класса <see cref="PeriodList"/>, заполняет его списком отчётных периодов
    /// </summary>
    /// <param name="context">Контекст вычислений</param>
    /// <param name="mode">Режим выполнения</param>
    /// <exception cref="CheckerException"/>
    public override void EvaluateNode(EvaluationContext context, AstMode mode)
    {
      var list = new PeriodList();
      // Each child pushes its value and the value is popped at once, so afterwards the stack holds
      // only the list.
      for (var i = 0; i < ChildNodes.Count; i++)
      {
        ChildNodes[i].Evaluate(context, AstMode.Read);
        list.Add(System.Convert.ToInt32(context.Data.Pop()));	
      }
      // Left on the stack as the right operand of "in".
      context.Data.Push(list);
    }
  }
}
