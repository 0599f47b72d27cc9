using System.Linq.Expressions;

namespace ZENDARIX.MagicData.Common
{
    internal class ParameterReplacer : ExpressionVisitor
    {
        #region Properties

        /// <summary>
        /// Gets or sets the parameter expression.
        /// </summary>
        /// <value>The parameter expression.</value>
        public ParameterExpression ParameterExpression { get; private set; }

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
        /// Visits the parameter.
        /// </summary>
        /// <param name="p">The p.</param>
        /// <returns>$Expression.</returns>
        protected override Expression VisitParameter(ParameterExpression p)
        {
            return ParameterExpression;
        }

        #endregion
    }
}
