/*
 * Lower-cases the parsed binary operator and labels the node with that operator followed by
 * "(operator)".
 */
using System;
using Irony.Ast;
using Irony.Interpreter;
using Irony.Parsing;

namespace RenbeTor
{
    /// <summary>
    /// Логический предикат
    /// </summary>
    public class LogicalPredicatNode:BinaryOperationNode
    {
        public override void Init(ParsingContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            Op = Op.ToLower();
            AsString = Op + "(operator)";
        }
    }
}
