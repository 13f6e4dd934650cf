/*
 * Builds a sum node from a function name and one argument. Evaluating it evaluates the argument,
 * pops the result off the data stack as a double matrix, and pushes Matrix.Sum of it back.
 */
using Irony.Ast;
using Irony.Interpreter;
using Irony.Parsing;

namespace RenbeTor
{
    /// <summary>
    /// Вычисление суммы
    /// </summary>
    public class SumNode:BaseFunctionNode
    {
        /// <summary>
        /// Аргумент
        /// </summary>
        protected AstNode Argument;

        public override void Init(ParsingContext context, ParseTreeNode treeNode)
        {
            base.Init(context, treeNode);
            Argument = AddChild("Arg", treeNode.ChildNodes[1]);
        }

        public override void Evaluate(EvaluationContext context, AstMode mode)
        {
            Argument.Evaluate(context, AstMode.Read);
            // The cast throws if the argument did not leave a Matrix<double, DoubleCalculator> on
            // the stack.
            context.Data.Push(Matrix<double, DoubleCalculator>.Sum((Matrix<double, DoubleCalculator>)context.Data.Pop()));
        }
    }
}
