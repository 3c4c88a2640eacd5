using System.CodeDom.Compiler;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace GarveRo.Parsing
{
    /// <summary>
    /// This class provides an empty implementation of <see cref="IVentityListener"/>,
    /// which can be extended to create a listener which only needs to handle a subset
    /// of the available methods.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public class VentityBaseListener : IVentityListener
    {
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.prog"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterProg([NotNull] VentityParser.ProgContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.prog"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitProg([NotNull] VentityParser.ProgContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.stat"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterStat([NotNull] VentityParser.StatContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.stat"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitStat([NotNull] VentityParser.StatContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.ifexpr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterIfexpr([NotNull] VentityParser.IfexprContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.ifexpr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitIfexpr([NotNull] VentityParser.IfexprContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.wsexpr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterWsexpr([NotNull] VentityParser.WsexprContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.wsexpr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitWsexpr([NotNull] VentityParser.WsexprContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.wslogexpr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterWslogexpr([NotNull] VentityParser.WslogexprContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.wslogexpr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitWslogexpr([NotNull] VentityParser.WslogexprContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.expr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterExpr([NotNull] VentityParser.ExprContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.expr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitExpr([NotNull] VentityParser.ExprContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.logexpr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterLogexpr([NotNull] VentityParser.LogexprContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.logexpr"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitLogexpr([NotNull] VentityParser.LogexprContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.identifier"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterIdentifier([NotNull] VentityParser.IdentifierContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.identifier"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitIdentifier([NotNull] VentityParser.IdentifierContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.collection_notation"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterCollection_notation([NotNull] VentityParser.Collection_notationContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.collection_notation"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitCollection_notation([NotNull] VentityParser.Collection_notationContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.function"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterFunction([NotNull] VentityParser.FunctionContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.function"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitFunction([NotNull] VentityParser.FunctionContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.aggfunc"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterAggfunc([NotNull] VentityParser.AggfuncContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.aggfunc"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitAggfunc([NotNull] VentityParser.AggfuncContext context) {
        }
        /// <summary>
        /// Enter a parse tree produced by <see cref="VentityParser.string"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void EnterString([NotNull] VentityParser.StringContext context) {
        }
        /// <summary>
        /// Exit a parse tree produced by <see cref="VentityParser.string"/>.
        /// <para>The default implementation does nothing.</para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        public virtual void ExitString([NotNull] VentityParser.StringContext context) {
        }

        /// <inheritdoc/>
        /// <remarks>The default implementation does nothing.</remarks>
        public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
        /// <inheritdoc/>
        /// <remarks>The default implementation does nothing.</remarks>
        public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
        /// <inheritdoc/>
        /// <remarks>The default implementation does nothing.</remarks>
        public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
        /// <inheritdoc/>
        /// <remarks>The default implementation does nothing.</remarks>
        public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
    }
} // namespace GarveRo.Parsing
