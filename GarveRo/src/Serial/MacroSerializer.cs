/*
 * Converts a VUserMacro to an XML element and back, in the same shape as other capsule types: a
 * Properties child, followed by CapsuleSerializer content in the same element. The properties hold
 * the value variable name and the input variable names joined by commas.
 */
using System.Xml.Linq;
using System;

namespace GarveRo.Serial;

internal static class MacroSerializer {
  public static XElement MacroToElement(VUserMacro macro) {
    XElement macroElem = new XElement(Names.Macro_El);
    macroElem.Add(MacroToPropertiesElem(macro));

    CapsuleSerializer.StoreCapsuleInElement(macro, macroElem);

    return macroElem;
  }

  public static VUserMacro MakeMacroFromElement(XElement elem) {
    VUserMacro macro = new VUserMacro("temp");

    XElement propsEl = elem.Element(Names.Properties_El);
    if (propsEl != null) {
      InitMacroFromPropertiesElem(propsEl, macro);
    }

    // Properties are applied first, and capsule initialization then runs on the same macro.
    CapsuleSerializer.InitCapsuleFromElement(elem, macro);

    return macro;
  }

  /// <summary>
  /// create an XML element containing macro properties,
  /// </summary>
  private static XElement MacroToPropertiesElem(VUserMacro macro) {
    XElement propsEl = new XElement(Names.Properties_El);

    // A null or empty name is omitted.
    if (!String.IsNullOrEmpty(macro.ValueVarName)) {
      propsEl.Add(new XElement(Names.MacroValueVar_El, macro.ValueVarName));
    }

    // An empty list writes no element. Names ["a","b"] are written as "a,b", and a name that
    // itself contains a comma reads back as two names.
    if (macro.InputVarNames.Count > 0) {
      string allIn = string.Join(",", macro.InputVarNames);
      propsEl.Add(new XElement(Names.MacroInputVars_El, allIn));
    }

    return propsEl;
  }

  /// <summary>
  /// load macro's properties from a PropertiesEl element
  /// </summary>
  private static void InitMacroFromPropertiesElem(XElement propsEl, VUserMacro macro) {
    if (propsEl.Element(Names.MacroValueVar_El) != null) {
      macro.ValueVarName = (string)propsEl.Element(Names.MacroValueVar_El);
    }

    if (propsEl.Element(Names.MacroInputVars_El) != null) {
      // Splitting "a,b" gives "a" and "b", while empty text gives one empty name. AddRange appends
      // to any names the macro already holds.
      var macroArgArr = ((string)propsEl.Element(Names.MacroInputVars_El)).Split(',');
      macro.InputVarNames.AddRange(macroArgArr);
    }
  }
}
