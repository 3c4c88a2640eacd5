using System;


namespace GarveRo.Adapter
{
    public static class ActionExpressions
    {
        /// <summary>
        /// Rewrites generated expression text: the '●' character becomes '.', parent and invoker
        /// reference chains are shortened, and a "{if ...}" block becomes a ternary.
        /// </summary>
        public static string OptimizeGeneratedInstruction(string compiledexpression)
        {
            string Result = compiledexpression.Replace('●', '.');
            Result = ReplaceRTE(Result, "parent.referredtoentity", "_myParent");
            Result = ReplaceRTE(Result, "invoker.referredtoentity", "_invoker");
            Result = ReplaceRTE(Result, "myparent", "_myParent");
            // Applied twice because replacing "myparent" inside "_myparent" yields "__myParent".
            // Each pass collapses one level of doubled underscore.
            Result = ReplaceRTE(Result, "__myParent", "_myParent");
            Result = ReplaceRTE(Result, "__myParent", "_myParent"); // Should not be needed, but because of a scheme naming problem, we need to make sure
            // The "?? Double.NaN" fallback is removed only when no null-conditional "?." remains
            // for it to guard.
            if (Result.Contains("?? Double.NaN") && !Result.Contains("?."))
            {
                Result = Result.Replace("?? Double.NaN", "");
            }
            Result = ChangeIF(Result); // New signature for if
            return Result;

            // Replaces whole-token matches, ignoring case. A match counts only at the start of the
            // text or after a SafeBreak character. Otherwise the text is kept and the scan resumes
            // after the match, so for example "xmyparent" is left alone.
            string ReplaceRTE(string input, string pattern, string replacement)
            {
                int PosRTE = input.IndexOf(pattern, StringComparison.CurrentCultureIgnoreCase);
                if (PosRTE < 0) //Not found
                    return input;

                int EndOfPattern = pattern.Length + PosRTE;

                if (PosRTE > 0) // not the first char of the expression
                {
                    if (!SafeBreak(input[PosRTE - 1])) // Not a matching reference as it is not terminated, so we take the string as is up to the end of it, and start a new scan, after that marker.
                        return input.Substring(0, EndOfPattern) + ReplaceRTE(input.Substring(EndOfPattern), pattern, replacement);
                    else // clean substitution 
                        return input.Substring(0, PosRTE) + replacement + ReplaceRTE(input.Substring(EndOfPattern), pattern, replacement);
                }

                // If we arrive here, we are replacting the first character of the expression with the new text, and call the replace again on the rest.
                return replacement + ReplaceRTE(input.Substring(EndOfPattern), pattern, replacement);
            }

 
        }

