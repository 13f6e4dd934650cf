using System;
using Irony.Ast;
using Irony.Interpreter;
using Irony.Parsing;

namespace RenbeTor
{
    /// <summary>
    /// Базовый класс для функций разбора графамматики
    /// </summary>
    public class BaseFunctionNode:AstNode
    {
        /// <summary>
        /// Имя функции
        /// </summary>
        public String Name;

        public override void Init(ParsingContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            // The first child holds the function name, lower-cased so "SUM" and "sum" are treated
            // alike.
            Name = treeNode.ChildNodes[0].FindTokenAndGetText().ToLower();
            AsString = Name;
        }
    }
}
