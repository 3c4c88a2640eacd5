namespace GarveRo.Parsing;

using System;
using System.Collections.Generic;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class VentityParser : Parser {
	public class IdentifierContext : ParserRuleContext {
		public int errorLocation;
		public SynoLio.ObjectIdentifierType objectIdentifierType;
		public SynoLio.ObjectIdentifierType IdentifierType { get; set; }
		public SynoLio.ObjectIdentifierType ReferenceIdentifierType { get; set; }
		public ITerminalNode NULL() { return GetToken(VentityParser.NULL, 0); }
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public ITerminalNode[] OBJECT_IDENTIFIER() { return GetTokens(VentityParser.OBJECT_IDENTIFIER); }
		public ITerminalNode OBJECT_IDENTIFIER(int i) {
			return GetToken(VentityParser.OBJECT_IDENTIFIER, i);
		}
		public ITerminalNode[] DOT() { return GetTokens(VentityParser.DOT); }
		public ITerminalNode DOT(int i) {
			return GetToken(VentityParser.DOT, i);
		}
		public ITerminalNode OPENBRACKET() { return GetToken(VentityParser.OPENBRACKET, 0); }
		public ITerminalNode CLOSEBRACKET() { return GetToken(VentityParser.CLOSEBRACKET, 0); }
		public ITerminalNode CODE_LITERAL() { return GetToken(VentityParser.CODE_LITERAL, 0); }

		public bool IsRecognized = true;
		public List<IdentifierInfo> nexts = new List<IdentifierInfo>();

		public IdentifierContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_identifier; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) {
				typedListener.EnterIdentifier(this);
			}
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) {
				typedListener.ExitIdentifier(this);
			}
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIdentifier(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ProgContext : ParserRuleContext {
		public StatContext[] stat() {
			return GetRuleContexts<StatContext>();
		}
		public StatContext stat(int i) {
			return GetRuleContext<StatContext>(i);
		}
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public ProgContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_prog; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterProg(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitProg(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitProg(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class StatContext : ParserRuleContext {
		public ITerminalNode OPENBRACE() { return GetToken(VentityParser.OPENBRACE, 0); }
		public ITerminalNode CLOSEBRACE() { return GetToken(VentityParser.CLOSEBRACE, 0); }
		public StatContext[] stat() {
			return GetRuleContexts<StatContext>();
		}
		public StatContext stat(int i) {
			return GetRuleContext<StatContext>(i);
		}
		public IfexprContext ifexpr() {
			return GetRuleContext<IfexprContext>(0);
		}
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public ExprContext expr() {
			return GetRuleContext<ExprContext>(0);
		}
		public StringContext @string() {
			return GetRuleContext<StringContext>(0);
		}
		public StatContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_stat; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterStat(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitStat(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStat(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class IfexprContext : ParserRuleContext {
		public LogexprContext le1;
		public ExprContext e1;
		public LogexprContext len;
		public ExprContext en;
		public ExprContext ef;
		public ITerminalNode IF2() { return GetToken(VentityParser.IF2, 0); }
		public ITerminalNode[] OPENBRACE() { return GetTokens(VentityParser.OPENBRACE); }
		public ITerminalNode OPENBRACE(int i) {
			return GetToken(VentityParser.OPENBRACE, i);
		}
		public ITerminalNode[] CLOSEBRACE() { return GetTokens(VentityParser.CLOSEBRACE); }
		public ITerminalNode CLOSEBRACE(int i) {
			return GetToken(VentityParser.CLOSEBRACE, i);
		}
		public ITerminalNode ELSE2() { return GetToken(VentityParser.ELSE2, 0); }
		public LogexprContext[] logexpr() {
			return GetRuleContexts<LogexprContext>();
		}
		public LogexprContext logexpr(int i) {
			return GetRuleContext<LogexprContext>(i);
		}
		public ExprContext[] expr() {
			return GetRuleContexts<ExprContext>();
		}
		public ExprContext expr(int i) {
			return GetRuleContext<ExprContext>(i);
		}
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public ITerminalNode[] ELSEIF2() { return GetTokens(VentityParser.ELSEIF2); }
		public ITerminalNode ELSEIF2(int i) {
			return GetToken(VentityParser.ELSEIF2, i);
		}
		public IfexprContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_ifexpr; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterIfexpr(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitIfexpr(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitIfexpr(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class WsexprContext : ParserRuleContext {
		public ExprContext expr() {
			return GetRuleContext<ExprContext>(0);
		}
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public WsexprContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_wsexpr; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterWsexpr(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitWsexpr(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitWsexpr(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class WslogexprContext : ParserRuleContext {
		public LogexprContext logexpr() {
			return GetRuleContext<LogexprContext>(0);
		}
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public WslogexprContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_wslogexpr; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterWslogexpr(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitWslogexpr(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitWslogexpr(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ExprContext : ParserRuleContext {
		public int rule;
		public ITerminalNode OPENPAREN() { return GetToken(VentityParser.OPENPAREN, 0); }
		public ExprContext[] expr() {
			return GetRuleContexts<ExprContext>();
		}
		public ExprContext expr(int i) {
			return GetRuleContext<ExprContext>(i);
		}
		public ITerminalNode CLOSEPAREN() { return GetToken(VentityParser.CLOSEPAREN, 0); }
		public ITerminalNode PLUS() { return GetToken(VentityParser.PLUS, 0); }
		public ITerminalNode MINUS() { return GetToken(VentityParser.MINUS, 0); }
		public ITerminalNode MULT() { return GetToken(VentityParser.MULT, 0); }
		public ITerminalNode DIV() { return GetToken(VentityParser.DIV, 0); }
		public ITerminalNode POW() { return GetToken(VentityParser.POW, 0); }
		public ITerminalNode DOUBLE() { return GetToken(VentityParser.DOUBLE, 0); }
		public FunctionContext function() {
			return GetRuleContext<FunctionContext>(0);
		}
		public ITerminalNode NULL() { return GetToken(VentityParser.NULL, 0); }
		public IdentifierContext identifier() {
			return GetRuleContext<IdentifierContext>(0);
		}
		public IfexprContext ifexpr() {
			return GetRuleContext<IfexprContext>(0);
		}
		public ITerminalNode CSTRING() { return GetToken(VentityParser.CSTRING, 0); }

		public ExprContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_expr; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterExpr(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitExpr(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitExpr(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class LogexprContext : ParserRuleContext {
		public int rule;
		public LogexprContext le1;
		public ITerminalNode OPENPAREN() { return GetToken(VentityParser.OPENPAREN, 0); }
		public ITerminalNode CLOSEPAREN() { return GetToken(VentityParser.CLOSEPAREN, 0); }
		public LogexprContext[] logexpr() {
			return GetRuleContexts<LogexprContext>();
		}
		public LogexprContext logexpr(int i) {
			return GetRuleContext<LogexprContext>(i);
		}
		public ITerminalNode NOT() { return GetToken(VentityParser.NOT, 0); }
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public ITerminalNode OR() { return GetToken(VentityParser.OR, 0); }
		public ITerminalNode AND() { return GetToken(VentityParser.AND, 0); }
		public ExprContext[] expr() {
			return GetRuleContexts<ExprContext>();
		}
		public ExprContext expr(int i) {
			return GetRuleContext<ExprContext>(i);
		}
		public ITerminalNode LOGICAL_EQUALS() { return GetToken(VentityParser.LOGICAL_EQUALS, 0); }
		public ITerminalNode LOGICAL_NOTEQUALS() { return GetToken(VentityParser.LOGICAL_NOTEQUALS, 0); }
		public ITerminalNode LT() { return GetToken(VentityParser.LT, 0); }
		public ITerminalNode LTEQ() { return GetToken(VentityParser.LTEQ, 0); }
		public ITerminalNode GT() { return GetToken(VentityParser.GT, 0); }
		public ITerminalNode GTEQ() { return GetToken(VentityParser.GTEQ, 0); }
		public ITerminalNode BOOLEAN() { return GetToken(VentityParser.BOOLEAN, 0); }
		public FunctionContext function() {
			return GetRuleContext<FunctionContext>(0);
		}
		public IdentifierContext identifier() {
			return GetRuleContext<IdentifierContext>(0);
		}

		public LogexprContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_logexpr; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterLogexpr(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitLogexpr(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLogexpr(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class Collection_notationContext : ParserRuleContext {
		public IToken collName;
		public ITerminalNode OPENBRACKET() { return GetToken(VentityParser.OPENBRACKET, 0); }
		public ITerminalNode CLOSEBRACKET() { return GetToken(VentityParser.CLOSEBRACKET, 0); }
		public ITerminalNode OBJECT_IDENTIFIER() { return GetToken(VentityParser.OBJECT_IDENTIFIER, 0); }
		public Collection_notationContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_collection_notation; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterCollection_notation(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitCollection_notation(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitCollection_notation(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class FunctionContext : ParserRuleContext {
		public IdentifierContext funcName;
		public ITerminalNode OPENPAREN() { return GetToken(VentityParser.OPENPAREN, 0); }
		public ITerminalNode CLOSEPAREN() { return GetToken(VentityParser.CLOSEPAREN, 0); }
		public IdentifierContext identifier() {
			return GetRuleContext<IdentifierContext>(0);
		}
		public ExprContext[] expr() {
			return GetRuleContexts<ExprContext>();
		}
		public ExprContext expr(int i) {
			return GetRuleContext<ExprContext>(i);
		}
		public StringContext[] @string() {
			return GetRuleContexts<StringContext>();
		}
		public StringContext @string(int i) {
			return GetRuleContext<StringContext>(i);
		}
		public LogexprContext[] logexpr() {
			return GetRuleContexts<LogexprContext>();
		}
		public LogexprContext logexpr(int i) {
			return GetRuleContext<LogexprContext>(i);
		}
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public ITerminalNode[] COMMA() { return GetTokens(VentityParser.COMMA); }
		public ITerminalNode COMMA(int i) {
			return GetToken(VentityParser.COMMA, i);
		}
		public FunctionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_function; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterFunction(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitFunction(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFunction(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class AggfuncContext : ParserRuleContext {
		public IdentifierContext funcName;
		public ITerminalNode OPENPAREN() { return GetToken(VentityParser.OPENPAREN, 0); }
		public ITerminalNode CLOSEPAREN() { return GetToken(VentityParser.CLOSEPAREN, 0); }
		public IdentifierContext[] identifier() {
			return GetRuleContexts<IdentifierContext>();
		}
		public IdentifierContext identifier(int i) {
			return GetRuleContext<IdentifierContext>(i);
		}
		public ITerminalNode[] WS() { return GetTokens(VentityParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(VentityParser.WS, i);
		}
		public AggfuncContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_aggfunc; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterAggfunc(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitAggfunc(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitAggfunc(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class StringContext : ParserRuleContext {
		public ITerminalNode[] CSTRING() { return GetTokens(VentityParser.CSTRING); }
		public ITerminalNode CSTRING(int i) {
			return GetToken(VentityParser.CSTRING, i);
		}
		public StringContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_string; } }
		public override void EnterRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.EnterString(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IVentityListener typedListener = listener as IVentityListener;
			if (typedListener != null) typedListener.ExitString(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IVentityVisitor<TResult> typedVisitor = visitor as IVentityVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitString(this);
			else return visitor.VisitChildren(this);
		}
	}

	public const int
		DOT = 1, BOOLEAN = 2, DOUBLE = 3, NUMBER = 4, IF2 = 5, ELSE2 = 6, ELSEIF2 = 7, AND = 8,
		OR = 9, LOGICAL_EQUALS = 10, LOGICAL_NOTEQUALS = 11, LT = 12, LTEQ = 13, GT = 14,
		GTEQ = 15, PLUS = 16, MINUS = 17, MULT = 18, DIV = 19, POW = 20, NOT = 21, OPENPAREN = 22,
		CLOSEPAREN = 23, OPENBRACE = 24, CLOSEBRACE = 25, OPENBRACKET = 26, CLOSEBRACKET = 27,
		COMMA = 28, NULL = 29, CSTRING = 30, OBJECT_IDENTIFIER = 31, WS = 32, CODE_LITERAL = 33,
		COMMENT = 34, LINE_COMMENT = 35, EOF2 = 36, ERROR = 37;
	public const int
		RULE_prog = 0, RULE_stat = 1, RULE_ifexpr = 2, RULE_wsexpr = 3, RULE_wslogexpr = 4,
		RULE_expr = 5, RULE_logexpr = 6, RULE_identifier = 7, RULE_collection_notation = 8,
		RULE_function = 9, RULE_aggfunc = 10, RULE_string = 11;

	public static readonly string[] ruleNames = {
		"prog", "stat", "ifexpr", "wsexpr", "wslogexpr", "expr", "logexpr", "identifier",
		"collection_notation", "function", "aggfunc", "string"
	};

	private static readonly string[] _LiteralNames = {
		null, "'.'", null, null, null, null, "'else'", null, null, null, null,
		null, null, null, null, null, null, null, null, null, null, null, null,
		null, null, null, null, null, null, "'null'"
	};
	private static readonly string[] _SymbolicNames = {
		null, "DOT", "BOOLEAN", "DOUBLE", "NUMBER", "IF2", "ELSE2", "ELSEIF2",
		"AND", "OR", "LOGICAL_EQUALS", "LOGICAL_NOTEQUALS", "LT", "LTEQ", "GT",
		"GTEQ", "PLUS", "MINUS", "MULT", "DIV", "POW", "NOT", "OPENPAREN", "CLOSEPAREN",
		"OPENBRACE", "CLOSEBRACE", "OPENBRACKET", "CLOSEBRACKET", "COMMA", "NULL",
		"CSTRING", "OBJECT_IDENTIFIER", "WS", "CODE_LITERAL", "COMMENT", "LINE_COMMENT",
		"EOF2", "ERROR"
	};
	public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

	[Obsolete("Use Vocabulary instead.")]
	public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

	public static readonly string _serializedATN = "\x3\xAF6F\x8320\x479D\xB75C\x4880\x1605\x191C\xAB37\x3\'\x1CC\x4\x2\t"+"\x2\x4\x3\t\x3\x4\x4\t\x4\x4\x5\t\x5\x4\x6\t\x6\x4\a\t\a\x4\b\t\b\x4\t"+"\t\t\x4\n\t\n\x4\v\t\v\x4\f\t\f\x4\r\t\r\x3\x2\a\x2\x1C\n\x2\f\x2\xE\x2"+"\x1F\v\x2\x3\x2\x6\x2\"\n\x2\r\x2\xE\x2#\x3\x2\a\x2\'\n\x2\f\x2\xE\x2"+"*\v\x2\x3\x3\x3\x3\a\x3.\n\x3\f\x3\xE\x3\x31\v\x3\x3\x3\x3\x3\a\x3\x35"+"\n\x3\f\x3\xE\x3\x38\v\x3\x3\x3\x3\x3\a\x3<\n\x3\f\x3\xE\x3?\v\x3\x3\x3"+"\x3\x3\a\x3\x43\n\x3\f\x3\xE\x3\x46\v\x3\x3\x3\x5\x3I\n\x3\x3\x4\a\x4"+"L\n\x4\f\x4\xE\x4O\v\x4\x3\x4\x3\x4\a\x4S\n\x4\f\x4\xE\x4V\v\x4\x3\x4"+"\x3\x4\x3\x4\x3\x4\x3\x4\x3\x4\a\x4^\n\x4\f\x4\xE\x4\x61\v\x4\x3\x4\x3"+"\x4\x3\x4\x3\x4\x3\x4\a\x4h\n\x4\f\x4\xE\x4k\v\x4\x3\x4\x3\x4\x3\x4\x3"+"\x4\x3\x4\x3\x5\a\x5s\n\x5\f\x5\xE\x5v\v\x5\x3\x5\x3\x5\x3\x6\a\x6{\n"+"\x6\f\x6\xE\x6~\v\x6\x3\x6\x3\x6\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3"+"\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3"+"\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x5\a\x9F\n\a\x3\a\x3\a\x3\a\x3\a"+"\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\x3\a\a\a\xB0\n\a\f"+"\a\xE\a\xB3\v\a\x3\b\x3\b\x3\b\x3\b\x3\b\x3\b\x3\b\x3\b\a\b\xBD\n\b\f"+"\b\xE\b\xC0\v\b\x3\b\x3\b\x3\b\x3\b\x3\b\a\b\xC7\n\b\f\b\xE\b\xCA\v\b"+"\x3\b\x3\b\a\b\xCE\n\b\f\b\xE\b\xD1\v\b\x3\b\x3\b\x3\b\x3\b\x3\b\a\b\xD8"+"\n\b\f\b\xE\b\xDB\v\b\x3\b\x3\b\a\b\xDF\n\b\f\b\xE\b\xE2\v\b\x3\b\x3\b"+"\x3\b\x3\b\x3\b\x3\b\x3\b\x3\b\x3\b\x3\b\x3\b\x5\b\xEF\n\b\x3\b\x3\b\a"+"\b\xF3\n\b\f\b\xE\b\xF6\v\b\x3\b\x3\b\a\b\xFA\n\b\f\b\xE\b\xFD\v\b\x3"+"\b\x3\b\x3\b\x3\b\x3\b\a\b\x104\n\b\f\b\xE\b\x107\v\b\x3\b\x3\b\a\b\x10B"+"\n\b\f\b\xE\b\x10E\v\b\x3\b\x3\b\x3\b\a\b\x113\n\b\f\b\xE\b\x116\v\b\x3"+"\t\a\t\x119\n\t\f\t\xE\t\x11C\v\t\x3\t\x3\t\a\t\x120\n\t\f\t\xE\t\x123"+"\v\t\x3\t\a\t\x126\n\t\f\t\xE\t\x129\v\t\x3\t\x3\t\a\t\x12D\n\t\f\t\xE"+"\t\x130\v\t\x3\t\x3\t\a\t\x134\n\t\f\t\xE\t\x137\v\t\x3\t\x3\t\a\t\x13B"+"\n\t\f\t\xE\t\x13E\v\t\a\t\x140\n\t\f\t\xE\t\x143\v\t\x3\t\x5\t\x146\n"+"\t\x3\t\a\t\x149\n\t\f\t\xE\t\x14C\v\t\x3\t\a\t\x14F\n\t\f\t\xE\t\x152"+"\v\t\x3\t\x3\t\x3\t\x3\t\a\t\x158\n\t\f\t\xE\t\x15B\v\t\x3\t\x3\t\a\t"+"\x15F\n\t\f\t\xE\t\x162\v\t\x3\t\x3\t\a\t\x166\n\t\f\t\xE\t\x169\v\t\a"+"\t\x16B\n\t\f\t\xE\t\x16E\v\t\x3\t\x5\t\x171\n\t\x3\t\a\t\x174\n\t\f\t"+"\xE\t\x177\v\t\x3\t\a\t\x17A\n\t\f\t\xE\t\x17D\v\t\x3\t\x3\t\a\t\x181"+"\n\t\f\t\xE\t\x184\v\t\x5\t\x186\n\t\x3\n\x3\n\x3\n\x3\n\x3\v\x3\v\x3"+"\v\x3\v\x3\v\x5\v\x191\n\v\x3\v\a\v\x194\n\v\f\v\xE\v\x197\v\v\x3\v\x3"+"\v\a\v\x19B\n\v\f\v\xE\v\x19E\v\v\x3\v\x3\v\x3\v\x5\v\x1A3\n\v\x3\v\a"+"\v\x1A6\n\v\f\v\xE\v\x1A9\v\v\a\v\x1AB\n\v\f\v\xE\v\x1AE\v\v\x5\v\x1B0"+"\n\v\x3\v\x3\v\x3\f\x3\f\x3\f\a\f\x1B7\n\f\f\f\xE\f\x1BA\v\f\x3\f\x5\f"+"\x1BD\n\f\x3\f\a\f\x1C0\n\f\f\f\xE\f\x1C3\v\f\x3\f\x3\f\x3\r\x6\r\x1C8"+"\n\r\r\r\xE\r\x1C9\x3\r\x2\x2\x4\f\xE\xE\x2\x2\x4\x2\x6\x2\b\x2\n\x2\f"+"\x2\xE\x2\x10\x2\x12\x2\x14\x2\x16\x2\x18\x2\x2\x6\x3\x2\x12\x13\x3\x2"+"\x14\x15\x3\x2\f\r\x3\x2\xE\x11\x20D\x2!\x3\x2\x2\x2\x4H\x3\x2\x2\x2\x6"+"M\x3\x2\x2\x2\bt\x3\x2\x2\x2\n|\x3\x2\x2\x2\f\x9E\x3\x2\x2\x2\xE\xEE\x3"+"\x2\x2\x2\x10\x185\x3\x2\x2\x2\x12\x187\x3\x2\x2\x2\x14\x18B\x3\x2\x2"+"\x2\x16\x1B3\x3\x2\x2\x2\x18\x1C7\x3\x2\x2\x2\x1A\x1C\a\"\x2\x2\x1B\x1A"+"\x3\x2\x2\x2\x1C\x1F\x3\x2\x2\x2\x1D\x1B\x3\x2\x2\x2\x1D\x1E\x3\x2\x2"+"\x2\x1E \x3\x2\x2\x2\x1F\x1D\x3\x2\x2\x2 \"\x5\x4\x3\x2!\x1D\x3\x2\x2"+"\x2\"#\x3\x2\x2\x2#!\x3\x2\x2\x2#$\x3\x2\x2\x2$(\x3\x2\x2\x2%\'\a\"\x2"+"\x2&%\x3\x2\x2\x2\'*\x3\x2\x2\x2(&\x3\x2\x2\x2()\x3\x2\x2\x2)\x3\x3\x2"+"\x2\x2*(\x3\x2\x2\x2+/\a\x1A\x2\x2,.\x5\x4\x3\x2-,\x3\x2\x2\x2.\x31\x3"+"\x2\x2\x2/-\x3\x2\x2\x2/\x30\x3\x2\x2\x2\x30\x32\x3\x2\x2\x2\x31/\x3\x2"+"\x2\x2\x32I\a\x1B\x2\x2\x33\x35\a\"\x2\x2\x34\x33\x3\x2\x2\x2\x35\x38"+"\x3\x2\x2\x2\x36\x34\x3\x2\x2\x2\x36\x37\x3\x2\x2\x2\x37\x39\x3\x2\x2"+"\x2\x38\x36\x3\x2\x2\x2\x39I\x5\x6\x4\x2:<\a\"\x2\x2;:\x3\x2\x2\x2<?\x3"+"\x2\x2\x2=;\x3\x2\x2\x2=>\x3\x2\x2\x2>@\x3\x2\x2\x2?=\x3\x2\x2\x2@I\x5"+"\f\a\x2\x41\x43\a\"\x2\x2\x42\x41\x3\x2\x2\x2\x43\x46\x3\x2\x2\x2\x44"+"\x42\x3\x2\x2\x2\x44\x45\x3\x2\x2\x2\x45G\x3\x2\x2\x2\x46\x44\x3\x2\x2"+"\x2GI\x5\x18\r\x2H+\x3\x2\x2\x2H\x36\x3\x2\x2\x2H=\x3\x2\x2\x2H\x44\x3"+"\x2\x2\x2I\x5\x3\x2\x2\x2JL\a\"\x2\x2KJ\x3\x2\x2\x2LO\x3\x2\x2\x2MK\x3"+"\x2\x2\x2MN\x3\x2\x2\x2NP\x3\x2\x2\x2OM\x3\x2\x2\x2PT\a\a\x2\x2QS\a\""+"\x2\x2RQ\x3\x2\x2\x2SV\x3\x2\x2\x2TR\x3\x2\x2\x2TU\x3\x2\x2\x2UW\x3\x2"+"\x2\x2VT\x3\x2\x2\x2WX\x5\xE\b\x2XY\a\x1A\x2\x2YZ\x5\f\a\x2Zi\a\x1B\x2"+"\x2[_\a\t\x2\x2\\^\a\"\x2\x2]\\\x3\x2\x2\x2^\x61\x3\x2\x2\x2_]\x3\x2\x2"+"\x2_`\x3\x2\x2\x2`\x62\x3\x2\x2\x2\x61_\x3\x2\x2\x2\x62\x63\x5\xE\b\x2"+"\x63\x64\a\x1A\x2\x2\x64\x65\x5\f\a\x2\x65\x66\a\x1B\x2\x2\x66h\x3\x2"+"\x2\x2g[\x3\x2\x2\x2hk\x3\x2\x2\x2ig\x3\x2\x2\x2ij\x3\x2\x2\x2jl\x3\x2"+"\x2\x2ki\x3\x2\x2\x2lm\a\b\x2\x2mn\a\x1A\x2\x2no\x5\f\a\x2op\a\x1B\x2"+"\x2p\a\x3\x2\x2\x2qs\a\"\x2\x2rq\x3\x2\x2\x2sv\x3\x2\x2\x2tr\x3\x2\x2"+"\x2tu\x3\x2\x2\x2uw\x3\x2\x2\x2vt\x3\x2\x2\x2wx\x5\f\a\x2x\t\x3\x2\x2"+"\x2y{\a\"\x2\x2zy\x3\x2\x2\x2{~\x3\x2\x2\x2|z\x3\x2\x2\x2|}\x3\x2\x2\x2"+"}\x7F\x3\x2\x2\x2~|\x3\x2\x2\x2\x7F\x80\x5\xE\b\x2\x80\v\x3\x2\x2\x2\x81"+"\x82\b\a\x1\x2\x82\x83\a\x18\x2\x2\x83\x84\x5\f\a\x2\x84\x85\a\x19\x2"+"\x2\x85\x86\b\a\x1\x2\x86\x9F\x3\x2\x2\x2\x87\x88\a\x13\x2\x2\x88\x89"+"\x5\f\a\n\x89\x8A\b\a\x1\x2\x8A\x9F\x3\x2\x2\x2\x8B\x8C\a\x5\x2\x2\x8C"+"\x9F\b\a\x1\x2\x8D\x8E\x5\x14\v\x2\x8E\x8F\b\a\x1\x2\x8F\x9F\x3\x2\x2"+"\x2\x90\x91\a\x1F\x2\x2\x91\x9F\b\a\x1\x2\x92\x93\x5\x10\t\x2\x93\x94"+"\b\a\x1\x2\x94\x9F\x3\x2\x2\x2\x95\x96\x5\x6\x4\x2\x96\x97\b\a\x1\x2\x97"+"\x9F\x3\x2\x2\x2\x98\x99\a \x2\x2\x99\x9F\b\a\x1\x2\x9A\x9B\a\x12\x2\x2"+"\x9B\x9C\x5\f\a\x3\x9C\x9D\b\a\x1\x2\x9D\x9F\x3\x2\x2\x2\x9E\x81\x3\x2"+"\x2\x2\x9E\x87\x3\x2\x2\x2\x9E\x8B\x3\x2\x2\x2\x9E\x8D\x3\x2\x2\x2\x9E"+"\x90\x3\x2\x2\x2\x9E\x92\x3\x2\x2\x2\x9E\x95\x3\x2\x2\x2\x9E\x98\x3\x2"+"\x2\x2\x9E\x9A\x3\x2\x2\x2\x9F\xB1\x3\x2\x2\x2\xA0\xA1\f\r\x2\x2\xA1\xA2"+"\t\x2\x2\x2\xA2\xA3\x5\f\a\xE\xA3\xA4\b\a\x1\x2\xA4\xB0\x3\x2\x2\x2\xA5"+"\xA6\f\f\x2\x2\xA6\xA7\t\x3\x2\x2\xA7\xA8\x5\f\a\r\xA8\xA9\b\a\x1\x2\xA9"+"\xB0\x3\x2\x2\x2\xAA\xAB\f\v\x2\x2\xAB\xAC\a\x16\x2\x2\xAC\xAD\x5\f\a"+"\f\xAD\xAE\b\a\x1\x2\xAE\xB0\x3\x2\x2\x2\xAF\xA0\x3\x2\x2\x2\xAF\xA5\x3"+"\x2\x2\x2\xAF\xAA\x3\x2\x2\x2\xB0\xB3\x3\x2\x2\x2\xB1\xAF\x3\x2\x2\x2"+"\xB1\xB2\x3\x2\x2\x2\xB2\r\x3\x2\x2\x2\xB3\xB1\x3\x2\x2\x2\xB4\xB5\b\b"+"\x1\x2\xB5\xB6\a\x18\x2\x2\xB6\xB7\x5\xE\b\x2\xB7\xB8\a\x19\x2\x2\xB8"+"\xB9\b\b\x1\x2\xB9\xEF\x3\x2\x2\x2\xBA\xBE\a\x17\x2\x2\xBB\xBD\a\"\x2"+"\x2\xBC\xBB\x3\x2\x2\x2\xBD\xC0\x3\x2\x2\x2\xBE\xBC\x3\x2\x2\x2\xBE\xBF"+"\x3\x2\x2\x2\xBF\xC1\x3\x2\x2\x2\xC0\xBE\x3\x2\x2\x2\xC1\xC2\x5\xE\b\n"+"\xC2\xC3\b\b\x1\x2\xC3\xEF\x3\x2\x2\x2\xC4\xC8\x5\f\a\x2\xC5\xC7\a\"\x2"+"\x2\xC6\xC5\x3\x2\x2\x2\xC7\xCA\x3\x2\x2\x2\xC8\xC6\x3\x2\x2\x2\xC8\xC9"+"\x3\x2\x2\x2\xC9\xCB\x3\x2\x2\x2\xCA\xC8\x3\x2\x2\x2\xCB\xCF\t\x4\x2\x2"+"\xCC\xCE\a\"\x2\x2\xCD\xCC\x3\x2\x2\x2\xCE\xD1\x3\x2\x2\x2\xCF\xCD\x3"+"\x2\x2\x2\xCF\xD0\x3\x2\x2\x2\xD0\xD2\x3\x2\x2\x2\xD1\xCF\x3\x2\x2\x2"+"\xD2\xD3\x5\f\a\x2\xD3\xD4\b\b\x1\x2\xD4\xEF\x3\x2\x2\x2\xD5\xD9\x5\f"+"\a\x2\xD6\xD8\a\"\x2\x2\xD7\xD6\x3\x2\x2\x2\xD8\xDB\x3\x2\x2\x2\xD9\xD7"+"\x3\x2\x2\x2\xD9\xDA\x3\x2\x2\x2\xDA\xDC\x3\x2\x2\x2\xDB\xD9\x3\x2\x2"+"\x2\xDC\xE0\t\x5\x2\x2\xDD\xDF\a\"\x2\x2\xDE\xDD\x3\x2\x2\x2\xDF\xE2\x3"+"\x2\x2\x2\xE0\xDE\x3\x2\x2\x2\xE0\xE1\x3\x2\x2\x2\xE1\xE3\x3\x2\x2\x2"+"\xE2\xE0\x3\x2\x2\x2\xE3\xE4\x5\f\a\x2\xE4\xE5\b\b\x1\x2\xE5\xEF\x3\x2"+"\x2\x2\xE6\xE7\a\x4\x2\x2\xE7\xEF\b\b\x1\x2\xE8\xE9\x5\x14\v\x2\xE9\xEA"+"\b\b\x1\x2\xEA\xEF\x3\x2\x2\x2\xEB\xEC\x5\x10\t\x2\xEC\xED\b\b\x1\x2\xED"+"\xEF\x3\x2\x2\x2\xEE\xB4\x3\x2\x2\x2\xEE\xBA\x3\x2\x2\x2\xEE\xC4\x3\x2"+"\x2\x2\xEE\xD5\x3\x2\x2\x2\xEE\xE6\x3\x2\x2\x2\xEE\xE8\x3\x2\x2\x2\xEE"+"\xEB\x3\x2\x2\x2\xEF\x114\x3\x2\x2\x2\xF0\xF4\f\t\x2\x2\xF1\xF3\a\"\x2"+"\x2\xF2\xF1\x3\x2\x2\x2\xF3\xF6\x3\x2\x2\x2\xF4\xF2\x3\x2\x2\x2\xF4\xF5"+"\x3\x2\x2\x2\xF5\xF7\x3\x2\x2\x2\xF6\xF4\x3\x2\x2\x2\xF7\xFB\a\v\x2\x2"+"\xF8\xFA\a\"\x2\x2\xF9\xF8\x3\x2\x2\x2\xFA\xFD\x3\x2\x2\x2\xFB\xF9\x3"+"\x2\x2\x2\xFB\xFC\x3\x2\x2\x2\xFC\xFE\x3\x2\x2\x2\xFD\xFB\x3\x2\x2\x2"+"\xFE\xFF\x5\xE\b\n\xFF\x100\b\b\x1\x2\x100\x113\x3\x2\x2\x2\x101\x105"+"\f\b\x2\x2\x102\x104\a\"\x2\x2\x103\x102\x3\x2\x2\x2\x104\x107\x3\x2\x2"+"\x2\x105\x103\x3\x2\x2\x2\x105\x106\x3\x2\x2\x2\x106\x108\x3\x2\x2\x2"+"\x107\x105\x3\x2\x2\x2\x108\x10C\a\n\x2\x2\x109\x10B\a\"\x2\x2\x10A\x109"+"\x3\x2\x2\x2\x10B\x10E\x3\x2\x2\x2\x10C\x10A\x3\x2\x2\x2\x10C\x10D\x3"+"\x2\x2\x2\x10D\x10F\x3\x2\x2\x2\x10E\x10C\x3\x2\x2\x2\x10F\x110\x5\xE"+"\b\t\x110\x111\b\b\x1\x2\x111\x113\x3\x2\x2\x2\x112\xF0\x3\x2\x2\x2\x112"+"\x101\x3\x2\x2\x2\x113\x116\x3\x2\x2\x2\x114\x112\x3\x2\x2\x2\x114\x115"+"\x3\x2\x2\x2\x115\xF\x3\x2\x2\x2\x116\x114\x3\x2\x2\x2\x117\x119\a\"\x2"+"\x2\x118\x117\x3\x2\x2\x2\x119\x11C\x3\x2\x2\x2\x11A\x118\x3\x2\x2\x2"+"\x11A\x11B\x3\x2\x2\x2\x11B\x11D\x3\x2\x2\x2\x11C\x11A\x3\x2\x2\x2\x11D"+"\x121\a\x1F\x2\x2\x11E\x120\a\"\x2\x2\x11F\x11E\x3\x2\x2\x2\x120\x123"+"\x3\x2\x2\x2\x121\x11F\x3\x2\x2\x2\x121\x122\x3\x2\x2\x2\x122\x186\x3"+"\x2\x2\x2\x123\x121\x3\x2\x2\x2\x124\x126\a\"\x2\x2\x125\x124\x3\x2\x2"+"\x2\x126\x129\x3\x2\x2\x2\x127\x125\x3\x2\x2\x2\x127\x128\x3\x2\x2\x2"+"\x128\x12A\x3\x2\x2\x2\x129\x127\x3\x2\x2\x2\x12A\x141\a!\x2\x2\x12B\x12D"+"\a\"\x2\x2\x12C\x12B\x3\x2\x2\x2\x12D\x130\x3\x2\x2\x2\x12E\x12C\x3\x2"+"\x2\x2\x12E\x12F\x3\x2\x2\x2\x12F\x131\x3\x2\x2\x2\x130\x12E\x3\x2\x2"+"\x2\x131\x135\a\x3\x2\x2\x132\x134\a\"\x2\x2\x133\x132\x3\x2\x2\x2\x134"+"\x137\x3\x2\x2\x2\x135\x133\x3\x2\x2\x2\x135\x136\x3\x2\x2\x2\x136\x138"+"\x3\x2\x2\x2\x137\x135\x3\x2\x2\x2\x138\x13C\a!\x2\x2\x139\x13B\a\"\x2"+"\x2\x13A\x139\x3\x2\x2\x2\x13B\x13E\x3\x2\x2\x2\x13C\x13A\x3\x2\x2\x2"+"\x13C\x13D\x3\x2\x2\x2\x13D\x140\x3\x2\x2\x2\x13E\x13C\x3\x2\x2\x2\x13F"+"\x12E\x3\x2\x2\x2\x140\x143\x3\x2\x2\x2\x141\x13F\x3\x2\x2\x2\x141\x142"+"\x3\x2\x2\x2\x142\x145\x3\x2\x2\x2\x143\x141\x3\x2\x2\x2\x144\x146\a\x3"+"\x2\x2\x145\x144\x3\x2\x2\x2\x145\x146\x3\x2\x2\x2\x146\x14A\x3\x2\x2"+"\x2\x147\x149\a\"\x2\x2\x148\x147\x3\x2\x2\x2\x149\x14C\x3\x2\x2\x2\x14A"+"\x148\x3\x2\x2\x2\x14A\x14B\x3\x2\x2\x2\x14B\x186\x3\x2\x2\x2\x14C\x14A"+"\x3\x2\x2\x2\x14D\x14F\a\"\x2\x2\x14E\x14D\x3\x2\x2\x2\x14F\x152\x3\x2"+"\x2\x2\x150\x14E\x3\x2\x2\x2\x150\x151\x3\x2\x2\x2\x151\x153\x3\x2\x2"+"\x2\x152\x150\x3\x2\x2\x2\x153\x154\a!\x2\x2\x154\x155\a\x1C\x2\x2\x155"+"\x16C\a\x1D\x2\x2\x156\x158\a\"\x2\x2\x157\x156\x3\x2\x2\x2\x158\x15B"+"\x3\x2\x2\x2\x159\x157\x3\x2\x2\x2\x159\x15A\x3\x2\x2\x2\x15A\x15C\x3"+"\x2\x2\x2\x15B\x159\x3\x2\x2\x2\x15C\x160\a\x3\x2\x2\x15D\x15F\a\"\x2"+"\x2\x15E\x15D\x3\x2\x2\x2\x15F\x162\x3\x2\x2\x2\x160\x15E\x3\x2\x2\x2"+"\x160\x161\x3\x2\x2\x2\x161\x163\x3\x2\x2\x2\x162\x160\x3\x2\x2\x2\x163"+"\x167\a!\x2\x2\x164\x166\a\"\x2\x2\x165\x164\x3\x2\x2\x2\x166\x169\x3"+"\x2\x2\x2\x167\x165\x3\x2\x2\x2\x167\x168\x3\x2\x2\x2\x168\x16B\x3\x2"+"\x2\x2\x169\x167\x3\x2\x2\x2\x16A\x159\x3\x2\x2\x2\x16B\x16E\x3\x2\x2"+"\x2\x16C\x16A\x3\x2\x2\x2\x16C\x16D\x3\x2\x2\x2\x16D\x170\x3\x2\x2\x2"+"\x16E\x16C\x3\x2\x2\x2\x16F\x171\a\x3\x2\x2\x170\x16F\x3\x2\x2\x2\x170"+"\x171\x3\x2\x2\x2\x171\x175\x3\x2\x2\x2\x172\x174\a\"\x2\x2\x173\x172"+"\x3\x2\x2\x2\x174\x177\x3\x2\x2\x2\x175\x173\x3\x2\x2\x2\x175\x176\x3"+"\x2\x2\x2\x176\x186\x3\x2\x2\x2\x177\x175\x3\x2\x2\x2\x178\x17A\a\"\x2"+"\x2\x179\x178\x3\x2\x2\x2\x17A\x17D\x3\x2\x2\x2\x17B\x179\x3\x2\x2\x2"+"\x17B\x17C\x3\x2\x2\x2\x17C\x17E\x3\x2\x2\x2\x17D\x17B\x3\x2\x2\x2\x17E"+"\x182\a#\x2\x2\x17F\x181\a\"\x2\x2\x180\x17F\x3\x2\x2\x2\x181\x184\x3"+"\x2\x2\x2\x182\x180\x3\x2\x2\x2\x182\x183\x3\x2\x2\x2\x183\x186\x3\x2"+"\x2\x2\x184\x182\x3\x2\x2\x2\x185\x11A\x3\x2\x2\x2\x185\x127\x3\x2\x2"+"\x2\x185\x150\x3\x2\x2\x2\x185\x17B\x3\x2\x2\x2\x186\x11\x3\x2\x2\x2\x187"+"\x188\a!\x2\x2\x188\x189\a\x1C\x2\x2\x189\x18A\a\x1D\x2\x2\x18A\x13\x3"+"\x2\x2\x2\x18B\x18C\x5\x10\t\x2\x18C\x1AF\a\x18\x2\x2\x18D\x191\x5\f\a"+"\x2\x18E\x191\x5\x18\r\x2\x18F\x191\x5\xE\b\x2\x190\x18D\x3\x2\x2\x2\x190"+"\x18E\x3\x2\x2\x2\x190\x18F\x3\x2\x2\x2\x191\x195\x3\x2\x2\x2\x192\x194"+"\a\"\x2\x2\x193\x192\x3\x2\x2\x2\x194\x197\x3\x2\x2\x2\x195\x193\x3\x2"+"\x2\x2\x195\x196\x3\x2\x2\x2\x196\x1AC\x3\x2\x2\x2\x197\x195\x3\x2\x2"+"\x2\x198\x19C\a\x1E\x2\x2\x199\x19B\a\"\x2\x2\x19A\x199\x3\x2\x2\x2\x19B"+"\x19E\x3\x2\x2\x2\x19C\x19A\x3\x2\x2\x2\x19C\x19D\x3\x2\x2\x2\x19D\x1A2"+"\x3\x2\x2\x2\x19E\x19C\x3\x2\x2\x2\x19F\x1A3\x5\f\a\x2\x1A0\x1A3\x5\x18"+"\r\x2\x1A1\x1A3\x5\xE\b\x2\x1A2\x19F\x3\x2\x2\x2\x1A2\x1A0\x3\x2\x2\x2"+"\x1A2\x1A1\x3\x2\x2\x2\x1A3\x1A7\x3\x2\x2\x2\x1A4\x1A6\a\"\x2\x2\x1A5"+"\x1A4\x3\x2\x2\x2\x1A6\x1A9\x3\x2\x2\x2\x1A7\x1A5\x3\x2\x2\x2\x1A7\x1A8"+"\x3\x2\x2\x2\x1A8\x1AB\x3\x2\x2\x2\x1A9\x1A7\x3\x2\x2\x2\x1AA\x198\x3"+"\x2\x2\x2\x1AB\x1AE\x3\x2\x2\x2\x1AC\x1AA\x3\x2\x2\x2\x1AC\x1AD\x3\x2"+"\x2\x2\x1AD\x1B0\x3\x2\x2\x2\x1AE\x1AC\x3\x2\x2\x2\x1AF\x190\x3\x2\x2"+"\x2\x1AF\x1B0\x3\x2\x2\x2\x1B0\x1B1\x3\x2\x2\x2\x1B1\x1B2\a\x19\x2\x2"+"\x1B2\x15\x3\x2\x2\x2\x1B3\x1B4\x5\x10\t\x2\x1B4\x1B8\a\x18\x2\x2\x1B5"+"\x1B7\a\"\x2\x2\x1B6\x1B5\x3\x2\x2\x2\x1B7\x1BA\x3\x2\x2\x2\x1B8\x1B6"+"\x3\x2\x2\x2\x1B8\x1B9\x3\x2\x2\x2\x1B9\x1BC\x3\x2\x2\x2\x1BA\x1B8\x3"+"\x2\x2\x2\x1BB\x1BD\x5\x10\t\x2\x1BC\x1BB\x3\x2\x2\x2\x1BC\x1BD\x3\x2"+"\x2\x2\x1BD\x1C1\x3\x2\x2\x2\x1BE\x1C0\a\"\x2\x2\x1BF\x1BE\x3\x2\x2\x2"+"\x1C0\x1C3\x3\x2\x2\x2\x1C1\x1BF\x3\x2\x2\x2\x1C1\x1C2\x3\x2\x2\x2\x1C2"+"\x1C4\x3\x2\x2\x2\x1C3\x1C1\x3\x2\x2\x2\x1C4\x1C5\a\x19\x2\x2\x1C5\x17"+"\x3\x2\x2\x2\x1C6\x1C8\a \x2\x2\x1C7\x1C6\x3\x2\x2\x2\x1C8\x1C9\x3\x2"+"\x2\x2\x1C9\x1C7\x3\x2\x2\x2\x1C9\x1CA\x3\x2\x2\x2\x1CA\x19\x3\x2\x2\x2"+"=\x1D#(/\x36=\x44HMT_it|\x9E\xAF\xB1\xBE\xC8\xCF\xD9\xE0\xEE\xF4\xFB\x105"+"\x10C\x112\x114\x11A\x121\x127\x12E\x135\x13C\x141\x145\x14A\x150\x159"+"\x160\x167\x16C\x170\x175\x17B\x182\x185\x190\x195\x19C\x1A2\x1A7\x1AC"+"\x1AF\x1B8\x1BC\x1C1\x1C9";
	public static readonly ATN _ATN = new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());

	private static string[] GenerateTokenNames(IVocabulary vocabulary, int length) {
		string[] names = new string[length];
		for (int i = 0; i < names.Length; i++) {
			names[i] = vocabulary.GetLiteralName(i);
			if (names[i] == null) {
				names[i] = vocabulary.GetSymbolicName(i);
			}
			if (names[i] == null) {
				names[i] = "<INVALID>";
			}
		}
		return names;
	}

	[Obsolete("Use IRecognizer.Vocabulary instead.")]
	public override string[] TokenNames {
		get {
			return tokenNames;
		}
	}

	[NotNull]
	public override IVocabulary Vocabulary {
		get {
			return DefaultVocabulary;
		}
	}

	public override string GrammarFileName { get { return "Ventity.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	public VentityParser(ITokenStream input)
		: base(input)
	{
		_interp = new ParserATNSimulator(this, _ATN);
	}

	[RuleVersion(0)]
	public ProgContext prog() {
		ProgContext _localctx = new ProgContext(_ctx, State);
		EnterRule(_localctx, 0, RULE_prog);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 31;
			_errHandler.Sync(this);
			_alt = 1;
			do {
				switch (_alt) {
				case 1:
					State = 27;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 0, _ctx);
					while (_alt != 2 && _alt != 0) {
						if (_alt == 1) {
							State = 24;
							Match(WS);
						}
						State = 29;
						_errHandler.Sync(this);
						_alt = Interpreter.AdaptivePredict(_input, 0, _ctx);
					}
					State = 30;
					stat();
					break;
				default:
					throw new NoViableAltException(this);
				}
				State = 33;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 1, _ctx);
			} while (_alt != 2 && _alt != 0);
			State = 38;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la == WS) {
				State = 35;
				Match(WS);
				State = 40;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public StatContext stat() {
		StatContext _localctx = new StatContext(_ctx, State);
		EnterRule(_localctx, 2, RULE_stat);
		int _la;
		try {
			int _alt;
			State = 70;
			_errHandler.Sync(this);
			switch (Interpreter.AdaptivePredict(_input, 7, _ctx)) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				State = 41;
				Match(OPENBRACE);
				State = 45;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while ((_la & ~0x3f) == 0 && ((1L << _la) & 16664166440L) != 0) {
					State = 42;
					stat();
					State = 47;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 48;
				Match(CLOSEBRACE);
				break;
			case 2:
				EnterOuterAlt(_localctx, 2);
				State = 52;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 4, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 49;
						Match(WS);
					}
					State = 54;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 4, _ctx);
				}
				State = 55;
				ifexpr();
				break;
			case 3:
				EnterOuterAlt(_localctx, 3);
				State = 59;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 5, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 56;
						Match(WS);
					}
					State = 61;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 5, _ctx);
				}
				State = 62;
				expr(0);
				break;
			case 4:
				EnterOuterAlt(_localctx, 4);
				State = 66;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == WS) {
					State = 63;
					Match(WS);
					State = 68;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 69;
				@string();
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public IfexprContext ifexpr() {
		IfexprContext _localctx = new IfexprContext(_ctx, State);
		EnterRule(_localctx, 4, RULE_ifexpr);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 75;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la == WS) {
				State = 72;
				Match(WS);
				State = 77;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			State = 78;
			Match(IF2);
			State = 82;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input, 9, _ctx);
			while (_alt != 2 && _alt != 0) {
				if (_alt == 1) {
					State = 79;
					Match(WS);
				}
				State = 84;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 9, _ctx);
			}
			State = 85;
			_localctx.le1 = logexpr(0);
			State = 86;
			Match(OPENBRACE);
			State = 87;
			_localctx.e1 = expr(0);
			State = 88;
			Match(CLOSEBRACE);
			State = 103;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la == ELSEIF2) {
				State = 89;
				Match(ELSEIF2);
				State = 93;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 10, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 90;
						Match(WS);
					}
					State = 95;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 10, _ctx);
				}
				State = 96;
				_localctx.len = logexpr(0);
				State = 97;
				Match(OPENBRACE);
				State = 98;
				_localctx.en = expr(0);
				State = 99;
				Match(CLOSEBRACE);
				State = 105;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			State = 106;
			Match(ELSE2);
			State = 107;
			Match(OPENBRACE);
			State = 108;
			_localctx.ef = expr(0);
			State = 109;
			Match(CLOSEBRACE);
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public WsexprContext wsexpr() {
		WsexprContext _localctx = new WsexprContext(_ctx, State);
		EnterRule(_localctx, 6, RULE_wsexpr);
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 114;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input, 12, _ctx);
			while (_alt != 2 && _alt != 0) {
				if (_alt == 1) {
					State = 111;
					Match(WS);
				}
				State = 116;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 12, _ctx);
			}
			State = 117;
			expr(0);
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public WslogexprContext wslogexpr() {
		WslogexprContext _localctx = new WslogexprContext(_ctx, State);
		EnterRule(_localctx, 8, RULE_wslogexpr);
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 122;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input, 13, _ctx);
			while (_alt != 2 && _alt != 0) {
				if (_alt == 1) {
					State = 119;
					Match(WS);
				}
				State = 124;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 13, _ctx);
			}
			State = 125;
			logexpr(0);
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ExprContext expr() {
		return expr(0);
	}

	private ExprContext expr(int _p) {
		ParserRuleContext _parentctx = _ctx;
		int _parentState = State;
		ExprContext _localctx = new ExprContext(_ctx, _parentState);
		int _startState = 10;
		EnterRecursionRule(_localctx, 10, RULE_expr, _p);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 156;
			_errHandler.Sync(this);
			switch (Interpreter.AdaptivePredict(_input, 14, _ctx)) {
			case 1:
				State = 128;
				Match(OPENPAREN);
				State = 129;
				expr(0);
				State = 130;
				Match(CLOSEPAREN);
				_localctx.rule = 1;
				break;
			case 2:
				State = 133;
				Match(MINUS);
				State = 134;
				expr(8);
				_localctx.rule = 5;
				break;
			case 3:
				State = 137;
				Match(DOUBLE);
				_localctx.rule = 6;
				break;
			case 4:
				State = 139;
				function();
				_localctx.rule = 7;
				break;
			case 5:
				State = 142;
				Match(NULL);
				_localctx.rule = 12;
				break;
			case 6:
				State = 144;
				identifier();
				_localctx.rule = 9;
				break;
			case 7:
				State = 147;
				ifexpr();
				_localctx.rule = 10;
				break;
			case 8:
				State = 150;
				Match(CSTRING);
				_localctx.rule = 11;
				break;
			case 9:
				State = 152;
				Match(PLUS);
				State = 153;
				expr(1);
				_localctx.rule = 13;
				break;
			}
			_ctx.stop = _input.Lt(-1);
			State = 175;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input, 16, _ctx);
			while (_alt != 2 && _alt != 0) {
				if (_alt == 1) {
					if (_parseListeners != null)
						TriggerExitRuleEvent();
					State = 173;
					_errHandler.Sync(this);
					switch (Interpreter.AdaptivePredict(_input, 15, _ctx)) {
					case 1:
						_localctx = new ExprContext(_parentctx, _parentState);
						PushNewRecursionContext(_localctx, _startState, RULE_expr);
						State = 158;
						if (!Precpred(_ctx, 11)) throw new FailedPredicateException(this, "Precpred(_ctx, 11)");
						State = 159;
						_la = _input.La(1);
						if (!(_la == PLUS || _la == MINUS)) {
							_errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof) {
								matchedEOF = true;
							}
							_errHandler.ReportMatch(this);
							Consume();
						}
						State = 160;
						expr(12);
						_localctx.rule = 2;
						break;
					case 2:
						_localctx = new ExprContext(_parentctx, _parentState);
						PushNewRecursionContext(_localctx, _startState, RULE_expr);
						State = 163;
						if (!Precpred(_ctx, 10)) throw new FailedPredicateException(this, "Precpred(_ctx, 10)");
						State = 164;
						_la = _input.La(1);
						if (!(_la == MULT || _la == DIV)) {
							_errHandler.RecoverInline(this);
						}
						else {
							if (_input.La(1) == TokenConstants.Eof) {
								matchedEOF = true;
							}
							_errHandler.ReportMatch(this);
							Consume();
						}
						State = 165;
						expr(11);
						_localctx.rule = 3;
						break;
					case 3:
						_localctx = new ExprContext(_parentctx, _parentState);
						PushNewRecursionContext(_localctx, _startState, RULE_expr);
						State = 168;
						if (!Precpred(_ctx, 9)) throw new FailedPredicateException(this, "Precpred(_ctx, 9)");
						State = 169;
						Match(POW);
						State = 170;
						expr(10);
						_localctx.rule = 4;
						break;
					}
				}
				State = 177;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 16, _ctx);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			UnrollRecursionContexts(_parentctx);
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public LogexprContext logexpr() {
		return logexpr(0);
	}

	private LogexprContext logexpr(int _p) {
		ParserRuleContext _parentctx = _ctx;
		int _parentState = State;
		LogexprContext _localctx = new LogexprContext(_ctx, _parentState);
		int _startState = 12;
		EnterRecursionRule(_localctx, 12, RULE_logexpr, _p);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 236;
			_errHandler.Sync(this);
			switch (Interpreter.AdaptivePredict(_input, 22, _ctx)) {
			case 1:
				State = 179;
				Match(OPENPAREN);
				State = 180;
				_localctx.le1 = logexpr(0);
				State = 181;
				Match(CLOSEPAREN);
				_localctx.rule = 1;
				break;
			case 2:
				State = 184;
				Match(NOT);
				State = 188;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 17, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 185;
						Match(WS);
					}
					State = 190;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 17, _ctx);
				}
				State = 191;
				_localctx.le1 = logexpr(8);
				_localctx.rule = 2;
				break;
			case 3:
				State = 194;
				expr(0);
				State = 198;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == WS) {
					State = 195;
					Match(WS);
					State = 200;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 201;
				_la = _input.La(1);
				if (!(_la == LOGICAL_EQUALS || _la == LOGICAL_NOTEQUALS)) {
					_errHandler.RecoverInline(this);
				}
				else {
					if (_input.La(1) == TokenConstants.Eof) {
						matchedEOF = true;
					}
					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 205;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 19, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 202;
						Match(WS);
					}
					State = 207;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 19, _ctx);
				}
				State = 208;
				expr(0);
				_localctx.rule = 5;
				break;
			case 4:
				State = 211;
				expr(0);
				State = 215;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == WS) {
					State = 212;
					Match(WS);
					State = 217;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 218;
				_la = _input.La(1);
				if ((_la & ~0x3f) != 0 || ((1L << _la) & 61440L) == 0) {
					_errHandler.RecoverInline(this);
				}
				else {
					if (_input.La(1) == TokenConstants.Eof) {
						matchedEOF = true;
					}
					_errHandler.ReportMatch(this);
					Consume();
				}
				State = 222;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 21, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 219;
						Match(WS);
					}
					State = 224;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 21, _ctx);
				}
				State = 225;
				expr(0);
				_localctx.rule = 6;
				break;
			case 5:
				State = 228;
				Match(BOOLEAN);
				_localctx.rule = 7;
				break;
			case 6:
				State = 230;
				function();
				_localctx.rule = 8;
				break;
			case 7:
				State = 233;
				identifier();
				_localctx.rule = 9;
				break;
			}
			_ctx.stop = _input.Lt(-1);
			State = 274;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input, 28, _ctx);
			while (_alt != 2 && _alt != 0) {
				if (_alt == 1) {
					if (_parseListeners != null)
						TriggerExitRuleEvent();
					State = 272;
					_errHandler.Sync(this);
					switch (Interpreter.AdaptivePredict(_input, 27, _ctx)) {
					case 1:
						_localctx = new LogexprContext(_parentctx, _parentState);
						PushNewRecursionContext(_localctx, _startState, RULE_logexpr);
						State = 238;
						if (!Precpred(_ctx, 7)) throw new FailedPredicateException(this, "Precpred(_ctx, 7)");
						State = 242;
						_errHandler.Sync(this);
						_la = _input.La(1);
						while (_la == WS) {
							State = 239;
							Match(WS);
							State = 244;
							_errHandler.Sync(this);
							_la = _input.La(1);
						}
						State = 245;
						Match(OR);
						State = 249;
						_errHandler.Sync(this);
						_alt = Interpreter.AdaptivePredict(_input, 24, _ctx);
						while (_alt != 2 && _alt != 0) {
							if (_alt == 1) {
								State = 246;
								Match(WS);
							}
							State = 251;
							_errHandler.Sync(this);
							_alt = Interpreter.AdaptivePredict(_input, 24, _ctx);
						}
						State = 252;
						logexpr(8);
						_localctx.rule = 3;
						break;
					case 2:
						_localctx = new LogexprContext(_parentctx, _parentState);
						PushNewRecursionContext(_localctx, _startState, RULE_logexpr);
						State = 255;
						if (!Precpred(_ctx, 6)) throw new FailedPredicateException(this, "Precpred(_ctx, 6)");
						State = 259;
						_errHandler.Sync(this);
						_la = _input.La(1);
						while (_la == WS) {
							State = 256;
							Match(WS);
							State = 261;
							_errHandler.Sync(this);
							_la = _input.La(1);
						}
						State = 262;
						Match(AND);
						State = 266;
						_errHandler.Sync(this);
						_alt = Interpreter.AdaptivePredict(_input, 26, _ctx);
						while (_alt != 2 && _alt != 0) {
							if (_alt == 1) {
								State = 263;
								Match(WS);
							}
							State = 268;
							_errHandler.Sync(this);
							_alt = Interpreter.AdaptivePredict(_input, 26, _ctx);
						}
						State = 269;
						logexpr(7);
						_localctx.rule = 4;
						break;
					}
				}
				State = 276;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 28, _ctx);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			UnrollRecursionContexts(_parentctx);
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public IdentifierContext identifier() {
		IdentifierContext _localctx = new IdentifierContext(_ctx, State);
		EnterRule(_localctx, 14, RULE_identifier);
		int _la;
		try {
			int _alt;
			State = 387;
			_errHandler.Sync(this);
			switch (Interpreter.AdaptivePredict(_input, 47, _ctx)) {
			case 1:
				EnterOuterAlt(_localctx, 1);
				State = 280;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == WS) {
					State = 277;
					Match(WS);
					State = 282;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 283;
				Match(NULL);
				State = 287;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 30, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 284;
						Match(WS);
					}
					State = 289;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 30, _ctx);
				}
				break;
			case 2:
				EnterOuterAlt(_localctx, 2);
				State = 293;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == WS) {
					State = 290;
					Match(WS);
					State = 295;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 296;
				Match(OBJECT_IDENTIFIER);
				State = 319;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 35, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 300;
						_errHandler.Sync(this);
						_la = _input.La(1);
						while (_la == WS) {
							State = 297;
							Match(WS);
							State = 302;
							_errHandler.Sync(this);
							_la = _input.La(1);
						}
						State = 303;
						Match(DOT);
						State = 307;
						_errHandler.Sync(this);
						_la = _input.La(1);
						while (_la == WS) {
							State = 304;
							Match(WS);
							State = 309;
							_errHandler.Sync(this);
							_la = _input.La(1);
						}
						State = 310;
						Match(OBJECT_IDENTIFIER);
						State = 314;
						_errHandler.Sync(this);
						_alt = Interpreter.AdaptivePredict(_input, 34, _ctx);
						while (_alt != 2 && _alt != 0) {
							if (_alt == 1) {
								State = 311;
								Match(WS);
							}
							State = 316;
							_errHandler.Sync(this);
							_alt = Interpreter.AdaptivePredict(_input, 34, _ctx);
						}
					}
					State = 321;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 35, _ctx);
				}
				State = 323;
				_errHandler.Sync(this);
				if (Interpreter.AdaptivePredict(_input, 36, _ctx) == 1) {
					State = 322;
					Match(DOT);
				}
				State = 328;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 37, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 325;
						Match(WS);
					}
					State = 330;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 37, _ctx);
				}
				break;
			case 3:
				EnterOuterAlt(_localctx, 3);
				State = 334;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == WS) {
					State = 331;
					Match(WS);
					State = 336;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 337;
				Match(OBJECT_IDENTIFIER);
				State = 338;
				Match(OPENBRACKET);
				State = 339;
				Match(CLOSEBRACKET);
				State = 362;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 42, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 343;
						_errHandler.Sync(this);
						_la = _input.La(1);
						while (_la == WS) {
							State = 340;
							Match(WS);
							State = 345;
							_errHandler.Sync(this);
							_la = _input.La(1);
						}
						State = 346;
						Match(DOT);
						State = 350;
						_errHandler.Sync(this);
						_la = _input.La(1);
						while (_la == WS) {
							State = 347;
							Match(WS);
							State = 352;
							_errHandler.Sync(this);
							_la = _input.La(1);
						}
						State = 353;
						Match(OBJECT_IDENTIFIER);
						State = 357;
						_errHandler.Sync(this);
						_alt = Interpreter.AdaptivePredict(_input, 41, _ctx);
						while (_alt != 2 && _alt != 0) {
							if (_alt == 1) {
								State = 354;
								Match(WS);
							}
							State = 359;
							_errHandler.Sync(this);
							_alt = Interpreter.AdaptivePredict(_input, 41, _ctx);
						}
					}
					State = 364;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 42, _ctx);
				}
				State = 366;
				_errHandler.Sync(this);
				if (Interpreter.AdaptivePredict(_input, 43, _ctx) == 1) {
					State = 365;
					Match(DOT);
				}
				State = 371;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 44, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 368;
						Match(WS);
					}
					State = 373;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 44, _ctx);
				}
				break;
			case 4:
				EnterOuterAlt(_localctx, 4);
				State = 377;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == WS) {
					State = 374;
					Match(WS);
					State = 379;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 380;
				Match(CODE_LITERAL);
				State = 384;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 46, _ctx);
				while (_alt != 2 && _alt != 0) {
					if (_alt == 1) {
						State = 381;
						Match(WS);
					}
					State = 386;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 46, _ctx);
				}
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public Collection_notationContext collection_notation() {
		Collection_notationContext _localctx = new Collection_notationContext(_ctx, State);
		EnterRule(_localctx, 16, RULE_collection_notation);
		try {
			EnterOuterAlt(_localctx, 1);
			State = 389;
			_localctx.collName = Match(OBJECT_IDENTIFIER);
			State = 390;
			Match(OPENBRACKET);
			State = 391;
			Match(CLOSEBRACKET);
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public FunctionContext function() {
		FunctionContext _localctx = new FunctionContext(_ctx, State);
		EnterRule(_localctx, 18, RULE_function);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 393;
			_localctx.funcName = identifier();
			State = 394;
			Match(OPENPAREN);
			State = 429;
			_errHandler.Sync(this);
			_la = _input.La(1);
			if ((_la & ~0x3f) == 0 && ((1L << _la) & 16649486380L) != 0) {
				State = 398;
				_errHandler.Sync(this);
				switch (Interpreter.AdaptivePredict(_input, 48, _ctx)) {
				case 1:
					State = 395;
					expr(0);
					break;
				case 2:
					State = 396;
					@string();
					break;
				case 3:
					State = 397;
					logexpr(0);
					break;
				}
				State = 403;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == WS) {
					State = 400;
					Match(WS);
					State = 405;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
				State = 426;
				_errHandler.Sync(this);
				_la = _input.La(1);
				while (_la == COMMA) {
					State = 406;
					Match(COMMA);
					State = 410;
					_errHandler.Sync(this);
					_alt = Interpreter.AdaptivePredict(_input, 50, _ctx);
					while (_alt != 2 && _alt != 0) {
						if (_alt == 1) {
							State = 407;
							Match(WS);
						}
						State = 412;
						_errHandler.Sync(this);
						_alt = Interpreter.AdaptivePredict(_input, 50, _ctx);
					}
					State = 416;
					_errHandler.Sync(this);
					switch (Interpreter.AdaptivePredict(_input, 51, _ctx)) {
					case 1:
						State = 413;
						expr(0);
						break;
					case 2:
						State = 414;
						@string();
						break;
					case 3:
						State = 415;
						logexpr(0);
						break;
					}
					State = 421;
					_errHandler.Sync(this);
					_la = _input.La(1);
					while (_la == WS) {
						State = 418;
						Match(WS);
						State = 423;
						_errHandler.Sync(this);
						_la = _input.La(1);
					}
					State = 428;
					_errHandler.Sync(this);
					_la = _input.La(1);
				}
			}
			State = 431;
			Match(CLOSEPAREN);
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public AggfuncContext aggfunc() {
		AggfuncContext _localctx = new AggfuncContext(_ctx, State);
		EnterRule(_localctx, 20, RULE_aggfunc);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 433;
			_localctx.funcName = identifier();
			State = 434;
			Match(OPENPAREN);
			State = 438;
			_errHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(_input, 55, _ctx);
			while (_alt != 2 && _alt != 0) {
				if (_alt == 1) {
					State = 435;
					Match(WS);
				}
				State = 440;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 55, _ctx);
			}
			State = 442;
			_errHandler.Sync(this);
			if (Interpreter.AdaptivePredict(_input, 56, _ctx) == 1) {
				State = 441;
				identifier();
			}
			State = 447;
			_errHandler.Sync(this);
			_la = _input.La(1);
			while (_la == WS) {
				State = 444;
				Match(WS);
				State = 449;
				_errHandler.Sync(this);
				_la = _input.La(1);
			}
			State = 450;
			Match(CLOSEPAREN);
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public StringContext @string() {
		StringContext _localctx = new StringContext(_ctx, State);
		EnterRule(_localctx, 22, RULE_string);
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			State = 453;
			_errHandler.Sync(this);
			_alt = 1;
			do {
				switch (_alt) {
				case 1:
					State = 452;
					Match(CSTRING);
					break;
				default:
					throw new NoViableAltException(this);
				}
				State = 455;
				_errHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(_input, 58, _ctx);
			} while (_alt != 2 && _alt != 0);
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	public override bool Sempred(RuleContext _localctx, int ruleIndex, int predIndex) {
		switch (ruleIndex) {
		case 5: return expr_sempred((ExprContext)_localctx, predIndex);
		case 6: return logexpr_sempred((LogexprContext)_localctx, predIndex);
		}
		return true;
	}

	private bool expr_sempred(ExprContext _localctx, int predIndex) {
		switch (predIndex) {
		case 0: return Precpred(_ctx, 11);
		case 1: return Precpred(_ctx, 10);
		case 2: return Precpred(_ctx, 9);
		}
		return true;
	}

	private bool logexpr_sempred(LogexprContext _localctx, int predIndex) {
		switch (predIndex) {
		case 3: return Precpred(_ctx, 7);
		case 4: return Precpred(_ctx, 6);
		}
		return true;
	}
}
