using System.Collections.Generic;
using System.Reflection;
using SynoLio;
using SynoLio.Model;

namespace VE_RuntimeManager.VE_ModelBuilder
{
    /// <summary>
    /// The compiled code of one model: its assembly and globals, or the compiler's errors.
    /// </summary>
    public class ModelAssembly
    {
        public string Source { get; set; }
        public Assembly CompiledAssembly { get; set; }
        public VentityRuntimeGlobalsBase VentityRuntimeGlobals { get; set; }
        public List<VModelCompileError> Errors { get; } = new List<VModelCompileError>();
    }

    /// <summary>
    /// A compiler message on the generated code of a model, with the model item whose fragment
    /// stands on the failing line.
    /// </summary>
    public class VModelCompileError : VModelError
    {
        public VModelCompileError(string compilerMessage, object sourceObject, int line) : base(VErrorStatus.Error)
        {
            CompilerMessage = compilerMessage;
            SourceObject = sourceObject;
            Line = line;
        }

        public string CompilerMessage { get; }
        public object SourceObject { get; }
        public int Line { get; }

        public override string SourceDescription => "Compile " + ((SourceObject as IModelTreeNode)?.Lineage ?? "line " + Line);
        public override string ErrorDescription => CompilerMessage;
    }
}
