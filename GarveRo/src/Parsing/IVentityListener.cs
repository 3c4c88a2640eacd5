using Antlr4.Runtime.Misc;
using System;
using System.CodeDom.Compiler;
using Antlr4.Runtime.Tree;

namespace GarveRo.Parsing
{
	/// <summary>
	/// This interface defines a complete listener for a parse tree produced by
	/// <see cref = "VentityParser"/>.
	/// </summary>
	[GeneratedCode("ANTLR", "4.6.6")]
	[CLSCompliant(false)]
	public interface IVentityListener : IParseTreeListener {
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.prog"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterProg([NotNull] VentityParser.ProgContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.prog"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitProg([NotNull] VentityParser.ProgContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.stat"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterStat([NotNull] VentityParser.StatContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.stat"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitStat([NotNull] VentityParser.StatContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.ifexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterIfexpr([NotNull] VentityParser.IfexprContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.ifexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitIfexpr([NotNull] VentityParser.IfexprContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.wsexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWsexpr([NotNull] VentityParser.WsexprContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.wsexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWsexpr([NotNull] VentityParser.WsexprContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.wslogexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterWslogexpr([NotNull] VentityParser.WslogexprContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.wslogexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitWslogexpr([NotNull] VentityParser.WslogexprContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.expr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterExpr([NotNull] VentityParser.ExprContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.expr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitExpr([NotNull] VentityParser.ExprContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.logexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterLogexpr([NotNull] VentityParser.LogexprContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.logexpr"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitLogexpr([NotNull] VentityParser.LogexprContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.identifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterIdentifier([NotNull] VentityParser.IdentifierContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.identifier"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitIdentifier([NotNull] VentityParser.IdentifierContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.collection_notation"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterCollection_notation([NotNull] VentityParser.Collection_notationContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.collection_notation"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitCollection_notation([NotNull] VentityParser.Collection_notationContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.function"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterFunction([NotNull] VentityParser.FunctionContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.function"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitFunction([NotNull] VentityParser.FunctionContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.aggfunc"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterAggfunc([NotNull] VentityParser.AggfuncContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.aggfunc"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitAggfunc([NotNull] VentityParser.AggfuncContext context);
		/// <summary>
		/// Enter a parse tree produced by <see cref="VentityParser.string"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void EnterString([NotNull] VentityParser.StringContext context);
		/// <summary>
		/// Exit a parse tree produced by <see cref="VentityParser.string"/>.
		/// </summary>
		/// <param name="context">The parse tree.</param>
		void ExitString([NotNull] VentityParser.StringContext context);
	}
} // namespace GarveRo.Parsing
