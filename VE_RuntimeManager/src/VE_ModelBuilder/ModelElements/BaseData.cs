/*
 * Base for the model-element data classes. Setting Name stores it and calls the overridable
 * SetVarName hook. VarName calls the same hook lazily while no var name has been derived.
 * Subclasses fill m_varName from m_name; the base hook does nothing, so VarName stays null for
 * plain BaseData.
 */
using SynoLio;
using GarveRo;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    
    public class BaseData
    {
        protected string m_name;
        protected string m_varName;

        public BaseData()
        {
        }

        public BaseData(Variable variable)
        {
            MyVariable = variable;
        }

        public virtual string Name {
            get => m_name;
            set
            {
                m_name = value;
                SetVarName();
            }
        }

        protected virtual void SetVarName()
        {
        }

        protected virtual void Check(System.Collections.Generic.List<VModelRuntimeError> errors, System.Collections.Generic.List<VModelRuntimeError> warnings)
        {
        }

        public virtual string VarName
        {
            get
            {
                if (m_varName == null)
                {
                    SetVarName();
                }

                return m_varName;
            }
        }

        public Variable MyVariable { get; set; }
    }
}
