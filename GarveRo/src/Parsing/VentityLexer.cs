// The hand-written part of VentityLexer. The rest of the class, with its 37 token types (the same
// names and numbers as VentityParser's), is generated at build time from VentityLexer.g4 into
// obj/ (see GarveRo.csproj and the README's section "Grammar").

using System.Collections.Generic;

namespace GarveRo.Parsing
{
    public partial class VentityLexer
    {
        /// <summary>
        /// Token types the lexer produces beyond the parser's vocabulary (ERROR = 37 is the last of
        /// that). The rule ERROR gives them (SetUnsupportedTokenType): the word 'xor' becomes
        /// KW_XOR and '@' becomes AT. The parser has no place for either, so both are reported as
        /// syntax errors where they stand; ParseTreeNode colours them as a logical operator and an
        /// operator.
        /// </summary>
        public const int KW_XOR = 38, AT = 39;

        /// <summary>
        /// Words that have a token of their own, or that the parser has no place for (xor): a name
        /// (OBJECT_IDENTIFIER) neither starts with one nor runs on into one across a blank.
        /// </summary>
        private static readonly HashSet<string> ReservedWords = new HashSet<string>
        {
            "if", "else", "elseif", "and", "or", "not", "null", "true", "false", "xor"
        };

        /// <summary>Whether c may stand in a name (NAME_CHAR in the grammar; c is lower-cased).</summary>
        private static bool IsNameChar(int c)
        {
            return (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '_' || c == '$'
                || (c >= 0x00c0 && c <= 0xfffe);
        }

        /// <summary>
        /// Whether the characters from the next one on spell a reserved word that ends there.
        /// Called by the predicates of OBJECT_IDENTIFIER, at the start of a name and after the
        /// blanks between its words; the input stream hands the characters over lower-cased.
        /// </summary>
        private bool ReservedWordAhead()
        {
            var word = new System.Text.StringBuilder();
            for (int i = 1; word.Length <= 6; i++)
            {
                int c = _input.La(i);
                if (!IsNameChar(c))
                    return word.Length > 0 && ReservedWords.Contains(word.ToString());
                word.Append((char)c);
            }
            return false;   // longer than any reserved word
        }

        /// <summary>The action of the rule ERROR: 'xor' and '@' get the types KW_XOR and AT.</summary>
        private void SetUnsupportedTokenType()
        {
            string text = Text;
            if (text == "@")
                Type = AT;
            else if (text.Length == 3 && text.ToLowerInvariant() == "xor")
                Type = KW_XOR;
        }
    }
}
