using Antlr4.Runtime;

namespace GarveRo.Parsing
{
    /// <summary>
    /// Character stream for the Ventity lexer that makes keywords match in any case. The lexer
    /// looks ahead through <see cref="La"/>, which here gives each character lower-cased (the
    /// grammar writes its keyword literals in lower case, e.g. 'else', 'null'); the text of a
    /// token is taken with <see cref="AntlrInputStream.GetText"/>, which still returns the
    /// characters as written, so names keep their original case.
    /// </summary>
    public class CaseInsensitiveInputStream : AntlrInputStream
    {
        public CaseInsensitiveInputStream(string input)
            : base(input ?? string.Empty)
        {
        }

        public override int La(int i)
        {
            int c = base.La(i);
            // EOF (-1) and the "no character" value 0 pass through unchanged.
            if (c <= 0)
                return c;
            return char.ToLowerInvariant((char)c);
        }
    }
}
