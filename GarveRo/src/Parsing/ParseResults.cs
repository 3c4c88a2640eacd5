using System;
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;

using SynoLio;
using GarveRo.FunctionImports;

namespace GarveRo.Parsing
{
    /// <summary>
    /// Runs lexing, parsing and code generation for one piece of text, then classifies tokens and
    /// identifiers and sets the content flags.
    /// </summary>
    internal class ParseResults : IParseResults
    {
        private ITokenStream m_tokenStream;
        private List<IdentifierInfo> m_identifiers = new List<IdentifierInfo>();
        private Model _model;

        private static readonly char[] caDOT = { '.' };

        private static FunctionImportManager m_funcManager = FunctionImportManager.Instance;

        /// <summary>   Gets an array of tokens. </summary>
            ///
            /// <value> An array containing the token recognition results. </value>

        public ITokenInfo[] TokenArray { get; private set; }

        /// <summary> Gets a value indicating whether this object Contains references to dynamic functions.</summary>
        ///
        /// <value> True if contains dynamic function, false if not.</value>

        public bool ContainsDynamicFunction { get; }

        /// <summary> Gets a value indicating whether this object Contains references to Lookups.</summary>
        ///
        /// <value> True if contains lookup table, false if not.</value>

        public bool ContainsLookup { get; }

        /// <summary> Gets a value indicating whether this object Contains references to MACROs.</summary>
        ///
        /// <value> True if contains macro, false if not.</value>

        public bool ContainsMACRO { get; }

        /// <summary>   Gets a value indicating whether this object Contains random functions. </summary>
        /// 
        /// <value> True if contains random function, false if not. </value>

        public bool ContainsRandomFunction { get; }

        /// <summary> Gets a value indicating whether this object Contains singleton entity references.</summary>
        ///
        /// <value> True if contains singleton entity reference, false if not.</value>

        public bool ContainsSingletonEntityReference { get; }

        /// <summary> Gets a value indicating whether this object Contains references to Triggers.</summary>
        ///
        /// <value> True if contains trigger, false if not.</value>
         
        public bool ContainsTrigger { get; }

            /// <summary>   Constructor. </summary>
            ///
            /// <param name="text">                   The text that is to be parsed. </param>
            /// <param name="model">                  A reference to the top of the Zenrator primitive tree. </param>
            /// <param name="localCapsule">           A reference to the entity in which context to resolve names (in 
            ///                                       context-specific statements). </param>
            /// <param name="generateCode">           True if we are to generate code as we
            ///                                       parse. </param>
            /// <param name="parseTarget">            The grammar rule the text is parsed as. </param>

