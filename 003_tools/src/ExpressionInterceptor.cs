using System;
using System.Linq.Expressions;

namespace ns_tools {

	/// <summary>
	/// An ExpressionVisitor that hands every unary, binary and method-call node (after its operands) to the hooks
	/// added with +=, one after the other, as long as each hook gives back a node of the same kind.
	/// </summary>
	public class ExpressionInterceptor : ExpressionVisitor {
		public Func<UnaryExpression, UnaryExpression> Unary;
		public Func<BinaryExpression, Expression> Binary;
		public Func<MethodCallExpression, MethodCallExpression> MethodCall;

		/// <summary>
		/// Hooks run in the order they were added, each on the previous result. A Binary hook that
		/// returns another node kind, or any hook that returns null, ends the chain, and that
		/// result is returned.
		/// </summary>
		static Expression apply<T>(Delegate hooks, T node) where T : Expression {
			Expression r = node;
			if (hooks != null) {
				foreach (Func<T, Expression> f in Array.ConvertAll(hooks.GetInvocationList(), d => (Func<T, Expression>)(x => (Expression)d.DynamicInvoke(x)))) {
					if (!(r is T t)) break;
					r = f(t);
				}
			}
			return r;
		}

		protected override Expression VisitUnary(UnaryExpression node) {
			return apply(Unary, (UnaryExpression)base.VisitUnary(node));
		}

		protected override Expression VisitBinary(BinaryExpression node) {
			return apply(Binary, (BinaryExpression)base.VisitBinary(node));
		}

		protected override Expression VisitMethodCall(MethodCallExpression node) {
			return apply(MethodCall, (MethodCallExpression)base.VisitMethodCall(node));
		}
	}
}
