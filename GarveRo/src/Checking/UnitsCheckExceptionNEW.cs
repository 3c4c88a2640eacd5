using System;

namespace GarveRo.Checking
{
    /// <summary>
    /// Custom exception type used by the new unit-check framework.
    /// </summary>
    public class UnitsCheckExceptionNEW : Exception
    {
        /// <summary>
        /// The message becomes Exception.Message; InnerException is left null.
        /// </summary>
        public UnitsCheckExceptionNEW(string message)
            : base(message)
        { }
    }
}
