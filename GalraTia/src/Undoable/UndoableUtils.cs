using GarveRo;
using GarveRo.FunctionImports;
using GarveRo.Macros;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Makes a user macro known to the equation checker's macro templates and to the function
    /// list, or forgets it.
    /// </summary>
    public static class UndoableUtils
    {
        public static void RegisterUserMacro(VUserMacro macro)
        {
            MacroTemplateKeeper.AddUserMacroTemplate(macro);
            FunctionImportManager.Instance.AddUserMacroFuncSpec(macro);
        }

        public static void UnregisterUserMacro(string macroName)
        {
            MacroTemplateKeeper.RemoveUserMacroTemplate(macroName);
            FunctionImportManager.Instance.RemoveUserMacroFuncSpec(macroName);
        }
    }
}
