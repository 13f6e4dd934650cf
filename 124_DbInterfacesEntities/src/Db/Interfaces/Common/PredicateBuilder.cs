/*
 * Builds and combines expression-tree predicates so that a condition can be put together step by
 * step and still be translated by the query provider. For example, a chain can start from False
 * and or in one clause per value.
 */
using System;
using System.Linq.Expressions;

namespace Db.Interfaces.Common
{
    /// <summary>
    /// Сборка условий выборки, которые провайдер БД переводит в SQL
    /// </summary>
    public static class PredicateBuilder
    {
        public static Expression<Func<T, bool>> Create<T>(Expression<Func<T, bool>> predicate) => predicate;

        /// <summary>
        /// The seed for Or chains: false || x equals x, so an empty chain matches nothing.
        /// </summary>
        public static Expression<Func<T, bool>> False<T>() => _ => false;

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            var parameter = left.Parameters[0];
            // Each lambda has its own parameter, so the right body is rewritten to use the left
            // one; otherwise the result would refer to an unbound parameter. For example, x => x.A
            // == 1 and y => y.B == 2 become x => x.A == 1 || x.B == 2.
            var rightBody = new ParameterReplacer(right.Parameters[0], parameter).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left.Body, rightBody), parameter);
        }

        private sealed class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node) => node == _from ? _to : node;
        }
    }
}
