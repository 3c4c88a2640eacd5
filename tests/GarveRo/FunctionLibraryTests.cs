/*
 * Checks the shared function catalogue: built-in functions map to compilable C# names and can be
 * invoked, user macros can be added and removed again, and autocomplete prototypes carry their
 * identifier kind. A second test builds the catalogue in another application domain while the
 * current folder points elsewhere, to show that finding library functions does not depend on that
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using GarveRo;
using GarveRo.FunctionImports;
using SynoLio;
using Xunit;

namespace Tests.GarveRo
{
    // With the runs: it moves the current folder, where a run's compile then looks for its libraries.
    [Collection("Runs")]
    public class FunctionLibraryTests
    {
        [Fact]
        public void CallableFunctionsAndUserMacrosAreListedWithPrototypes()
        {
            var functions = FunctionImportManager.Instance;
            var macro = new VUserMacro("Double It");
            macro.InputVarNames.Add("x");

            // Instance is shared by the whole process, so the macro added here is removed in
            // finally to keep other tests from seeing it.
            functions.AddUserMacroFuncSpec(macro);
            try
            {
                Assert.Equal("System.Math.Sqrt", functions.GetVentityMethod("Sqrt").CompilableName);
                Assert.Equal("VentityRuntimeFunctions.TimeFunctions.Step", functions.GetVentityMethod("Step").CompilableName);
                Assert.Equal(3.0, functions.GetVentityMethod("Step").Invoke(12.0, 3.0, 10.0));
                Assert.Equal(-1.0, functions.GetVentityMethod("Sign").Invoke(-3.0));
                Assert.Equal(ObjectIdentifierType.KeywordRandom, functions.GetVentityMethod("Random_Normal").ObjectIdentifierType);
                Assert.Contains(functions.FunctionAutoComplete, p => p.StartsWith("Max("));
                // An autocomplete entry is the prototype followed by "?" and the numeric
                // identifier kind; user macros and the built-in SMOOTH are both marked as macros.
                Assert.Contains("Double It(x)?" + (int)ObjectIdentifierType.KeywordMacro, functions.FunctionAutoComplete);
                Assert.Contains("SMOOTH(Input, DelayTime)?" + (int)ObjectIdentifierType.KeywordMacro, functions.FunctionAutoComplete);
                // An unknown name yields null rather than an exception.
                Assert.Null(functions.GetVentityMethod("NoSuchFunction"));
            }
            finally
            {
                functions.RemoveUserMacroFuncSpec("Double It");
            }
            Assert.False(functions.IsAFunction("Double It"));
        }

        [Fact]
        public void LibraryFunctionsAreFoundWhenStartedFromAnotherFolder()
        {
            // A fresh application domain builds its own function list while the current folder
            // is elsewhere.
            var folder = Environment.CurrentDirectory;
            var domain = AppDomain.CreateDomain("elsewhere", null, AppDomain.CurrentDomain.SetupInformation);
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                // The callback reports back through the domain's data slot, since DoCallBack
                // returns nothing.
                domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("step", FunctionImportManager.Instance.GetVentityMethod("Step") != null));
                Assert.True((bool)domain.GetData("step"));
            }
            finally
            {
                Environment.CurrentDirectory = folder;
                AppDomain.Unload(domain);
            }
        }
    }
}