        /// <summary>
        /// Same rewriting as the other overload, plus each "name.referredtoentity" in refnames
        /// becomes "m_name". Null input returns null, but a null refnames array throws in the
        /// foreach loop.
        /// </summary>
        public static string OptimizeGeneratedInstruction(string compiledexpression, string[] refnames)
        {
            if (compiledexpression == null)
            {
                return null;
            }

            string Result = ReplaceRTE(compiledexpression, "parent.referredtoentity", "_myParent");
            Result = ReplaceRTE(Result, "invoker.referredtoentity", "_invoker");
            Result = ReplaceRTE(Result, "myparent", "_myParent");
            Result = ReplaceRTE(Result, "__myParent", "_myParent");
            Result = ReplaceRTE(Result, "__myParent", "_myParent"); // Should not be needed, but because of a scheme naming problem, we need to make sure
            string RResult = Result;
            foreach (string refname in refnames)
            {
                RResult = ReplaceRTE(Result, refname + ".referredtoentity", "m_" + refname);
                Result = RResult; // Now we need to try agian with all specified
            }


            if (Result.Contains("?? Double.NaN"))
            {
                // Every ".referredtoentity." is made null-conditional, so a missing entity gives
                // null and the "?? Double.NaN" fallback then applies.
                RResult = Result.Replace(".referredtoentity.", ".referredtoentity?.");

                if (!RResult.Contains("?."))
                {
                    RResult = RResult.Replace("?? Double.NaN", "");
                }
                else
                {
                    // For reduciton operator over lists, or dimensions, we got problem. We must "keep" ?? Doubel.NaN" inside call to mylist.Sum() without having it break the actual ?. within the mylist. statement...
                    try
                    {
                        string finalResult = string.Empty;
                        int nextPos = -1;

                        if (refnames != null && refnames.Length > 0)
                        {
                            foreach (string reference in refnames)
                            {
                                nextPos = RResult.IndexOf(reference);
                                // The condition is "> 0", so a reference at position 0 is never
                                // treated as a match.
                                while (nextPos > 0)
                                {
                                    finalResult += RResult.Substring(0, nextPos + reference.Length);
                                    RResult = RResult.Substring(nextPos + reference.Length);
                                    int nextDoubleNan = RResult.IndexOf("?? Double.NaN)");
                                    int nextNullValue = RResult.IndexOf("?.");
                                    if (nextDoubleNan > 0)
                                    {
                                        // The fallback is removed only when it comes before the
                                        // next "?.", so fallbacks that still guard a
                                        // null-conditional stay in place.
                                        if (nextDoubleNan < nextNullValue || nextNullValue < 0)
                                        {
                                            finalResult += RResult.Substring(0, nextDoubleNan);
                                            // 13 is the length of "?? Double.NaN", so this drops
                                            // the fallback but keeps the ")" that follows it.
                                            RResult = RResult.Substring(nextDoubleNan + 13);
                                        }
                                    }
                                    else break;
                                    nextPos = RResult.IndexOf(reference);
                                }
                            }
                            finalResult += RResult;
                            RResult = finalResult;
                        }
                    }
                    catch (Exception e)
                    {
                        // If this step fails, RResult keeps whatever partial rewrite it had at
                        // that point, and that text is passed on to ChangeIF.
                        Console.WriteLine(e);
                    }
                }
            }
            return ChangeIF(RResult); // New signature for if

            string ReplaceRTE(string input, string pattern, string replacement)
            {
                int PosRTE = input.IndexOf(pattern, StringComparison.CurrentCultureIgnoreCase);
                if (PosRTE < 0) //Not found
                    return input;

                int EndOfPattern = pattern.Length + PosRTE;

                if (PosRTE > 0) // not the first char of the expression
                {
                    if (!SafeBreak(input[PosRTE - 1])) // Not a matching reference as it is not terminated, so we take the string as is up to the end of it, and start a new scan, after that marker.
                        return input.Substring(0, EndOfPattern) + ReplaceRTE(input.Substring(EndOfPattern), pattern, replacement);
                    else // clean substitution 
                        return input.Substring(0, PosRTE) + replacement + ReplaceRTE(input.Substring(EndOfPattern), pattern, replacement);
                }

                // If we arrive here, we are replacting the first character of the expression with the new text, and call the replace again on the rest.
                return replacement + ReplaceRTE(input.Substring(EndOfPattern), pattern, replacement);
            }
        }
        /// <summary>
        /// Characters that may come before a token for it to count as a separate reference. '_' is
        /// included, so a name that is already prefixed also matches.
        /// </summary>
        private static bool SafeBreak(char c)
        {
            switch (c)
            {
                case ' ':
                case '(':
                case ')':
                case '+':
                case '-':
                case '*':
                case '/':
                case '<':
                case '>':
                case '=':
                case '_':
                case '^':
                case '{':
                    return true;
                default: return false;
            }
        }

        /// <summary>
        /// This is to change existing expression with an IF operator, to Cs language.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string ChangeIF(string input)
        {
            string result = $"";
            // Only the first "{if " block is converted. The text before it and after its closing
            // brace is kept as it is.
            int startpos = input.IndexOf("{if ", 0);
            if (startpos < 0)
                return input; // not changed
            int retpos = input.IndexOf("return", startpos, StringComparison.CurrentCultureIgnoreCase);
            if (retpos < 0)
                return input; // not changed
            // The condition is the text between "{if " and the first "return", so "{if a>b return
            // x; return y;}" becomes "a>b ?  x :  y".
            result = input.Substring(0, startpos) + input.Substring(startpos + 4, retpos - startpos - 4) + " ? ";
            startpos = input.Substring(retpos + 6).IndexOf(";");
            if (startpos < 0)
                return input; // not changed
            result = result + input.Substring(retpos + 6, startpos) + " : ";
            // The search restarts three characters into the first "return", so nextretpos finds
            // the second "return" and the offsets below add 9 (3 + 6) to skip past it.
            int nextretpos = input.Substring(retpos + 3).IndexOf("return");
            startpos = input.Substring(retpos + 3).IndexOf("}");
            if (startpos < 0 || nextretpos < 0)
                return input; // not changed

            result = result + input.Substring(retpos + nextretpos + 9, startpos - nextretpos - 6) + input.Substring(retpos + 3 + startpos + 1);
            return result;
        }

    }
}
