/*
 * Turns each syntax error the parser reports into a ParseError and adds it to a list that the
 * caller supplies and keeps.
 */
using System.Collections.Generic;
using Antlr4.Runtime;

namespace GarveRo.Parsing
{
    internal class ErrorListener : IAntlrErrorListener<IToken>
    {
        /// <summary>
        /// This holds the caller's own list, so errors added here show up in it directly.
        /// </summary>
        private readonly List<IParseError> m_errors;

        public ErrorListener(List<IParseError> errors) 
        {
            m_errors = errors;
        }

        public void SyntaxError(IRecognizer recognizer, IToken offendingSymbol, int line, int charPositionInLine, string msg, RecognitionException e)
        {
            // Position is the column within the line, while IndexStart is the character offset
            // into the whole text.
            m_errors.Add(new ParseError()
                          {
                              OffendingSymbol = offendingSymbol.Text,
                              LineNumber = line, 
                              Position = charPositionInLine,
                              Message = msg,
                              IndexStart = offendingSymbol.StartIndex
                          });
        }
    }
}
