using System.Collections.Generic;

using Antlr4.Runtime;
using Antlr4.Runtime.Tree;

using GarveRo.FunctionImports;

namespace GarveRo.Parsing
{
    /// <summary> A parse tree node.</summary>

    internal class ParseTreeNode : IParseTreeNode
    {
        /// <summary>
        /// -1 marks each cached value as not yet computed. The caches are filled lazily and assume
        /// the tree does not change.
        /// </summary>
        private int m_length = -1;
        private int m_level = -1;
        private int m_startIndex = -1;
        private int m_stopIndex = -1;
        private string m_nodeType;
        private List<IParseTreeNode> m_children;
        /// <summary>
        /// This is never assigned, so ToStringTree always returns null.
        /// </summary>
        private readonly string m_stringTree;
        private readonly IParseTree m_self;
        private readonly IParseTreeNode m_parent;

        /// <summary> Initializes a new instance of the ParseTreeNode class.</summary>
        ///
        /// <param name="self">   The self.</param>
        /// <param name="parent"> The parent.</param>
        
        public ParseTreeNode(IParseTree self, ParseTreeNode parent)
        {
            m_self = self;
            m_parent = parent;
        }

        /// <summary> Returns From this node to the next node at the same level as the parse tree is traversed, the text for that element only.</summary>
        ///
        /// <returns> The text.</returns>

        public string GetText()
        {
            return m_self.GetText();
        }

        /// <summary> Gets the number of children of the current node as an int.</summary>
        ///
        /// <value> The child count.</value>
        
        public int ChildCount
        {
            get
            {
                return m_self.ChildCount;
            }
        }

        /// <summary> Gets one node return value is null if there are no parents.</summary>
        ///
        /// <value> The parent.</value>
        
        public IParseTreeNode Parent
        {
            get
            {
                return m_parent;
            }
        }

        /// <summary> Gets a tree at the specified index.</summary>
        ///
        /// <param name="i"> The  index to operate on.</param>
        ///
        /// <returns> The child.</returns>
        
        public IParseTreeNode GetChild(int i)
        {
            InitializeChildren();
            return m_children[i];
        }

        /// <summary> Gets all the children of this node.</summary>
        ///
        /// <value> The children.</value>

        public List<IParseTreeNode> Children
        {
            get
            {
                InitializeChildren();
                return m_children;
            }
        }

        /// <summary> Initializes the children.</summary>
        
        private void InitializeChildren()
        {
            if (m_children == null)
            {
                // Children are wrapped once, on first access, and each one keeps this node as its
                // parent so Level can be worked out.
                m_children = new List<IParseTreeNode>();

                for (int i = 0; i < m_self.ChildCount; i++)
                {
                    m_children.Add(new ParseTreeNode(m_self.GetChild(i), this));
                }
            }
        }

        /// <summary> Returns All the text from which this node was derived in its textual form. </summary>
        /// 
        /// <returns> The string tree.</returns>
        
        public string ToStringTree()
        {
            return m_stringTree;
        }

        /// <summary> Gets the payload, whichh is an Anlr4 encpsulated object representinng the parsed item; it was either created by Antlr4, or this class. </summary>
        ///
        /// <value> The payload.</value>
        
        public object Payload
        {
            get
            {
                return m_self.Payload;
            }
        }

        /// <summary> Gets the level in the tree, 0 based.</summary>
        ///
        /// <value> The level.</value>
        
        public int Level
        {
            get
            {
                if (m_level == -1)
                {
                    if (Parent == null)
                    {
                        m_level = 0;
                    }
                    else
                    {
                        // Level counts the parents up to the root. The root is 0 and its children
                        // are 1.
                        m_level = Parent.Level + 1;
                    }
                }

                return m_level;
            }
        }

        /// <summary> Gets the Type of the node as a string.</summary>
        ///
        /// <value> The type of the node.</value>

        public string NodeType
        {
            get
            {
                if (m_nodeType == null)
                {
                    m_nodeType = m_self.GetType().Name;

                    if (m_nodeType.EndsWith("Context"))
                    {
                        // For example, "ExprContext" becomes "Parse Rule Expr".
                        m_nodeType = $"Parse Rule {m_nodeType.Substring(0, m_nodeType.Length - "Context".Length)}";
                    }
                    else if (m_nodeType.Equals("TerminalNodeImpl"))
                    {
                        m_nodeType = "Terminal Node";
                    }
                }
                return m_nodeType;
            }
        }

        /// <summary>   Gets the start offset for the node that is being described. </summary>
        ///
        /// <value> The start index. </value>
        
        public int StartIndex
        {
            get
            {
                if (m_startIndex == -1)
                {
                    if(Payload is IToken t)
                    {
                        m_startIndex = t.StartIndex;
                    }
                    else
                    {
                        // A rule context takes its start from its first token.
                        m_startIndex = ((ParserRuleContext)m_self.Payload).Start.StartIndex;
                    }
                }
                return m_startIndex;
            }
        }

        /// <summary>   Gets the stop offset for the node that is being described. </summary>
        ///
        /// <value> The stop index. </value>

