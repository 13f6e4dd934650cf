/*
 * ValueList is a string list that prints comma-joined, and ValueListNode is the Irony AST node
 * that evaluates into one. Evaluation pops the CoordSelector and section index from the data
 * stack, evaluates each child in turn, and pushes a single ValueList back. Range children get
 * those two values pushed again first and must leave a List<string>, all of which is appended. Any
 * other child leaves one value, which is added by its ToString().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Irony.Ast;
using Irony.Parsing;
using Irony.Interpreter;

namespace RenbeTor
{
    public class ValueList : List<string>
    {
        /// <summary>
        /// Example: items a, b and c print as "a,b,c".
        /// </summary>
        public override string ToString()
        {
            return string.Join(",", this.ToArray());
        }
    }

    internal class ValueListNode : AstNode
    {
        public override void Init(ParsingContext context, ParseTreeNode treeNode)
        {            
            base.Init(context, treeNode);

            // Every parse child becomes a child node named "value", in source order.
            foreach (var childNode in treeNode.ChildNodes)
                AddChild("value", childNode);

            AsString = "Value list";
        }

        public override void EvaluateNode(EvaluationContext context, Irony.Ast.AstMode mode)
        {
            var valueList = new ValueList();
            // The caller pushes the section index first and the CoordSelector last, so the
            // selector pops first.
            var coordSelector = (CoordSelector)context.Data.Pop();
            var sectionIndex = (int)context.Data.Pop();

            for (int i = 0; i < ChildNodes.Count; i++)
            {
                // Both values were popped above, so they are pushed again before each range child
                // evaluates.
                if (ChildNodes[i] is RangeNode)
                {
                    context.Data.Push(sectionIndex);
                    context.Data.Push(coordSelector);
                }

                ChildNodes[i].Evaluate(context, Irony.Ast.AstMode.Read);

                if (ChildNodes[i] is RangeNode)
                {
                    if (!(context.Data.Top is List<string>))
                        throw new InvalidOperationException("Внутренняя ошибка: не удалось получить диапазон значений");
                    valueList.AddRange((List<string>)context.Data.Pop());
                }
                else
                    valueList.Add(context.Data.Pop().ToString());

            }

            context.Data.Push(valueList);
        }
    }
}
