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

	public static readonly string _serializedATN = "";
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
