namespace ActiproSoftware.SyntaxEditor.Addons.Simple.Ast 
{
	#region Imports

	using System;
	using System.Windows.Forms;
	using System.Drawing.Design;

	#endregion

	/// <summary>
	/// Represents an expression that has parentheses.
	/// </summary>
	/// <remarks>This node is typically a child within a <see cref="SimpleNodeType.UnaryOperatorExpression"/> or a <see cref="SimpleNodeType.BinaryOperatorExpression"/> node.</remarks>
	public class ParenthesizedExpression : Expression
	{

		/// <summary>Semantic context ID:  5=Expression.</summary>
		public const byte ExpressionContextID = 5;

		/// <summary>Semantic context ID base:  6=ParenthesizedExpression.</summary>
		protected const byte ParenthesizedExpressionContextIDBase = 6;

		/// <summary>
		/// Accepts a <see cref="AstVisitor"/> into the <see cref="IAstNode"/> subtree.
		/// </summary>
		/// <param name="visitor">The <see cref="AstVisitor"/> to accept.</param>
		protected override void AcceptCore(AstVisitor visitor) {
			// A visitor returning false from OnVisiting skips the children. OnVisited is still
			// called, so every OnVisiting is paired with an OnVisited.
			if (visitor.OnVisiting(this)) {
				// A node with no children (for example, one built with the parameterless
				// constructor) skips the child walk entirely.
				if (base.ChildNodeCount > 0) {
					AcceptChildren(visitor, base.ChildNodes);
				}
			}
			visitor.OnVisited(this);
		}

		/// <summary>
		/// Returns the <see cref="SimpleNodeType"/> for this <see cref="ParenthesizedExpression"/>.
		/// </summary>
		/// <value>A <see cref="SimpleNodeType"/> value representing the node type.</value>
		public override SimpleNodeType NodeType {
			get {
				return SimpleNodeType.ParenthesizedExpression;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ParenthesizedExpression"/> class.
		/// </summary>
		public ParenthesizedExpression(Expression expression, TextRange textRange) : this(textRange) {
			// The inner expression is stored as a child under ExpressionContextID. The text range
			// is set first by the chained constructor.
			this.Expression = expression;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ParenthesizedExpression"/> class.
		/// </summary>
		public ParenthesizedExpression() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ParenthesizedExpression"/> class.
		/// </summary>
		public ParenthesizedExpression(TextRange textRange) : base(textRange) {
		}

        /// <summary>
        /// Gets or sets the expression.
        /// </summary>
        /// <value>The expression.</value>
		public Expression Expression {
			// The child is looked up by context ID 5. The cast yields null when no child holds
			// that slot or when that child is not an Expression.
			get { return base.GetChildNode(ExpressionContextID) as Expression; }
			// Replace keeps at most one child under this context ID, so assigning again swaps the
			// inner expression instead of adding a second one.
			set { base.ChildNodes.Replace(value, ExpressionContextID); }
		}

		/// <summary>
		/// Gets the display text to use as the visual representation of the <see cref="IAstNode"/> within a user-interface.
		/// </summary>
		/// <value>A <see cref="String"/> identifying the node.</value>
		public override string DisplayText {
			get {
				return "( Parenthesized Expression )";
			}
		}

	}

}
