using Antlr4.Runtime.Misc;
using System;
using System.CodeDom.Compiler;
using Antlr4.Runtime.Tree;

namespace GarveRo.Parsing
{
	/// <summary>
	/// This interface defines a complete generic visitor for a parse tree produced
	/// by <see cref="VentityParser"/>.
	/// </summary>
	/// <typeparam name="Result">The return type of the visit operation.</typeparam>
	[GeneratedCode("ANTLR", "4.6.6")]
	[CLSCompliant(false)]
	public interface IVentityVisitor<Result> : IParseTreeVisitor<Result> {
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.prog"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitProg([NotNull] VentityParser.ProgContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.stat"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitStat([NotNull] VentityParser.StatContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.ifexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitIfexpr([NotNull] VentityParser.IfexprContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.wsexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitWsexpr([NotNull] VentityParser.WsexprContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.wslogexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitWslogexpr([NotNull] VentityParser.WslogexprContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.expr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitExpr([NotNull] VentityParser.ExprContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.logexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitLogexpr([NotNull] VentityParser.LogexprContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.identifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitIdentifier([NotNull] VentityParser.IdentifierContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.collection_notation"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitCollection_notation([NotNull] VentityParser.Collection_notationContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.function"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitFunction([NotNull] VentityParser.FunctionContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.aggfunc"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitAggfunc([NotNull] VentityParser.AggfuncContext context);
		/// <summary>
		/// Visit a parse tree produced by <see cref="VentityParser.string"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		/// <return>The visitor result.</return>
		Result VisitString([NotNull] VentityParser.StringContext context);
	}
} // namespace GarveRo.Parsing
