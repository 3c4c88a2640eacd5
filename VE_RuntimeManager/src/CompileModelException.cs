using System;
using System.Collections.Generic;
using System.Linq;
using VE_RuntimeManager.VE_ModelBuilder;

namespace VE_RuntimeManager
{
    public class CompileModelException : Exception
    {
        public IEnumerable<VModelCompileError> CompilerErrors 
        { get
            {
                var CompilerErrors = new List<VModelCompileError>();
                if (_assembly == null) return CompilerErrors;
                // Warnings about unused declarations are dropped; everything else counts as an
                // error.
                foreach (VModelCompileError error in _assembly.Errors)
                {
                    //Filter out warnings about object declared but never used
                    //pollution filter, if string contains the annoying message, strip it off!
                    if (!error.CompilerMessage.Contains("is declared but never used"))
                    {
                        CompilerErrors.Add(error);
                    }
                }

                return CompilerErrors;
            } 
        }

        private readonly string _cmpmessage;
        private readonly ModelAssembly _assembly;
        public CompileModelException(ModelAssembly assembly) : base("Failed to build model from provided specifications.")
        {
            _assembly = assembly;
            // With no assembly the message falls back to a generic text; with an assembly but no
            // errors it stays null and Message is just the base text.
            if (_assembly == null)
                _cmpmessage = "Unknown error compiling the model";
            else if (_assembly.Errors.Any())
            {
                // The count includes the filtered unused-variable warnings, so it can exceed the
                // number of messages listed.
                string tempmessage = string.Format("Model compilation yielded {0} errors", _assembly.Errors.Count());
                foreach (VModelCompileError error in _assembly.Errors)
                {
                    //Filter out warnings about object declared but never used
                    //pollution filter, if string contains the annoying message, strip it off!
                    if (!error.CompilerMessage.Contains("is declared but never used"))
                    {
                        tempmessage = tempmessage + Environment.NewLine + error.CompilerMessage;
                    }
                }
                this._cmpmessage = tempmessage;
            }
        }
        /// <summary>
        /// The compiler detail is appended straight after the base sentence with no separator.
        /// </summary>
        public override string Message => base.Message + _cmpmessage;
    }
}
