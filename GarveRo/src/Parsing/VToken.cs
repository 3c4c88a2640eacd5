using System;
using Antlr4.Runtime;
using SynoLio;

namespace GarveRo.Parsing;

/// <summary>
/// Adds ontology and model-tree data to an ANTLR token while keeping the base token fields.
/// </summary>
public class VToken : CommonToken, ITokenInfo
{

    #region Public properties

    /// <summary>
    /// A <see cref="VToken" /> may have a context from which to gather ontology information.
    /// If that context is not <see langword="null" />, a reference to that
    /// context or one of its ancestors will be the property value.
    /// Otherwise the property will be set to <see langword="null" />,
    /// and the context will be some basic VModel language rule, without ontologic features
    /// of its own.
    /// </summary>
    public IModelTreeNode ModelTreeNode { get; set; }

    /// <summary>
    /// Flag indicating whether the current token was identified by the VModel scanner on the same pass,
    /// usually the basic VModel language grammar rule. In some cases (such as <see cref="VToken" /> with
    /// type either <see cref="VentityParser.IF2" /> or <see cref="VentityParser.ELSE2" />) a
    /// <see cref="VToken" /> will be produced but not recognized, so it will be <see langword="false" />.
    /// </summary>
    public bool IsRecognized { get; set; }

    /// <summary>
    /// <see cref="SynoLio.ObjectIdentifierType" /> for the <see cref="VToken" />
    /// </summary>
    public ObjectIdentifierType ObjectIdentifierType { get; set; }

    /// <summary>
    /// If the identifier is a reference to Ontology object, this will be the type of that reference
    /// see <see cref="SynoLio.ObjectIdentifierType" />
    /// </summary>
    public ObjectIdentifierType ReferenceIdentifierType { get; set; }

    /// <summary>
    /// Hides the inherited Type property only when accessed through a VToken reference. Code
    /// holding the token as IToken or CommonToken still reads the base Type. Both constructors set
    /// this to the same type passed to the base, so the two agree until the base Type is changed
    /// afterwards.
    /// </summary>
    public new int TokenType { get; }

    /// <summary>
    /// A separate index from the inherited TokenIndex. It is never set by the constructors, so it
    /// stays 0 until assigned.
    /// </summary>
    public int VTokenIndex { get; set; }

    /// <summary>
    /// A <see cref="VToken" /> may be defined in a context from which to gather ontology information.
    /// When the token's ModelTreeNode is set, and the ModelTreeNode is of type 
    /// <see cref="IOntologicalContext"/>, the ModelTreeNode may also be referenced
    /// here.
    /// </summary>
    public IModelTreeNode ModelTreeContext { get; set; }

    /// <summary>
    /// This property will be set to true if ModelTreeNode is the current <see cref="VToken" />
    /// context or one of the ancestors of the current <see cref="VToken" /> context, as
    /// defined by the <see cref="VentityParser" />'s <c>context</c> property
    /// </summary>
    public Boolean IsBaseContext { get; set; }

    #endregion

    #region Instance constructors

    /// <summary>
    /// Tokens start as recognized. Code producing tokens the scanner did not identify must clear
    /// IsRecognized afterwards.
    /// </summary>
    public VToken(int type, string text) : base(type, text)
    {
        IsRecognized = true;
        TokenType = type;
    }

    /// <summary>
    /// The source pair and the start and stop offsets go unchanged to CommonToken.
    /// </summary>
    public VToken(Tuple<ITokenSource, ICharStream> source, int type, int channel, int start, int stop) : base(source,
        type, channel, start, stop)
    {
        IsRecognized = true;
        TokenType = type;
    }

    #endregion

    #region public functions

    /// <summary>
    /// String representation of a <see cref="VToken" />. Prepends information about whether or not it has been identified using ontological
    /// computing and what type the identifier is.
    /// </summary>
    /// <returns>string representation of a <see cref="VToken" /></returns>
    public override string ToString()
    {

        // The reference kind and the model-tree links are left out of this text. Two tokens that
        // differ only in those fields print the same.
        return string.Format("VToken : \"{0}\" {1} recognized, is of type {2} {3}.",
            Text,
            IsRecognized? "is" : "is not",
            ObjectIdentifierType, TokenTypeString(TokenType));
    }

    #endregion

    /// <summary>
    /// Gives a readable name only for the listed parser token types. Any other type falls back to
    /// its numeric value, so 42 becomes "42".
    /// </summary>
    private string TokenTypeString(int tokentype)
    {
        switch (tokentype)
        {
            case VentityParser.IF2: return "IF2";
            case VentityParser.OPENPAREN: return "OPENPAREN";
            case VentityParser.CLOSEPAREN: return "CLOSEPAREN";
            case VentityParser.OPENBRACE: return "OPENBRACE";
            case VentityParser.CLOSEBRACE: return "CLOSEBRACE";
            case VentityParser.OPENBRACKET: return "OPENBRACKET";
            case VentityParser.CLOSEBRACKET: return "CLOSEBRACKET";
            case VentityParser.DOT: return "DOT";
            case VentityParser.ELSE2: return "ELSE2";
            case VentityParser.WS: return "WS";
            case VentityParser.COMMA: return "COMMA";
            case VentityParser.DOUBLE: return "DOUBLE";
            default:
                return tokentype.ToString();
        }
    }

}
