/*
 * Argument list of a built-in function call: each parse child becomes a child node. Evaluation
 * runs them in order in read mode, so the last argument ends up on top of the data stack.
 */
using Irony.Ast;
using Irony.Parsing;
using Irony.Interpreter;

namespace RenbeTor
{
    public class BuiltingFunctionParamListNode:AstNode
    {
        public override void Init(ParsingContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            foreach (ParseTreeNode node in treeNode.ChildNodes)
                base.AddChild("parameter", node);
            AsString = "Param list";
        }

        public override void EvaluateNode(EvaluationContext context, AstMode mode)
        {
            for (int i = 0; i < ChildNodes.Count; i++)
                ChildNodes[i].Evaluate(context, AstMode.Read);
        }

    } //endclass
}
