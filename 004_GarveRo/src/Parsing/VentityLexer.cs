// PLACEHOLDER — NOT A WORKING LEXER.
// This class stands in for the lexer that ANTLR 4.6.6 will generate from Ventity.g4 (the grammar
// of VentityParser.cs), which comes with the next issue; that generated file replaces this one.
// Until then it only lets the callers compile: it has the lexer's constructor, the members a
// Lexer must provide, and the token type constants, which are VentityParser's own (same names,
// same values), since lexer and parser share one vocabulary. It has no ATN, so it cannot
// tokenize: NextToken throws.

using System;
using Antlr4.Runtime;

namespace GarveRo.Parsing
{
    [System.CLSCompliant(false)]
    public class VentityLexer : Lexer
    {
        public const int
            DOT = VentityParser.DOT, BOOLEAN = VentityParser.BOOLEAN, DOUBLE = VentityParser.DOUBLE,
            NUMBER = VentityParser.NUMBER, IF2 = VentityParser.IF2, ELSE2 = VentityParser.ELSE2,
            ELSEIF2 = VentityParser.ELSEIF2, AND = VentityParser.AND, OR = VentityParser.OR,
            LOGICAL_EQUALS = VentityParser.LOGICAL_EQUALS, LOGICAL_NOTEQUALS = VentityParser.LOGICAL_NOTEQUALS,
            LT = VentityParser.LT, LTEQ = VentityParser.LTEQ, GT = VentityParser.GT, GTEQ = VentityParser.GTEQ,
            PLUS = VentityParser.PLUS, MINUS = VentityParser.MINUS, MULT = VentityParser.MULT,
            DIV = VentityParser.DIV, POW = VentityParser.POW, NOT = VentityParser.NOT,
            OPENPAREN = VentityParser.OPENPAREN, CLOSEPAREN = VentityParser.CLOSEPAREN,
            OPENBRACE = VentityParser.OPENBRACE, CLOSEBRACE = VentityParser.CLOSEBRACE,
            OPENBRACKET = VentityParser.OPENBRACKET, CLOSEBRACKET = VentityParser.CLOSEBRACKET,
            COMMA = VentityParser.COMMA, NULL = VentityParser.NULL, CSTRING = VentityParser.CSTRING,
            OBJECT_IDENTIFIER = VentityParser.OBJECT_IDENTIFIER, WS = VentityParser.WS,
            CODE_LITERAL = VentityParser.CODE_LITERAL, COMMENT = VentityParser.COMMENT,
            LINE_COMMENT = VentityParser.LINE_COMMENT, EOF2 = VentityParser.EOF2, ERROR = VentityParser.ERROR;

        // Tokens the callers test for that the parser has no constant for; the grammar gives
        // them lexer rules of their own.
        public const int
            KW_DYNAMIC = 101, KW_TIME = 102, KW_NEW = 103, KW_XOR = 104, KW_TRIGGER = 105,
            ASSIGN = 106, AT = 107, ENUM_VALUE = 108, ENUM = 109;

        public static readonly string[] modeNames = { "DEFAULT_MODE" };

        /// <summary>The lexer rules; empty until the lexer is generated from the grammar.</summary>
        public static readonly string[] ruleNames = { };

        public VentityLexer(ICharStream input)
            : base(input)
        {
        }

        public override string GrammarFileName => "Ventity.g4";

        public override string[] RuleNames => ruleNames;

        public override string[] ModeNames => modeNames;

        public override IVocabulary Vocabulary => VentityParser.DefaultVocabulary;

        public override IToken NextToken()
        {
            throw new NotSupportedException(
                "VentityLexer is a placeholder until it is generated from Ventity.g4; it cannot tokenize.");
        }
    }
}
