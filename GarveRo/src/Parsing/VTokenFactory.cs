using System;
using Antlr4.Runtime;

namespace GarveRo.Parsing
{
    /// <summary>
    /// Token factory that makes the lexer (and the parser's error recovery) produce
    /// <see cref="VToken"/>s, which carry the model-tree data ParseResults fills in, instead of
    /// plain CommonTokens. Like ANTLR's default factory it does not copy the text: a token's text
    /// is read from its input stream on demand, unless explicit text is given.
    /// </summary>
    public class VTokenFactory : ITokenFactory
    {
        public IToken Create(Tuple<ITokenSource, ICharStream> source, int type, string text, int channel, int start, int stop, int line, int charPositionInLine)
        {
            var token = new VToken(source, type, channel, start, stop)
            {
                Line = line,
                Column = charPositionInLine
            };
            if (text != null)
                token.Text = text;
            return token;
        }

        public IToken Create(int type, string text)
        {
            return new VToken(type, text);
        }
    }
}
