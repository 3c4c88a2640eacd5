namespace GarveRo.Parsing
{
    /// <summary> Specific Zenrator object that represents an error returned from an ANTLR rule syntax parser.</summary>

    internal class ParseError : IParseError
    {
        /// <summary> Gets or sets the offending symbol.</summary>
        ///
        /// <value> The offending symbol.</value>

        public object OffendingSymbol { get; set; }

        /// <summary> Gets or sets the line number.</summary>
        ///
        /// <value> The line number.</value>

        public int LineNumber { get; set; }

        /// <summary> Gets or sets the position.</summary>
        ///
        /// <value> The position.</value>

        public int Position { get; set; }

        /// <summary> Gets the length.</summary>
        ///
        /// <value> The length.</value>

        public int Length
        {
            get
            {
                if (OffendingSymbol != null)
                {
                    // Length is the length of the offending symbol's text, so an error with no
                    // symbol has length 0.
                    return OffendingSymbol.ToString().Length;
                }
                return 0;
            }
        }

        /// <summary> Gets or sets the index of the start.</summary>
        ///
        /// <value> The index of the start.</value>

        public int IndexStart { get; set; }

        /// <summary> Gets the index of the end. </summary>
        ///
        /// <value> The index of the end. </value>

        public int indexEnd
        {
            get
            {
                // This is exclusive: a symbol "abc" at IndexStart 4 gives indexEnd 7.
                return IndexStart + Length;
            }
        }

        /// <summary> Gets or sets message describing the parse error. </summary>
        ///
        /// <value> A message that describes the parse error. </value>

        public string Message { get; set; }

        /// <summary> Gets or sets the type of the rule in whose context this error was encountered. </summary>
        ///
        /// <value> The type of the rule. </value>
        
        public VentityRuleType RuleType { get; set;}

        /// <summary> Gets or sets the entity that contains the expression that is the source of this error. </summary>
        ///
        /// <value> The name of the contains. </value>
        
        public string ContainedBy { get; set; }

        
        /// <summary> Gets or sets the name of expression that is the source of this error. </summary>
        ///
        /// <value> The name of the expression. </value>

        public string ExpressionOwner { get; set; }

        /// <summary> Override for ToString. </summary>
        ///
        /// <returns> A string that represents the current object.</returns>

        public override string ToString()
        {
            // The indexes are character indexes into the whole parsed text.
            return $"From index {IndexStart} to {indexEnd}, there is an error in symbol {OffendingSymbol} : \"{Message}\".";
        }
    }
}
