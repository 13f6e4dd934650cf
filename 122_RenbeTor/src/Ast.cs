/*
 * Defines two Irony AST nodes for the expression language: one evaluates a coordinate made of
 * section, row, column and up to three further parts, and one pushes the current period taken from
 * an external runtime. Both leave their results on the evaluation data stack. Coordinate children
 * are evaluated strictly in order, section first.
 */
using System;
using System.Linq;
using Irony.Ast;
using Irony.Interpreter;
using Irony.Parsing;

namespace RenbeTor
{
    class CoordinateNode : AstNode
    {
        internal AstNode Section;
        internal AstNode Row;
        internal AstNode Col;
        /// <summary>
        /// Holds up to three optional coordinate parts that follow the column; a slot with no
        /// matching child stays null and is skipped during evaluation.
        /// </summary>
        internal AstNode[] Specifics = new AstNode[3];
        
        public override void Init(ParsingContext context, Irony.Parsing.ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            
            if (treeNode.ChildNodes.Count < 3)
                context.AddParserError(@"Координаты должны задаваться тройкой (секция, строка, графа)");

            Section = AddChild("section", treeNode.ChildNodes[0]);
            Row = AddChild("row", treeNode.ChildNodes[1]);
            Col = AddChild("col", treeNode.ChildNodes[2]);

            // Children from index 3 onwards fill Specifics in order, so a fourth child lands in
            // slot 0.
            for(int i=3;i<treeNode.ChildNodes.Count;i++)
                Specifics[i - 3] = AddChild("specific", treeNode.ChildNodes[i]);
            
            AsString = "Coordinates";
        }

        public override void EvaluateNode(EvaluationContext context, AstMode mode)
        {
            Section.Evaluate(context, AstMode.Read);
            // Top reads without popping, so the section value stays on the stack beneath whatever
            // the row and column push.
            int section = (int)context.Data.Top;
            // List and all-values nodes get the section and a selector pushed just before they
            // run, so they find both on top of the stack; plain value nodes get nothing extra.
            if(Row is ValueListNode || Row is AllValuesNode)
            {
                context.Data.Push(section);
                context.Data.Push(CoordSelector.Row);
            }

            Row.Evaluate(context, AstMode.Read);
            if (Col is ValueListNode || Col is AllValuesNode)
            {
                context.Data.Push(section);
                context.Data.Push(CoordSelector.Column);
            }

            Col.Evaluate(context, AstMode.Read);

            for (int i = 0; i < Specifics.Length; i++)
            {
                if (Specifics[i] != null)
                {
                    if (Specifics[i] is ValueListNode || Specifics[i] is AllValuesNode)
                    {
                        context.Data.Push(section);
                        // The selector is the cast of 2 + i, so the first, second and third extra
                        // parts get selector values 2, 3 and 4.
                        context.Data.Push((CoordSelector)(2 + i));
                    }
                    Specifics[i].Evaluate(context, AstMode.Read);
                }
            }
        }
    }

    class GetCurrentPeriodNode : AstNode
    {
        public string Name;

        public override void Init(ParsingContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            // Name is the first child's token text, lowercased, and is also the node's display
            // string.
            Name = treeNode.ChildNodes[0].FindTokenAndGetText().ToLower();
            AsString = Name;
        }

        public override void Evaluate(EvaluationContext context, AstMode mode)
        {
            var runtimeData = context.Runtime as IRuntimeData;

            // Evaluation needs a BaseGrammar and a set ExternalRuntime; otherwise it stops with
            // InvalidOperationException.
            if (!(context.Runtime.Language.Grammar is BaseGrammar) ||
                runtimeData.ExternalRuntime == null)
                throw new InvalidOperationException("Не установлен внешний интерфейс для получения значений");

            // The runtime's GetCurrentPeriod member is pushed onto the data stack as this node's
            // result.
            context.Data.Push(runtimeData.ExternalRuntime.GetCurrentPeriod);
        }
    }
}
