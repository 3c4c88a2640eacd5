/*
 * Exception for a failed model run, carrying the given message.
 */
using System;
using SynoLio.Model;

namespace VE_RuntimeManager
{
    public class ModelRunException : Exception
    {
        public ModelRunException(IRuntimeModel model, string msg) : base(msg)
        {

        }
    }
}
