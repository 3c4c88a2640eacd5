using Antlr4.Runtime;

using SynoLio;

namespace GarveRo.Parsing
{
    /// <summary>
    /// Entry points that parse text as a statement or an expression and return the tokens, errors,
    /// tree and generated code.
    /// </summary>
    public static class ParseEngine
    {

        #region public methods: parse and generate business

        public static IParseResults ParseForStatement(string text, IModelTreeNode model = null, IModelTreeNode localCapsuleOrNamingContext = null)
        {
            var ipr = new ParseResults(text, model, localCapsuleOrNamingContext, true, ParseTarget.Statement);

            // A '^' at index 0 is not handled, because IndexOf must return more than 0.
            if (text != null && text.IndexOf('^') > 0)
            {
                ipr.GeneratedCode = ParseGeneratedPower(ipr, text, model, localCapsuleOrNamingContext, ParseTarget.Statement, out var _);
            }

            // Input that is empty or holds only comments parses to a bare EOF. Its errors and code
            // are cleared and the EOF text is blanked so callers see an empty result.
            if (ipr.ParseTreeRoot.GetText().ToUpper().Equals("<EOF>"))
            {
                ipr.GeneratedCode = "";
                ipr.Errors.Clear();
                new TerminalNodeEOFStripper().Visit(ipr.ParseTree);
            }

            return ipr;
        }

