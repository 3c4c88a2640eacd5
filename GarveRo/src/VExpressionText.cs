namespace GarveRo
{
    /// <summary>
    /// Reprsents an expression, with the user editable form, and the compilable form.
    /// </summary>
    public struct VExpressionText
    {
        /// <summary>
        /// Both fields can be null in a default struct; the properties turn null into an empty
        /// string on read and write.
        /// </summary>
        private string _compilableText;
        private string _userText;

        public VExpressionText(string userText, string compilableText) : this()
        {
            UserText = userText;
            CompilableText = compilableText;
        }

        /// <summary>
        /// A user-only expression starts with an empty compilable form until it is set.
        /// </summary>
        public VExpressionText(string userText) : this(userText, "")
        {
        }

        /// <summary>
        /// Gets or sets the user text for this expression
        /// </summary>
        public string UserText
        {
            // Reading never returns null, even for a default-constructed value whose field was
            // never set.
            get => _userText ?? "";
            set => _userText = value ?? "";
        }

        /// <summary>
        /// Gets or sets the compilable text for this expression
        /// </summary>
        public string CompilableText
        {
            get => _compilableText ?? "";
            set => _compilableText = value ?? "";
        }

        /// <summary>
        /// Returns a textual description of this instance
        /// </summary>
        /// <returns>A textual description of this instance</returns>
        public override string ToString()
        {
            return $"{this.GetType().Name} : \"{UserText}\"";
        }
    }
}