        public int StopIndex
        {
            get
            {
                if (m_stopIndex == -1)
                {
                    if(Payload is IToken t)
                    {
                        m_stopIndex = t.StopIndex;
                    }
                    else
                    {
                        // Stop can be null on a rule that ended in an error; the rule is then
                        // treated as empty, ending just before its start.
                        var stop = ((ParserRuleContext)m_self.Payload).Stop;
                        m_stopIndex = stop != null ? stop.StopIndex : StartIndex - 1;
                    }

                }
                return m_stopIndex;
            }
        }

        /// <summary> Gets the distance between the start offset and the stop offset for the node that is being described. </summary>
        ///
        /// <value> The length. </value>
        
        public int Length
        {
            get
            {
                if (m_length == -1)
                {
                    // StopIndex is inclusive, so a token spanning indexes 3 to 5 has length 3.
                    m_length = StopIndex - StartIndex + 1;
                }

                return m_length;
            }
        }

        /// <summary> Indented tree display string.</summary>
        ///
        /// <param name="nspacesPerTab"> (Optional) number of spaces per tab.</param>
        ///
        /// <returns> A string that represents the indented tree display text for this node.</returns>
        
        public string IndentedTreeDisplayString(int nspacesPerTab = 3)
        {
            return $"{new string(' ', Level * nspacesPerTab)}{NodeType} : {GetText()} from position {StartIndex}, length {Length}.";
        }

        /// <summary> Gets the type of the rule, exclusive to TerminalNode pseudo nodes, which are tokens. </summary>
        ///
        /// <value> The type of the rule.</value>
        
        public VentityRuleType RuleType
        {
            get
            {
                var payload = m_self;
                var prt = payload.Payload as ParserRuleContext;

                // Terminal nodes climb to the nearest enclosing rule context, so a token reports
                // the type of its parent rule.
                while (prt == null)
                {
                    if (payload.Parent == null)
                    {
                        break;
                    }

                    payload = payload.Parent;
                    prt = payload.Payload as ParserRuleContext;
                }

                // The order of checks matters only if a context matches more than one type. The
                // first match wins.
                if (prt is VentityParser.FunctionContext)
                {
                    return VentityRuleType.Function;
                }
                
                if (prt is VentityParser.ExprContext)
                {
                    return VentityRuleType.Expression;
                }
                
                if (prt is VentityParser.LogexprContext)
                {
                    return VentityRuleType.LogicalExpression;
                }
                
                if (prt is VentityParser.IfexprContext)
                {
                    return VentityRuleType.IfExpression;
                }
                
                if (prt is VentityParser.StatContext)
                {
                    return VentityRuleType.Statement;
                }

                if (prt is VentityParser.StringContext)
                {
                    return VentityRuleType.String;
                }

                if (prt is VentityParser.ProgContext)
                {
                    return VentityRuleType.Program;
                }

                if (prt is VentityParser.IdentifierContext)
                {
                    return VentityRuleType.Identifier;
                }

                return VentityRuleType.Unknown;
            }
        }

        /// <summary>   Gets information about the type of Zenrator token this represents. Nodes whose payload
        /// is not a token are reported as the default type.
        /// </summary>
        /// 
        /// <value> Information describing the v token type. </value>

        public VentityTokenType VTokenType
        {
            get
            {
                var tken = Payload as IToken;
                if(tken == null)
                {
                    return VentityTokenType.Default;
                }

                switch (tken.Type)
                {
                    case VentityLexer.DOUBLE:
                    case VentityLexer.NUMBER:
                        return VentityTokenType.Value;

                    case VentityLexer.IF2:
                    case VentityLexer.ELSE2:
                        return VentityTokenType.ConditionalOperator;

                    case VentityLexer.AND:
                    case VentityLexer.OR:
                    case VentityLexer.NOT:
                    case VentityLexer.LOGICAL_EQUALS:
                    case VentityLexer.LOGICAL_NOTEQUALS:
                    case VentityLexer.KW_XOR:
                        return VentityTokenType.LogicalOperator;

                    case VentityLexer.PLUS:
                    case VentityLexer.MINUS:
                    case VentityLexer.MULT:
                    case VentityLexer.DIV:
                    case VentityLexer.POW:
                    case VentityLexer.LT:
                    case VentityLexer.LTEQ:
                    case VentityLexer.GT:
                    case VentityLexer.GTEQ:
                        return VentityTokenType.Operator;

                    case VentityLexer.OPENPAREN:
                    case VentityLexer.CLOSEPAREN:
                    case VentityLexer.COMMA:
                    case VentityLexer.OPENBRACKET:
                    case VentityLexer.CLOSEBRACKET:
                        return VentityTokenType.Delimiter;

                    case VentityLexer.DOT:
                    case VentityLexer.AT:
                        return VentityTokenType.Operator;

                    case VentityLexer.OBJECT_IDENTIFIER:
                        {
                            // NameEx tokens are split by the function registry into function names
                            // and object identifiers, whatever the parse context.
                            return FunctionImportManager.Instance.IsAFunction(tken.Text) ? VentityTokenType.Function : VentityTokenType.ObjectIdentifier;
                        }

                    case VentityLexer.COMMENT:
                    case VentityLexer.LINE_COMMENT:
                        return VentityTokenType.Comment;

                    case VentityLexer.ERROR:
                        return VentityTokenType.Error;

                    case VentityLexer.BOOLEAN:
                    case VentityLexer.CSTRING:
                        return VentityTokenType.Constant;

                    default: 
                        return VentityTokenType.Default;
                }
            }
        }
    }
}
