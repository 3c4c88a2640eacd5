using System;
using System.Collections.Generic;
using System.Linq;

namespace VenBaseGlobal
{
   /// <summary>
   /// A variable name of an imported model with the entity type it belongs to: a subscripted
   /// variable "x[a,b]" lives in entity type "a_b", which has the attributes a and b.
   /// </summary>
   public class VarNameWithLocation : IEquatable<VarNameWithLocation>
   {
      public VarNameWithLocation(string varName, string entTypeName, IList<string> attributeList)
      {
         VarName = varName;
         EntTypeName = entTypeName;
         AttributeList = attributeList;
      }

      public string VarName { get; }
      public string EntTypeName { get; }
      public IList<string> AttributeList { get; }

      /// <summary>
      /// "x[a,b!]" gives x in "a_b" with attributes a and b; a name without subscripts belongs to the model.
      /// </summary>
      public static VarNameWithLocation ParseSubscriptedVar(string ident, string modelName)
      {
         var ix = ident.IndexOf('[');
         if (ix < 0)
            return new VarNameWithLocation(ident.Trim(), modelName, new List<string>());
         var subscripts = ident.Substring(ix + 1).TrimEnd().TrimEnd(']').Replace("!", "").Split(',').Select(s => s.Trim()).ToList();
         return new VarNameWithLocation(ident.Substring(0, ix).Trim(), string.Join("_", subscripts), subscripts);
      }

      /// <summary>
      /// "T.x" gives x in entity type T; a plain name is in entTypeName.
      /// </summary>
      public static VarNameWithLocation ParseReferencedVar(string name, string entTypeName)
      {
         var ix = name.LastIndexOf('.');
         return ix < 0 ? new VarNameWithLocation(name.Trim(), entTypeName, new List<string>()) :
            new VarNameWithLocation(name.Substring(ix + 1).Trim(), name.Substring(0, ix).Trim(), new List<string>());
      }

      public bool Equals(VarNameWithLocation other) => other != null && VarName == other.VarName && EntTypeName == other.EntTypeName;
      public override bool Equals(object obj) => Equals(obj as VarNameWithLocation);
      public override int GetHashCode() => (VarName ?? "").GetHashCode() ^ (EntTypeName ?? "").GetHashCode() * 31;
   }
}
