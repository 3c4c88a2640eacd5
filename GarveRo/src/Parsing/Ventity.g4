/*
 * Ventity.g4: the parser rules of the equation language (VentityParser.cs).
 *
 * Written from the generated parser VentityParser.cs: its rule methods, contexts, labels,
 * `rule` numbers and token constants. The tokens and their numbers come from the lexer grammar
 * VentityLexer.g4 (tokenVocab), which the build turns into the lexer. This grammar is NOT built:
 * VentityParser.cs, IVentityVisitor.cs, VentityBaseVisitor.cs, IVentityListener.cs and
 * VentityBaseListener.cs are committed; the README's section "Grammar" gives the command that
 * regenerates them from this file and compares them with the committed ones.
 *
 * It is a combined grammar with parser rules only, so that the generated names are those of the
 * committed files (VentityParser, IVentityListener, VentityBaseVisitor, "Ventity.g4"); it has no
 * lexer rules, so no lexer is generated from it.
 *
 * Each alternative of expr and logexpr stores its number in `rule`; CodeGenerator's ExprRule and
 * LogexprRule switch on it. expr and logexpr are left recursive, and as in the generated parser
 * (Precpred 11, 10, 9 and 7, 6) an earlier alternative binds tighter: + and - bind tighter than
 * * and /, these tighter than ^, `or` tighter than `and`, and a leading minus takes all that
 * follows it. CodeGenerator writes these operators out side by side, so the C# compiler applies
 * its own precedence to them again; only ^ becomes a call (System.Math.Pow), which is why
 * ParseEngine.ParseGeneratedPower puts brackets around each power before parsing.
 */
grammar Ventity;

options { tokenVocab = VentityLexer; }

// One or more statements, with white space between and after them.
prog
    :   (WS* stat)+ WS*
    ;

// The entry rule for ParseTarget.Statement: a block in braces, a conditional, an expression or
// a string.
stat
    :   OPENBRACE stat* CLOSEBRACE
    |   WS* ifexpr
    |   WS* expr
    |   WS* string
    ;

// if <condition> {<value>} elseif <condition> {<value>} ... else {<value>}
ifexpr
    :   WS* IF2 WS* le1=logexpr OPENBRACE e1=expr CLOSEBRACE
        (ELSEIF2 WS* len=logexpr OPENBRACE en=expr CLOSEBRACE)*
        ELSE2 OPENBRACE ef=expr CLOSEBRACE
    ;

// The entry rule for ParseTarget.NumericExpression.
wsexpr
    :   WS* expr
    ;

// The entry rule for ParseTarget.LogicalExpression.
wslogexpr
    :   WS* logexpr
    ;

// A numeric (or string) expression.
expr
locals [int rule]
    :   OPENPAREN expr CLOSEPAREN           {$rule = 1;}
    |   expr (PLUS | MINUS) expr            {$rule = 2;}
    |   expr (MULT | DIV) expr              {$rule = 3;}
    |   expr POW expr                       {$rule = 4;}
    |   MINUS expr                          {$rule = 5;}
    |   DOUBLE                              {$rule = 6;}
    |   function                            {$rule = 7;}
    |   NULL                                {$rule = 12;}
    |   identifier                          {$rule = 9;}
    |   ifexpr                              {$rule = 10;}
    |   CSTRING                             {$rule = 11;}
    |   PLUS expr                           {$rule = 13;}
    ;

// A logical expression: comparisons of numeric expressions joined by not, and, or.
logexpr
locals [int rule]
    :   OPENPAREN le1=logexpr CLOSEPAREN                                {$rule = 1;}
    |   NOT WS* le1=logexpr                                             {$rule = 2;}
    |   logexpr WS* OR WS* logexpr                                      {$rule = 3;}
    |   logexpr WS* AND WS* logexpr                                     {$rule = 4;}
    |   expr WS* (LOGICAL_EQUALS | LOGICAL_NOTEQUALS) WS* expr          {$rule = 5;}
    |   expr WS* (LT | LTEQ | GT | GTEQ) WS* expr                       {$rule = 6;}
    |   BOOLEAN                                                         {$rule = 7;}
    |   function                                                        {$rule = 8;}
    |   identifier                                                      {$rule = 9;}
    ;

// A name: null, a dotted path of names (Model.Time Step), a collection (Person[]) with an
// optional dotted path after it (Person[].Count), or a %code literal%.
identifier
locals [int errorLocation, SynoLio.ObjectIdentifierType objectIdentifierType, bool IsRecognized = true, List<IdentifierInfo> nexts = new List<IdentifierInfo>()]
    :   WS* NULL WS*
    |   WS* OBJECT_IDENTIFIER (WS* DOT WS* OBJECT_IDENTIFIER WS*)* DOT? WS*
    |   WS* OBJECT_IDENTIFIER OPENBRACKET CLOSEBRACKET (WS* DOT WS* OBJECT_IDENTIFIER WS*)* DOT? WS*
    |   WS* CODE_LITERAL WS*
    ;

collection_notation
    :   collName=OBJECT_IDENTIFIER OPENBRACKET CLOSEBRACKET
    ;

// A call: name(argument, argument, ...); an argument is a numeric expression, a string or a
// logical expression.
function
    :   funcName=identifier OPENPAREN
        ((expr | string | logexpr) WS* (COMMA WS* (expr | string | logexpr) WS*)*)?
        CLOSEPAREN
    ;

aggfunc
    :   funcName=identifier OPENPAREN WS* identifier? WS* CLOSEPAREN
    ;

// One string, or several written next to each other.
string
    :   CSTRING+
    ;
