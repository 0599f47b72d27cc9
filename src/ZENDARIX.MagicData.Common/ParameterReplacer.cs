using System.Collections.Generic;
using System.Linq.Expressions;

namespace ZENDARIX.MagicData.Common
{
    /// <summary>
    /// Rewrites every free parameter of an expression to one given parameter. This lets the bodies
    /// of separate lambdas be combined under a single new lambda.
    /// </summary>
    internal class ParameterReplacer : ExpressionVisitor
    {
        #region Properties

        /// <summary>
        /// Gets or sets the parameter expression.
        /// </summary>
        /// <value>The parameter expression.</value>
        public ParameterExpression ParameterExpression { get; private set; }

        /// <summary>
        /// The parameters of lambdas nested in the expression, which keep their own binding.
        /// </summary>
        private readonly HashSet<ParameterExpression> innerParameters = new HashSet<ParameterExpression>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterReplacer"/> class.
        /// </summary>
        /// <param name="paramExpr">The parameter expr.</param>
        public ParameterReplacer(ParameterExpression paramExpr)
        {
            ParameterExpression = paramExpr;
        }

        #endregion

        #region Public & Protected Methods

        /// <summary>
        /// Replaces the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns>$Expression.</returns>
        public Expression Replace(Expression expr)
        {
            return this.Visit(expr);
        }

        /// <summary>
        /// Visits a nested lambda, whose own parameters are not replaced.
        /// </summary>
        /// <param name="node">The lambda.</param>
        /// <returns>$Expression.</returns>
        protected override Expression VisitLambda<T>(Expression<T> node)
        {
            // A nested lambda's parameters are recorded before its body is visited, so references
            // to them stay bound to that lambda. The set is never cleared for the life of this
            // instance.
            innerParameters.UnionWith(node.Parameters);
            return base.VisitLambda(node);
        }

        /// <summary>
        /// Visits the parameter.
        /// </summary>
        /// <param name="p">The p.</param>
        /// <returns>$Expression.</returns>
        protected override Expression VisitParameter(ParameterExpression p)
        {
            // Any parameter outside a nested lambda is replaced, whichever outer lambda it came
            // from.
            return innerParameters.Contains(p) ? p : ParameterExpression;
        }

        #endregion
    }
}
