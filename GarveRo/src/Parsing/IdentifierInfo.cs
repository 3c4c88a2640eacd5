using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo.Parsing
{

    /// <summary>   Structure that holds information about an Identifier that has been found in source text. </summary>

    public class IdentifierInfo
    {
        /// <summary>   Gets or sets the text that make up this identifier. </summary>
        /// 
        /// <value> The text. </value>

        public string Text { get; set; }

        /// <summary>   Gets or sets whether this identifier was/was not recognized by Zenrator. </summary>
        /// 
        /// <value> The identifier type. </value>
            
        public ObjectIdentifierType IdentifierType { get; set; }

        /// <summary>   Gets or sets the character index of the start of this identifier. </summary>
        /// 
        /// <value> The start offset. </value>

        public int IdentifierLocation { get; set; }

        /// <summary>   Gets or sets the context of the associated parsed token. </summary>
        /// 
        /// <value> The context of the token. </value>

        public VentityParser.IdentifierContext IdentifierContext { get; set; }


        /// <summary>
        /// If the expression being evaluated is a secondary Identifier, a reference to the Zenrator primitive it belongs to, such as Model Name
        /// or Capsule Name.
        /// </summary>

        public ObjectIdentifierType ReferenceIdentifierType { get; set; }

            /// <summary>   Initializes a new instance of the IdentifierInfo class. </summary>
            /// 
            /// <param name="name">     The name. </param>
            /// <param name="oit">      The oit. </param>

        public IdentifierInfo(string name, ObjectIdentifierType oit = ObjectIdentifierType.None)
        {
            name = name.Trim();
            // oit defaults to None, and the ParseResults identifier finder replaces it right away
            // with the type the parse context gives.
            IdentifierType = oit;  // Until parsing determines otherwise (which may be immediately in ParseResults ctor), all identifiers are initially classified as unrecognized.
            Text = name;
            // -1 means no location; the identifier finder sets the real start index from the
            // context.
            IdentifierLocation = -1;
        }

        /// <summary>   Gets a value indicating whether this object is a function name. </summary>
        /// 
        /// <value> True if this item represents a function name, false if not. </value>

        public bool IsFunctionName 
        {
            get
            {
                return IdentifierType.ToCategory() == ObjectIdentifierCategory.IsFunctionName;
            }
        }

        /// <summary>   Gets a value indicating whether this object is a look-up table. </summary>
        /// 
        /// <value> True if this instance is a look-up table, false if not. </value>

        public bool IsLookupTable 
        {
            get
            {
                return IdentifierType == ObjectIdentifierType.LookupTable;
            }
        }

        /// <summary>   Gets a value indicating whether this object is a pure collection of data. </summary>
        /// 
        /// <value> True if this instance is pure collection, false if not. </value>

        public bool IsPureCollection
        {
            get
            {
                if ( IdentifierType.ToCategory() == ObjectIdentifierCategory.IsPureCollection)
                {
                    // A capsule self reference shares the pure-collection category but is left out
                    // here on purpose.
                    return !IdentifierType.Equals(ObjectIdentifierType.CapsuleSelfReference);
                }
                return false;
            }
        }

        /// <summary>   Gets a value indicating whether this instance is a reference to another Zenrator object. </summary>
        /// 
        /// <value> True if this object is a reference to another Zenrator object, false if not. </value>

        public bool IsReferencedItem
        {
            get
            {
                return IdentifierType == ObjectIdentifierType.CapsuleReferenceTo && (ReferenceIdentifierType == ObjectIdentifierType.SecondaryEntityReference || ReferenceIdentifierType == ObjectIdentifierType.SecondaryCapsuleReference);
            }
        }

        /// <summary> True if this is recognized, false if not. </summary>

        public bool IsRecognized
        {
            get {
                // This is true when there are no tokens, so an identifier without a context counts
                // as recognized.
                return GetTokens().All(n => n.IsRecognized);
            }
        }

        /// <summary> The model item. </summary>
        
        public IModelTreeNode GetModelItem()
        {
            GetTokens();
            // The last token that has a model node wins, so in a dotted name such as A.B the item
            // for B comes back rather than the one for A.
            var nodes = GetTokens().LastOrDefault(t => t.ModelTreeNode != null);
            return nodes?.ModelTreeNode;
        }

        /// <summary>   Convert this object into a string representation. </summary>
        /// 
        /// <returns>   A string that represents this object. </returns>

        public override string ToString()
        {
            return $"Identifier \"{Text}\" encountered : {(IsRecognized ? "is" : "is not")} recognized, is a(n) {IdentifierType.ToString()}. ";
        }

        /// <summary> Determines whether the specified object is equal to this instance. </summary>
        /// 
        /// <param name="obj">  The object to compare with the current object. </param>
        ///
        /// <returns> True if the specified object is equal to the current object; false otherwise. </returns>
        
        public override bool Equals(object obj)
        {
            if (!(obj is IdentifierInfo iinfo)) return false;
            // Equality uses only text and identifier type, so the same name at two places in the
            // source compares equal.
            return iinfo.Text == Text && iinfo.IdentifierType == IdentifierType;
        }

        /// <summary> Returns the hash code for this instance. </summary>
        ///
        /// <returns> The hash code. </returns>

        public override int GetHashCode()
        {
            // This must stay in step with Equals: only Text and IdentifierType go into the hash.
            return Text.GetHashCode() ^ IdentifierType.GetHashCode();
        }

        /// <summary> Gets a token at a specified character position in the source. </summary>
        ///
        /// <param name="charPosition"> The character position. </param>
        ///
        /// <returns> The token at. </returns>

        public ITokenInfo GetTokenAt(int charPosition)
        {
            if (IdentifierContext != null)
            {
                for (int i = 0; i < IdentifierContext.ChildCount; i++)
                {
                    // This assumes every child payload is a VToken. A child that is not one leaves
                    // null here, and token.Type then throws.
                    var token = IdentifierContext.GetChild(i).Payload as VToken;
                    // The start is widened by one character, so a cursor just before the first
                    // character still matches. Dot tokens are skipped, so a position on a dot
                    // matches nothing.
                    if (token.Type != VentityLexer.DOT && token.StartIndex - 1 <= charPosition && token.StopIndex >= charPosition)
                    {
                        return token;
                    }
                }
            }
            return null;
        }

        /// <summary>   Gets a list of the token infos that make up the text. </summary>
        /// 
        /// <returns>   The tokens. </returns>

        public IEnumerable<ITokenInfo> GetTokens()
        {
            if (IdentifierContext == null)
            {
                yield break;
            }
            int nChildren = IdentifierContext.ChildCount;
            for (int i = 0; i < nChildren; i++)
            {
                // Children whose payload is not a VToken are skipped, unlike TokenArray, which
                // keeps them as null entries.
                if (IdentifierContext.GetChild(i).Payload is VToken token)
                {
                    yield return token;
                }
            }
        }

        /// <summary> Gets the token array. </summary>
        ///
        /// <value> The token array. </value>

        public VToken[] TokenArray
        {
            get
            {
                if (IdentifierContext == null)
                {
                    return null;
                }
                var nChildren = IdentifierContext.ChildCount;
                var retval = new VToken[nChildren];
                for (int i = 0; i < nChildren; i++)
                {
                    // A child that is not a VToken gives a null entry, so the array length always
                    // equals ChildCount.
                    retval[i] = IdentifierContext.GetChild(i).Payload as VToken;
                }
                return retval;
            }
        }
    }
}