        public ParseResults(string text, IModelTreeNode model, IModelTreeNode localCapsule, bool generateCode, ParseTarget parseTarget = ParseTarget.Statement)
        {
            bool reParse = true;

            if (text != null && text.Contains('●'))
            {
                // Every '●' is turned into '.' before lexing, so both characters act as the
                // member-access dot.
                text = text.Replace('●', '.');
            }

            _model = model as Model;

            // The loop runs at most twice. If a logical or numeric parse throws
            // LogicalParsingFailure, the text is parsed again as a statement, and after that no
            // retry is possible.
            while (reParse)
            {
                GeneratedCode = null;
                // Null input is parsed as an empty string.
                text = text ?? "";
                Errors = new List<IParseError>();
                var lexer = new VentityLexer(new CaseInsensitiveInputStream(text));
                var tokenFactory = new VTokenFactory();
                lexer.TokenFactory = tokenFactory;

                m_tokenStream = new CommonTokenStream(lexer);
                var parser = new VentityParser(m_tokenStream);
                parser.AddErrorListener(new ErrorListener(Errors));
                InputText = text;
                ParserRuleContext tree = null;

                reParse = false;

                switch (parseTarget)
                {
                    case ParseTarget.Statement:
                        tree = parser.stat();
                        break;
                    case ParseTarget.LogicalExpression:
                        tree = parser.wslogexpr();
                        break;
                    case ParseTarget.NumericExpression:
                        tree = parser.wsexpr();
                        break;
                }

                ParseTree = tree;
                ParseTreeRoot = new ParseTreeNode(tree, null);

                CodeGenerator codeGen = null;
                if (generateCode)
                {
                    try
                    {
                        codeGen = new CodeGenerator(model, localCapsule);
                        GeneratedCode = codeGen.Visit(tree);

                    }
                    catch (CodeGenerator.TranslationException ext)
                    {
                        // A translation failure is not thrown on. Its message becomes the
                        // generated code.
                        GeneratedCode = ext.Message;
                    }
                    catch (CodeGenerator.LogicalParsingFailure)
                    {
                        if (parseTarget != ParseTarget.Statement)
                        {
                            parseTarget = ParseTarget.Statement;
                            reParse = true;
                        }
                    }
                    catch (NullReferenceException)
                    {

                    }
                }
            }

            ContainsDynamicFunction = false;

            var nTokens = m_tokenStream.Size;
            TokenArray = new ITokenInfo[nTokens];

            // t1 holds the previous token and t2 the current one, so each step can reclassify the
            // token before the current one. At i == 0 both point at the first token.
            ITokenInfo t1 = null, t2 = null;

            for (var i = 0; i < nTokens; i++)
            {
                TokenArray[i] = (ITokenInfo)m_tokenStream.Get(i);
                TokenArray[i].VTokenIndex = i;

                if (i == 0)
                {
                    t1 = TokenArray[0];
                }

                t2 = TokenArray[i];

                switch (t2.TokenType)
                {
                    case VentityLexer.OPENBRACKET:
                        {
                            // A name directly before '[' is a collection or model reference, and
                            // if its capsule is singular the expression is flagged.
                            t1.ObjectIdentifierType = ObjectIdentifierType.SecondaryModelReference;
                            var capsule = t1.ModelTreeNode as Capsule;
                            if (capsule != null && capsule.IsSingularCapsule)
                            {
                                ContainsSingletonEntityReference = true;
                            }

                            break;
                        }
                    case VentityLexer.OPENPAREN:
                        {
                            // The i > 0 check means a model reference followed directly by '(' is
                            // marked unrecognized.
                            if (t1.ObjectIdentifierType == ObjectIdentifierType.ModelReference && i > 0)///a model reference cannot be followed by a parenthesis
                            {
                                t1.IsRecognized = false;
                            }

                            break;
                        }
                }

                // A capsule reference that is not followed by a dot is taken as an attribute of
                // its parent capsule, if that capsule has an attribute with this name.
                if (t1 != null && t1.ObjectIdentifierType == ObjectIdentifierType.CapsuleReferenceTo && t2.TokenType != VentityLexer.DOT && i > 0)
                {
                    var cread = t1?.ModelTreeNode?.Parent as Capsule;
                    var aread = cread?.GetAttribute(t1.ModelTreeNode.Name);   // --- primary ref to attribute in named capsule.

                    if (aread != null)
                    {
                        t1.ObjectIdentifierType = ObjectIdentifierType.AttributeName;
                        t1.ModelTreeNode = aread;
                    }
                }

                if (t1 != null && t1.ObjectIdentifierType == ObjectIdentifierType.TriggerName)
                {
                    ContainsTrigger = true;
                }

                if (t1 != null && t1.ObjectIdentifierType == ObjectIdentifierType.SecondaryModelReference && t2 != null && t2.TokenType == VentityLexer.DOT)
                {
                    ContainsSingletonEntityReference = true;
                }

                t1 = t2;
            }

            CheckArgumentCounts(ParseTree);

            // Identifiers are collected only after the token loop, so the reclassified token types
            // are already in place.
            new IdentifierFinder(TokenArray).Visit(ParseTree, out m_identifiers);

            foreach (var ident in m_identifiers)
            {
                if (ident.IsFunctionName)
                {
                    var tokenIndex = ident.IdentifierContext.start.TokenIndex;
                    var type = TokenArray[tokenIndex].ObjectIdentifierType;

                    // Lookup tables and capsule references can be written like calls, so they keep
                    // their model classification and are not looked up as functions.
                    if (type != ObjectIdentifierType.LookupTable && type != ObjectIdentifierType.CapsuleReferenceTo)
                    {
                        // The function classification is written back into TokenArray so later
                        // token queries see it.
                        var fType = TokenArray[tokenIndex].ObjectIdentifierType = GetFunctionType(ident.Text);

                        switch (fType)
                        {
                            case ObjectIdentifierType.KeywordRandom:
                                ContainsRandomFunction = true;
                                // Random functions also count as dynamic.
                                ContainsDynamicFunction = true;
                                break;

                            case ObjectIdentifierType.KeywordLag:
                            case ObjectIdentifierType.KeywordStep:
                                ContainsDynamicFunction = true;
                                break;

                            case ObjectIdentifierType.KeywordMacro: ContainsMACRO = true; break;

                            case ObjectIdentifierType.KeywordLookup: ContainsLookup = true; break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports each call of a known function that gives fewer or more arguments than the
        /// function takes, at the place of the function's name.
        /// </summary>
        private void CheckArgumentCounts(IParseTree node)
        {
            if (node is VentityParser.FunctionContext call && call.funcName != null)
            {
                string name = call.funcName.GetText().Trim();
                var spec = m_funcManager.GetVentityMethod(name);
                int count = call.expr().Length + call.@string().Length + call.logexpr().Length;
                if (spec != null && (count < spec.MinimumArguments || count > spec.MaximumArguments))
                {
                    Errors.Add(new ParseError
                    {
                        OffendingSymbol = name,
                        LineNumber = call.Start.Line,
                        Position = call.Start.Column,
                        IndexStart = call.Start.StartIndex,
                        Message = spec.MinimumArguments == spec.MaximumArguments
                            ? $"{name} takes {spec.MinimumArguments} argument(s), not {count}"
                            : $"{name} takes {spec.MinimumArguments} to {spec.MaximumArguments} arguments, not {count}"
                    });
                }
            }
            for (int i = 0; i < node.ChildCount; i++)
                CheckArgumentCounts(node.GetChild(i));
        }

        private SynoLio.ObjectIdentifierType GetFunctionType(string funcName)
        {
            var ZenratorFunction = m_funcManager.GetVentityMethod(funcName);
            // Unknown function names give None.
            return (ZenratorFunction?.ObjectIdentifierType).GetValueOrDefault(ObjectIdentifierType.None);
        }

        /// <summary> Gets a list of the tokens that are required to traverse the parse tree. </summary>
        ///
        /// <value> A list of the tokens. </value>

        public IEnumerable<ITokenInfo> Tokens
        {
            get
            {
                int nTokens = m_tokenStream.Size;
                for (int i = 0; i < nTokens; i++)
                {
                    yield return (ITokenInfo)m_tokenStream.Get(i);
                }
            }
        }

        /// <summary>   Gets the causes (triggers) from within the expressions in this parse results. </summary>
        /// 
        /// <value> A list of strings. </value>

        public List<string> Causes
        {
            get
            {
                var retval = new List<string>();
                foreach (var token in TokenArray)
                {
                    // Only model references and attribute names count as causes. Duplicates are
                    // kept, in source order.
                    if (token.ObjectIdentifierType == ObjectIdentifierType.ModelReference || token.ObjectIdentifierType == ObjectIdentifierType.AttributeName)
                    { 
                        retval.Add(token.Text);
                    }
                }
                return retval;
            }
        }

        /// <summary> Gets the token information at a specified character position in the original source text. </summary>
        ///
        /// <param name="position">         The position. </param>
        /// <param name="defaultContext">   Optional context in which to resolve the token when it is not preceded by a dot reference. </param>
        ///
        /// <returns> The token information at the character position, or null if not found. </returns>

        public ITokenInfo GetTokenInfoAt( int position, Capsule defaultContext = null)
        {
            for (int i = 0; i < TokenArray.Length; i++)
            {
                var t = (VToken) TokenArray[i];
                // Negative token indexes, such as EOF on empty input, are clamped to 0, so
                // position 0 can match them.
                if (Math.Max(0, t.StartIndex) <= position && Math.Max(0, t.StopIndex) >= position)
                {
                    t.ModelTreeContext = defaultContext;

                    ITokenInfo t1 = t;

                    // Have to get "prior" symbol, could be a period '.'.
                    if (t1.TokenType != VentityLexer.DOT && t1.VTokenIndex > 1)
                    {
                        t1 = TokenArray[t1.VTokenIndex - 1];
                    }

                    if (t1.TokenType == VentityLexer.DOT)
                    {
                        // A dotted member resolves against the left-hand side, never against
                        // defaultContext.
                        t.IsBaseContext = false;

                        var tdindex = t1.VTokenIndex;
                        t.ModelTreeContext = null;
                        if (tdindex > 0)
                        {
                            if (TokenArray[tdindex - 1].ObjectIdentifierType == ObjectIdentifierType.CapsuleReferenceTo)  // Normal dot reference based on left side context
                            {
                                t.ModelTreeContext = TokenArray[tdindex - 1].ModelTreeNode?.SecondaryTreeNode;
                            }
                            else if (TokenArray[tdindex - 1].ObjectIdentifierType == ObjectIdentifierType.SecondaryModelReference) // left side is a capsule
                            {
                                t.ModelTreeContext = TokenArray[tdindex - 1].ModelTreeNode as Capsule;
                            }
                            else if (tdindex > 2) // There is a possibility of vector syntax
                            {
                                // A reference written as name[].member resolves against the
                                // collection registered as "name[]". This needs the model passed
                                // to the constructor to be a Model.
                                if (TokenArray[tdindex - 3].ObjectIdentifierType == ObjectIdentifierType.SecondaryModelReference 
                                    && TokenArray[tdindex - 2].TokenType == VentityLexer.OPENBRACKET 
                                    && TokenArray[tdindex - 1].TokenType == VentityLexer.CLOSEBRACKET) // vector?
                                {
                                    var collection = _model.CollectionByName(TokenArray[tdindex - 3].Text + "[]");

                                    if (collection != null)
                                    {
                                        t.ModelTreeContext = collection;
                                    }
                                }
                            }
                        }
                    }

                    return t;
                }
            }
            return null;
        }

        /// <summary> Walks the tree. </summary>
        ///
        /// <returns> An enumerator that allows foreach to be used to process the walk tree in this collection. </returns>

        public IEnumerable<IParseTreeNode> WalkParseTree
        {
            get
            {
                foreach (var t in BottomUpLeft(ParseTreeRoot))
                {
                    yield return t;
                }
            }
        }

        /// <summary> Bottom up left. </summary>
        ///
        /// <param name="node"> The node. </param>
        ///
        /// <returns> An enumerator that allows foreach to be used to process the bottom up left in this collection. </returns>

        private IEnumerable<IParseTreeNode> BottomUpLeft(IParseTreeNode node)
        {
            yield return node;
            foreach (var node1 in node.Children)
            {
                foreach (var child in BottomUpLeft(node1))
                {
                    // Children with blank text, such as EOF, are left out, but the starting node
                    // is always yielded.
                    if (!string.IsNullOrWhiteSpace(child.GetText()))
                        yield return child;
                }
            }
        }

        /// <summary> Gets the input text. </summary>
        ///
        /// <value> The input text. </value>

        public string InputText { get; set; }

        /// <summary> The generated code. </summary>
        
        public string GeneratedCode { get; set; }

        /// <summary>   Returns true if there were any errors in parsing this. </summary>
        ///
        /// <value> True if parse had errors, false if not. </value>

        public bool ParseHadErrors { get { return Errors.Count > 0; } }

        /// <summary> Gets the list of identifiers that have been recognized by Zenrator. </summary>
        ///
        /// <value> The recognized identifiers. </value>

        public IEnumerable<IdentifierInfo> RecognizedIdentifiers
        {
            get
            {
                // Function names are left out except lookup tables, which are written like calls
                // but name model data.
                return m_identifiers.Where(n => n.IsRecognized && (!n.IsFunctionName || n.IsLookupTable));
            }
        }

        /// <summary> Gets the list of identifiers that have NOT been recognized by Zenrator. </summary>
        ///
        /// <value> An unrecognized list of identifiers. </value>
        ///
        public IEnumerable<IdentifierInfo> UnrecognizedIdentifiers
        {
            get
            {
                return m_identifiers.Where(n => !n.IsFunctionName && !n.IsRecognized);
            }
        }

        /// <summary> Gets the list of function names that have NOT been recognized by Zenrator. </summary>
        ///
        /// <value> An unrecognized list of function names. </value>

        public IEnumerable<IdentifierInfo> UnrecognizedFunctionNames
        {
            get { return m_identifiers.Where(n => !n.IsRecognized && n.IsFunctionName); }
        }

        /// <summary> Gets an object that defines one node of a parse tree that consists of a rule (ParserRuleContext), a token(VToken) or an Zenrator error(IParseError).</summary> 
        ///
        /// <value> An object that designates a parse tree node, the Root of the parse tree. </value>
        
        public IParseTreeNode ParseTreeRoot { get; set; }

        /// <summary> Gets some ANTLR internals.</summary>
        ///
        /// <value> The parse tree.</value>

        public IParseTree ParseTree { get; set; }

        /// <summary> Gets a collection of error objects that represent ANTLR rule parsing failures. </summary>
        ///
        /// <value> A collection of errors. </value>

        public List<IParseError> Errors { get; set; }

        /// <summary> Collects the identifiers found while visiting a parse tree. </summary>

        private class IdentifierFinder : VentityBaseVisitor<string>
        {
            private List<IdentifierInfo> m_receiver;
            private ITokenInfo[] TokenArray;

            public IdentifierFinder(ITokenInfo[] tokenArray)
            {
                TokenArray = tokenArray;
            }

            public string Visit(IParseTree parseTree, out List<IdentifierInfo> receiver)
            {
                receiver = new List<IdentifierInfo>();
                m_receiver = receiver;
                // Starts a new list on each call and hands it out through the out parameter before
                // visiting, so results from earlier walks never mix in.
                return base.Visit(parseTree);
            }

            public override string VisitIdentifier(VentityParser.IdentifierContext context)
            {
                // A trailing dot, as in an incomplete "Capsule.", is trimmed off the name.
                var name = context.GetText().Trim().TrimEnd('.');
                var info = new IdentifierInfo(name)
                {
                    IdentifierContext = context,
                    IdentifierType = context.IdentifierType,
                    ReferenceIdentifierType = context.ReferenceIdentifierType,
                    IdentifierLocation = context.Start.StartIndex
                };
                m_receiver.Add(info);
                return info.Text;
            }
        }
    }
}
