/*
 * Irony binary-operation node that lower-cases its operator after base initialization and labels
 * itself with the operator followed by (operator).
 */
using Irony.Ast;
using Irony.Parsing;

namespace RenbeTor
{
    public class OperatorNode : BinaryOperationNode
    {
        public override void Init(ParsingContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            Op = Op.ToLower();
            AsString = Op + "(operator)";
        }
    }
}
