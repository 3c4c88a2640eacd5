/*
 * VentityLexer.g4: the lexer of the equation language. The build generates VentityLexer
 * (namespace GarveRo.Parsing) from this file into obj/; the parser grammar Ventity.g4 takes its
 * tokens from here (tokenVocab), and VentityParser.cs holds the same token numbers.
 *
 * Token types are numbered in the order of the rules below (DOT = 1 ... ERROR = 37). That order
 * must not change, and no rule may be added: VentityParser.cs has exactly these 37 tokens.
 * Only DOT, ELSE2 and NULL are single literals: VentityParser's literal names are '.', 'else'
 * and 'null' and no others.
 *
 * The lexer reads from CaseInsensitiveInputStream, which hands it every character lower-cased,
 * so keywords match in any case and character sets are written in lower case; token texts keep
 * the case of the input.
 *
 * White space: the parser takes WS tokens explicitly around names, dots, and/or/not and if, but
 * not around arithmetic operators, brackets and braces. So operators, comparisons, brackets,
 * braces and commas take the blanks around them into their own text ("a + b" is a, " + ", b);
 * code that reads their text trims it (VarNameNormalizer.FromUserInputForm).
 *
 * Names may hold blanks between their words ("Time Step", "M$ Ratio Of Perception") and '$'
 * (macro variables "M$DelayFactor"). A name does not start with, nor run on into, a reserved
 * word (if, else, elseif, and, or, not, null, true, false, xor), so "a and b" is a name, the
 * keyword and a name. The helpers (ReservedWordAhead, SetUnsupportedTokenType) and the extra
 * token types KW_XOR and AT are in the hand-written part of the class, VentityLexer.cs.
 */
lexer grammar VentityLexer;

DOT                 : '.' ;

BOOLEAN             : 'true' | 'false' ;

// 12, 12.5, 12., .5, 1e-3, 2.5e+10
DOUBLE              : DIGITS ('.' DIGITS?)? EXPONENT?
                    | '.' DIGITS EXPONENT?
                    ;

// A number run into a name, as in 2nd or 10days: no expression takes it, so it is reported
// where it stands instead of being read as a number followed by a name.
NUMBER              : DIGITS ('.' DIGITS?)? NAME_START NAME_CHAR* ;

IF2                 : 'if' BLANK* ;
ELSE2               : 'else' ;
ELSEIF2             : 'else' BLANK* 'if' ;

AND                 : 'and' | '&&' ;
OR                  : 'or' | '||' ;

LOGICAL_EQUALS      : BLANK* ('=' | '==') BLANK* ;
LOGICAL_NOTEQUALS   : BLANK* ('<>' | '!=') BLANK* ;
LT                  : BLANK* '<' BLANK* ;
LTEQ                : BLANK* '<=' BLANK* ;
GT                  : BLANK* '>' BLANK* ;
GTEQ                : BLANK* '>=' BLANK* ;

PLUS                : BLANK* '+' BLANK* ;
MINUS               : BLANK* '-' BLANK* ;
MULT                : BLANK* '*' BLANK* ;
DIV                 : BLANK* '/' BLANK* ;
POW                 : BLANK* '^' BLANK* ;

NOT                 : 'not' | '!' ;

OPENPAREN           : BLANK* '(' BLANK* ;
CLOSEPAREN          : BLANK* ')' BLANK* ;
OPENBRACE           : BLANK* '{' BLANK* ;
CLOSEBRACE          : BLANK* '}' BLANK* ;
OPENBRACKET         : BLANK* '[' BLANK* ;
CLOSEBRACKET        : BLANK* ']' BLANK* ;
COMMA               : BLANK* ',' BLANK* ;

NULL                : 'null' ;

// "text"; a quote inside a string is written twice ("say ""hi"""), which gives two CSTRING
// tokens side by side, joined by the parser rule string.
CSTRING             : '"' ~["\r\n]* '"' ;

// One or more words separated by blanks; no word may be a reserved word.
OBJECT_IDENTIFIER   : {!ReservedWordAhead()}? NAME_START NAME_CHAR*
                      ( [ \t]+ {!ReservedWordAhead()}? NAME_CHAR+ )*
                    ;

WS                  : BLANK+ ;

// %C# code% is passed through untranslated (CodeGenerator.VisitIdentifier).
CODE_LITERAL        : '%' ~'%'* '%' ;

// Comments stay in the token stream on the hidden channel: the parser does not see them, the
// editor colours them (ParseTreeNode.VTokenType).
COMMENT             : BLANK* '/*' .*? '*/' -> channel(HIDDEN) ;
LINE_COMMENT        : BLANK* '//' ~[\r\n]* -> channel(HIDDEN) ;

// An end-of-text mark (NUL, Ctrl-Z) left in the text; hidden, like a comment.
EOF2                : [\u0000\u001a] -> channel(HIDDEN) ;

// Any other character. The word 'xor' and '@' land here too and get a type of their own
// (KW_XOR, AT), which the parser has no place for either.
ERROR               : ( 'xor' | . ) { SetUnsupportedTokenType(); } ;

fragment DIGITS     : [0-9]+ ;
fragment EXPONENT   : 'e' [+\-]? DIGITS ;
fragment NAME_START : [a-z_$] | [\u00c0-\ufffe] ;
fragment NAME_CHAR  : NAME_START | [0-9] ;
fragment BLANK      : [ \t\r\n\f\u00a0] ;
