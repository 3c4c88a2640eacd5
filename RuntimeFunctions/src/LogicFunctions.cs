using SynoLio;

namespace VentityRuntimeFunctions
{
    /// <summary>
    /// Conditions and entity tests named by CodeGenerator.VisitFunction and the .mdl import.
    /// </summary>
    public static class LogicFunctions
    {
        /// <summary>
        /// CodeGenerator turns IfThenElse into an inline conditional expression, so generated code
        /// does not call this method; it is declared so the name (written by the .mdl import for
        /// "IF THEN ELSE") is a known function.
        /// </summary>
        [VentityFuncSpec("IfThenElse", "Returns thenValue when the condition holds, elseValue otherwise.", "IfThenElse(condition, thenValue, elseValue)", ObjectIdentifierType.BooleanFunction, 3, 3)]
        public static double IfThenElse(bool condition, double thenValue, double elseValue)
        {
            return condition ? thenValue : elseValue;
        }

        /// <summary>
        /// CodeGenerator passes the entity itself (".CheckEntity" in place of the attribute value),
        /// and the call stands as a condition, so it returns bool.
        /// </summary>
        [VentityFuncSpec("IsNull", "True when the reference or attribute has no entity.", "IsNull(reference)", ObjectIdentifierType.BooleanFunction, 1, 1)]
        public static bool IsNull(object entity)
        {
            return entity == null;
        }

        /// <summary>
        /// CodeGenerator passes the referred entity (".referredtoentity" in place of the attribute
        /// value).
        /// </summary>
        [VentityFuncSpec("IsActive", "True when the reference refers to an entity.", "IsActive(reference)", ObjectIdentifierType.BooleanFunction, 1, 1)]
        public static bool IsActive(object entity)
        {
            return entity != null;
        }

        /// <summary>
        /// Written by the .mdl import for "ACTIVE INITIAL". During the run the value is the active
        /// expression; the initial expression only serves to start the model.
        /// </summary>
        [VentityFuncSpec("ActiveInitial", "Returns the active value during the run; initialValue is the value used to start the model.", "ActiveInitial(activeValue, initialValue)", ObjectIdentifierType.DynamicFunction, 2, 2)]
        public static double ActiveInitial(double activeValue, double initialValue)
        {
            return activeValue;
        }
    }
}
