/*
 * Builds predicate expressions step by step. True and False give constant starting points. And and
 * Or rebuild both operand bodies over one new "candidate" parameter through ParameterReplacer, so
 * the combined lambda has a single parameter. That lets expressions written with different
 * parameter names or objects be joined. For example, True<T>().And(x => x.Age > 18) becomes
 * candidate => True & (candidate.Age > 18). Parameters that belong to lambdas nested in a body
 * keep their own binding.
 */
using System;
using System.Linq.Expressions;

namespace ZENDARIX.MagicData.Common
{
    public static class PredicateExtensionses
    {
        /// <summary>
        /// The T.
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="T">真表达式</param>
        /// <param name="T">1=1</param>
        /// <returns>Expression&lt;Func&lt;T, bool&gt;&gt;</returns>
        public static Expression<Func<T, bool>> True<T>()
        {
            var parameter = Expression.Parameter(typeof(T), "f");
            // The parameter is declared but not used in the body, so the lambda returns true for
            // any input, null included.
            return Expression.Lambda<Func<T, bool>>(Expression.Constant(true, typeof(bool)), parameter);
        }

        /// <summary>
        /// The F.
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="T">假表达式</param>
        /// <param name="T">1=2</param>
        /// <returns>Expression&lt;Func&lt;T, bool&gt;&gt;</returns>
        public static Expression<Func<T, bool>> False<T>()
        {
            var parameter = Expression.Parameter(typeof(T), "f");
            return Expression.Lambda<Func<T, bool>>(Expression.Constant(false, typeof(bool)), parameter);
        }

        /// <summary>
        /// The AND.
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="exp_left">左子控件</param>
        /// <param name="exp_right">右子控件</param>
        /// <returns>Expression&lt;Func&lt;T, bool&gt;&gt;</returns>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> exp_left, Expression<Func<T, bool>> exp_right)
        {
            // Parameters are not reused from either operand. ParameterReplacer maps every outer
            // parameter in both bodies to this new one.
            ParameterExpression parameterFollowExpr = Expression.Parameter(typeof(T), "candidate");
            ParameterReplacer replacer = new ParameterReplacer(parameterFollowExpr);
            Expression left = replacer.Replace(exp_left.Body);
            Expression right = replacer.Replace(exp_right.Body);
            // Expression.And on booleans is the non-short-circuit &. Compiled and run in memory,
            // both sides are always evaluated, even when the left side is false.
            BinaryExpression body = Expression.And(left, right);
            return Expression.Lambda<Func<T, bool>>(body, parameterFollowExpr);
        }

        /// <summary>
        /// The OR.
        /// </summary>
        /// <typeparam name="T">实体类型</typeparam>
        /// <param name="exp_left">左子控件</param>
        /// <param name="exp_right">右子控件</param>
        /// <returns>Expression&lt;Func&lt;T, bool&gt;&gt;</returns>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> exp_left, Expression<Func<T, bool>> exp_right)
        {
            ParameterExpression parameterFollowExpr = Expression.Parameter(typeof(T), "candidate");
            ParameterReplacer replacer = new ParameterReplacer(parameterFollowExpr);
            Expression left = replacer.Replace(exp_left.Body);
            Expression right = replacer.Replace(exp_right.Body);
            // Expression.Or is the non-short-circuit |, so the right side is evaluated even when
            // the left side is true.
            BinaryExpression body = Expression.Or(left, right);
            return Expression.Lambda<Func<T, bool>>(body, parameterFollowExpr);
        }
    }
}
