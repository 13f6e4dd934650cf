/*
 * Pops a coordinate selector and then a section id from the data stack, asks the runtime's
 * external interface for that section's full range, and pushes the result. It throws unless the
 * grammar is a ControlGrammar and an external runtime is set.
 */
using System;
using Irony.Interpreter;
using Irony.Ast;
using Irony.Parsing;

namespace RenbeTor
{
    class AllValuesNode : AstNode
    {
        public override void Evaluate(EvaluationContext context, AstMode mode)
        {
            var runtimeData = context.Runtime as IRuntimeData;
            // The selector is on top of the stack, so it must have been pushed after the section
            // id.
            var specifics = (CoordSelector)context.Data.Pop();
            var sectionId = (int)context.Data.Pop();
            if (context.Runtime.Language.Grammar is ControlGrammar && runtimeData.ExternalRuntime != null)
            {
                var values = runtimeData.ExternalRuntime.GetFullRange(specifics, sectionId);
                context.Data.Push(values);
            }
            else
                throw new System.InvalidOperationException("Не установлен внешний интерфейс для получения значений");

        }

    }
}
