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

            var psgen = ipr.GeneratedCode;
            var pstas = ipr.TokenArray;
            // The search starts two tokens before the end, skipping EOF, so psidx+1 is always
            // inside the array.
            var psmax = pstas.Length - 2;

            newText = text;

            // The loop walks right to left, so earlier tokens keep their index while later power
            // operations are bracketed. Each rewrite shifts character offsets, though, so pstas is
            // refreshed after every insertion.
            for (var psidx = psmax; psidx > 0; psidx--)///find characters
            {
                if (pstas[psidx].TokenType == VentityLexer.POW)
                {
                    var psidz = psidx;

                    var startIndex = -1;

                    var psp1 = -1;

                    var ikst = 0;
                    var iklx = pstas.Length;

                    // A bare exponent, as in a^b or a^f(x), runs to the end of the exponent name,
                    // through any dotted parts or a following call, and stops early at a closing
                    // parenthesis that belongs outside.
                    if (pstas[psidx + 1].TokenType != VentityLexer.OPENPAREN)///if no parenthesis, find formula sides
                    {
                        psp1 = pstas[psidx + 1].StopIndex;///exponent stop index is initial value of end of formula

                        var ikic = psidx + 1;

                        while (ikic < iklx - 2)
                        {
                            if (pstas[ikic + 1].TokenType == VentityLexer.CLOSEPAREN)
                            {
                                psp1 = pstas[ikic + 1].StopIndex;///closing parenthesis encountered; this end index becomes final end index

                                if (ikst == 0)///if no open parenthesis, exit
                                {
                                    break;
                                }

                                ikic++;

                                continue;
                            }

                            if (pstas[ikic + 1].TokenType == VentityLexer.DOT)///if dot encountered, local end is after the dotted name, but continue
                            {
                                psp1 = pstas[ikic + 2].StopIndex;
                                ikic += 2;
                                continue;
                            }

                            if (ikic < iklx - 2 && pstas[ikic + 1].TokenType == VentityLexer.OPENPAREN)///if new parenthesis encountered
                            {
                                // startIndex is set here for a function-call exponent, but the
                                // left-side search below always overwrites it.
                                startIndex = pstas[ikic].StartIndex;

                                ikst = 1;

                                psidx = ikic + 1;///set index back to this new opening parenthesis

                                ikic += 2;///start searching at next token

                                for (; ikic < iklx; ikic++)///look for end of block
                                {
                                    if (pstas[ikic].TokenType == VentityLexer.OPENPAREN)///if start found, increment stack count
                                    {
                                        ikst++;
                                    }

                                    if (pstas[ikic].TokenType == VentityLexer.CLOSEPAREN)///if end parenthesis found, decrement stack count
                                    {
                                        ikst--;

                                        if (ikst == 0)///if at zero, this is final end
                                        {
                                            psp1 = pstas[ikic].StopIndex;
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
                        var ikss = 0;

                        for (var ikic = psidx + 1; ikic < iklx; ikic++)
                        {
                            if (pstas[ikic].TokenType == VentityLexer.OPENPAREN)///if start found, increment stack count
                            {
                                ikss++;
                            }

                            if (pstas[ikic].TokenType == VentityLexer.CLOSEPAREN)///if end parenthesis found, decrement stack count
                            {
                                ikss--;

                                if (ikss == 0)///if at zero, this is final end
                                {
                                    psp1 = pstas[ikic].StopIndex;
                                    break;
                                }
                                ///else, continue searching
                            }
                        }
                    }

                    // psidx may have moved to an inner parenthesis while the exponent was scanned,
                    // so it is restored to the power token before the base is searched.
                    psidx = psidz;
                    if (pstas[psidx - 1].TokenType != VentityLexer.CLOSEPAREN)///top level formula; find end token
                    {
                        startIndex = pstas[psidx - 1].StartIndex;

                        // This walks left two tokens at a time across name.name chains, so a.b^2
                        // brackets the whole a.b.
                        for (var ikic = psidx - 1; ikic > 1; ikic -= 2)
                        {
                            if (pstas[ikic - 1].TokenType != VentityLexer.DOT)///dot encountered?
                            {
                                break;///no, stop search
                            }

                            startIndex = pstas[ikic - 2].StartIndex;
                        }
                    }
                    else ///nested formula, find left parenthesis and get function name if possible
                    {
                        var ikss = 1;

                        for (var ikic = psidx - 2; ikic >= 0; ikic--)
                        {
                            if (pstas[ikic].TokenType == VentityLexer.CLOSEPAREN)///if end parenthesis found, increment stack count
                            {
                                ikss++;
                            }

                            if (pstas[ikic].TokenType == VentityLexer.OPENPAREN)///if left parenthesis found, decrement stack count
                            {
                                ikss--;

                                if (ikss == 0)///if at zero, this is final start
                                {
                                    // If a function name sits just before the bracket, it becomes
                                    // the base, so f(x)^2 gives (f(x)^2) and not f((x)^2).
                                    if (ikic > 0 && pstas[ikic - 1].ObjectIdentifierType.ToCategory() == ObjectIdentifierCategory.IsFunctionName)
                                    {
                                        startIndex = pstas[ikic - 1].StartIndex;///found nested function, exit here
                                    }
                                    else
                                    {
                                        startIndex = pstas[ikic].StartIndex;///found parenthesized calcualtion, exit here
                                    }

                                    break;
                                }
                            }
                        }
                    }

                    if (startIndex >= 0 && psp1 >= 0)
                    {
                        if (startIndex > 0)
                        {
                            // For example, text "1+a^2", startIndex 2 and psp1 4 give "1+(a^2)".
                            newText = text.Substring(0, startIndex) + "(" + text.Substring(startIndex, psp1 - startIndex + 1) + ")";
                        }
                        else
                        {
                            newText = "(" + text.Substring(startIndex, psp1 - startIndex + 1) + ")";
                        }

                        if (psp1 < text.Length - 1)
                        {
                            newText = newText + text.Substring(psp1 + 1);
                        }

                        text = newText;///RE-SET the returned text so that changes are cumulative

                        // The text is reparsed as a statement whatever the target passed in, and
                        // the target parameter is never read.
                        var ipx = new ParseResults(text, modelnode, context, true, ParseTarget.Statement);
                        pstas = ipx.TokenArray;
                        psgen = ipx.GeneratedCode;
                    }
                }
            }

            return psgen;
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
