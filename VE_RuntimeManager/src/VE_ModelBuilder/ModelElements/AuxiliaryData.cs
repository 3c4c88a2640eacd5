/*
 * Holds an auxiliary variable's expression text and runtime-constant flag. HowMuch reads as "0"
 * when unset or empty, and VarName is derived by NamingService when Name is set.
 */
using GarveRo;
using SynoLio.Naming;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class AuxiliaryData : BaseData
    {
        private string m_howMuch = string.Empty;

        public AuxiliaryData()
        {
        }

        private const string DEFAULT_HOW_MUCH = "0";
        public string HowMuch
        {
            get { return string.IsNullOrEmpty(m_howMuch) ? DEFAULT_HOW_MUCH : m_howMuch; }
            set { m_howMuch = value; }
        }

        public bool IsRuntimeConstant { get; set; }

        protected override void SetVarName()
        {
            m_varName = NamingService.RuntimeVarNameFromDesignTimeName(m_name);
        }

        public override string ToString()
        {
            return "AuxiliaryData : [" + Name + "/" + VarName + "], computed as " + HowMuch;
        }

    }
}