        /// <summary>
        /// Puts brackets around each power operation, for example a^b+c becomes (a^b)+c, and
        /// reparses after every change. newText returns the rewritten source, and the return value
        /// is the code generated from the last parse.
        /// </summary>
        public static string ParseGeneratedPower(IParseResults ipr, string text, IModelTreeNode modelnode, IModelTreeNode context, ParseTarget target, out string newText)
        {
            if (text.Contains("\n"))
            {
                // Newlines are removed and the text reparsed so the token indexes line up with the
                // stripped string used for the substrings below.
                text = text.Replace("\n", "");
                ipr = ParseForStatement(text, modelnode, context);
            }

            var generatedCode = ipr.GeneratedCode;
            var tokens = ipr.TokenArray;
            // The search starts two tokens before the end, skipping EOF, so powIndex+1 is always
            // inside the array.
            var lastScanIndex = tokens.Length - 2;

            newText = text;

            // The loop walks right to left, so earlier tokens keep their index while later power
            // operations are bracketed. Each rewrite shifts character offsets, though, so tokens are
            // refreshed after every insertion.
            for (var powIndex = lastScanIndex; powIndex > 0; powIndex--)///find characters
            {
                if (tokens[powIndex].TokenType == VentityLexer.POW)
                {
                    var savedPowIndex = powIndex;

                    var startIndex = -1;

                    var exponentEnd = -1;

                    var openParenDepth = 0;
                    var tokenCount = tokens.Length;

                    // A bare exponent, as in a^b or a^f(x), runs to the end of the exponent name,
                    // through any dotted parts or a following call, and stops early at a closing
                    // parenthesis that belongs outside.
                    if (tokens[powIndex + 1].TokenType != VentityLexer.OPENPAREN)///if no parenthesis, find formula sides
                    {
                        exponentEnd = tokens[powIndex + 1].StopIndex;///exponent stop index is initial value of end of formula

                        var cursor = powIndex + 1;

                        while (cursor < tokenCount - 2)
                        {
                            if (tokens[cursor + 1].TokenType == VentityLexer.CLOSEPAREN)
                            {
                                exponentEnd = tokens[cursor + 1].StopIndex;///closing parenthesis encountered; this end index becomes final end index

                                if (openParenDepth == 0)///if no open parenthesis, exit
                                {
                                    break;
                                }

                                cursor++;

                                continue;
                            }

                            if (tokens[cursor + 1].TokenType == VentityLexer.DOT)///if dot encountered, local end is after the dotted name, but continue
                            {
                                exponentEnd = tokens[cursor + 2].StopIndex;
                                cursor += 2;
                                continue;
                            }

                            if (cursor < tokenCount - 2 && tokens[cursor + 1].TokenType == VentityLexer.OPENPAREN)///if new parenthesis encountered
                            {
                                // startIndex is set here for a function-call exponent, but the
                                // left-side search below always overwrites it.
                                startIndex = tokens[cursor].StartIndex;

                                openParenDepth = 1;

                                powIndex = cursor + 1;///set index back to this new opening parenthesis

                                cursor += 2;///start searching at next token

                                for (; cursor < tokenCount; cursor++)///look for end of block
                                {
                                    if (tokens[cursor].TokenType == VentityLexer.OPENPAREN)///if start found, increment stack count
                                    {
                                        openParenDepth++;
                                    }

                                    if (tokens[cursor].TokenType == VentityLexer.CLOSEPAREN)///if end parenthesis found, decrement stack count
                                    {
                                        openParenDepth--;

                                        if (openParenDepth == 0)///if at zero, this is final end
                                        {
                                            exponentEnd = tokens[cursor].StopIndex;
                                            break;
                                        }

                                        ///else, continue searching
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    else ///parenthesis encoutered, ensure that it's close is found,
                    {
                        // For a bracketed exponent, as in a^(b+c), the end is the matching closing
                        // parenthesis, found by a depth counter.
                        var parenDepth = 0;

                        for (var cursor = powIndex + 1; cursor < tokenCount; cursor++)
                        {
                            if (tokens[cursor].TokenType == VentityLexer.OPENPAREN)///if start found, increment stack count
                            {
                                parenDepth++;
                            }

                            if (tokens[cursor].TokenType == VentityLexer.CLOSEPAREN)///if end parenthesis found, decrement stack count
                            {
                                parenDepth--;

                                if (parenDepth == 0)///if at zero, this is final end
                                {
                                    exponentEnd = tokens[cursor].StopIndex;
                                    break;
                                }
                                ///else, continue searching
                            }
                        }
                    }

                    // powIndex may have moved to an inner parenthesis while the exponent was scanned,
                    // so it is restored to the power token before the base is searched.
                    powIndex = savedPowIndex;
                    if (tokens[powIndex - 1].TokenType != VentityLexer.CLOSEPAREN)///top level formula; find end token
                    {
                        startIndex = tokens[powIndex - 1].StartIndex;

                        // This walks left two tokens at a time across name.name chains, so a.b^2
                        // brackets the whole a.b.
                        for (var cursor = powIndex - 1; cursor > 1; cursor -= 2)
                        {
                            if (tokens[cursor - 1].TokenType != VentityLexer.DOT)///dot encountered?
                            {
                                break;///no, stop search
                            }

                            startIndex = tokens[cursor - 2].StartIndex;
                        }
                    }
                    else ///nested formula, find left parenthesis and get function name if possible
                    {
                        var parenDepth = 1;

                        for (var cursor = powIndex - 2; cursor >= 0; cursor--)
                        {
                            if (tokens[cursor].TokenType == VentityLexer.CLOSEPAREN)///if end parenthesis found, increment stack count
                            {
                                parenDepth++;
                            }

                            if (tokens[cursor].TokenType == VentityLexer.OPENPAREN)///if left parenthesis found, decrement stack count
                            {
                                parenDepth--;

                                if (parenDepth == 0)///if at zero, this is final start
                                {
                                    // If a function name sits just before the bracket, it becomes
                                    // the base, so f(x)^2 gives (f(x)^2) and not f((x)^2).
                                    if (cursor > 0 && tokens[cursor - 1].ObjectIdentifierType.ToCategory() == ObjectIdentifierCategory.IsFunctionName)
                                    {
                                        startIndex = tokens[cursor - 1].StartIndex;///found nested function, exit here
                                    }
                                    else
                                    {
                                        startIndex = tokens[cursor].StartIndex;///found parenthesized calcualtion, exit here
                                    }

                                    break;
                                }
                            }
                        }
                    }

                    if (startIndex >= 0 && exponentEnd >= 0)
                    {
                        if (startIndex > 0)
                        {
                            // For example, text "1+a^2", startIndex 2 and exponentEnd 4 give "1+(a^2)".
                            newText = text.Substring(0, startIndex) + "(" + text.Substring(startIndex, exponentEnd - startIndex + 1) + ")";
                        }
                        else
                        {
                            newText = "(" + text.Substring(startIndex, exponentEnd - startIndex + 1) + ")";
                        }

                        if (exponentEnd < text.Length - 1)
                        {
                            newText = newText + text.Substring(exponentEnd + 1);
                        }

                        text = newText;///RE-SET the returned text so that changes are cumulative

                        // The text is reparsed as a statement whatever the target passed in, and
                        // the target parameter is never read.
                        var reparsed = new ParseResults(text, modelnode, context, true, ParseTarget.Statement);
                        tokens = reparsed.TokenArray;
                        generatedCode = reparsed.GeneratedCode;
                    }
                }
            }

            return generatedCode;
        }

        public static IParseResults ParseForNumericExpression(string text, IModelTreeNode model = null, IModelTreeNode localCapsuleOrNamingContext = null)
        {
            string defaultOutput = null;

            if (string.IsNullOrWhiteSpace(text))
            {
                // Empty or whitespace-only numeric input generates the constant 0 in place of
                // anything the parser produced.
                defaultOutput = "0 /* default value */";
            }

            var ipr = new ParseResults(text, model, localCapsuleOrNamingContext, true, ParseTarget.NumericExpression);

            if (text != null && text.IndexOf('^') > 0)
            {
                ipr.GeneratedCode = ParseGeneratedPower(ipr, text, model, localCapsuleOrNamingContext, ParseTarget.NumericExpression, out var _);
            }

            if (defaultOutput != null)
            {
                ipr.GeneratedCode = defaultOutput;
            }

            return ipr;
        }

        public static IParseResults ParseForLogicalExpression(string text, IModelTreeNode model = null, IModelTreeNode localCapsuleOrNamingContext = null)
        {
            string defaultOutput = null;

            if (string.IsNullOrWhiteSpace(text))
            {
                // Empty logical input defaults to true.
                defaultOutput = "true /* default value */";
            }

            var ipr = new ParseResults(text, model, localCapsuleOrNamingContext, true, ParseTarget.LogicalExpression);

            if (defaultOutput != null)
            {
                ipr.GeneratedCode = defaultOutput;
            }

            return ipr;
        }

        public static IParseResults ParseForTextExpression(string text, IModelTreeNode model = null, IModelTreeNode localCapsuleOrNamingContext = null)
        {
            string defaultOutput = null;

            if (string.IsNullOrWhiteSpace(text))
            {
                defaultOutput = "";
            }

            // Text expressions are parsed with the numeric-expression rule, and blank input gives
            // empty generated code.
            var ipr = new ParseResults(text, model, localCapsuleOrNamingContext, true, ParseTarget.NumericExpression);

            if (defaultOutput != null)
            {
                ipr.GeneratedCode = defaultOutput;
            }

            return ipr;
        }

        #endregion

        #region Inner Classes - TerminalNodeEOFStripper

        /// <summary>
        /// Blanks the text of every terminal token, which is used to empty an EOF-only tree.
        /// </summary>
        private class TerminalNodeEOFStripper : VentityBaseVisitor<string>
        {
            public override string VisitTerminal(Antlr4.Runtime.Tree.ITerminalNode node)
            {
                ((CommonToken)node.Payload).Text = "";
                return node.Payload.ToString();
            }
        }

        #endregion

    }
}
