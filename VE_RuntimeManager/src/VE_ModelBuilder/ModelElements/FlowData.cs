/*
 * Holds one flow's rate expression and the From and To link texts for its two ends. HowMuch reads
 * as the default when unset, and ToString shows "cloud" for a missing end.
 */
using GarveRo;
using SynoLio.Naming;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class FlowData : BaseData
    {
        private string m_howMuch = string.Empty;

        public FlowData()
        {
            From = null;
            To = null;
            HowMuch = null;
        }

        public LinkData From { get; set; }
        public LinkData To { get; set; }

        public bool IsConstant { get; set; }

        public bool IsLiteralConstant { get; set; }

        public string HowMuch
        {
            get { return string.IsNullOrEmpty(m_howMuch) ? DEFAULT_HOW_MUCH : m_howMuch; }
            set { m_howMuch = value; }
        }


        /// <summary>
        /// Read on every HowMuch get, so assigning it changes the default for all FlowData objects.
        /// </summary>
        public static string DEFAULT_HOW_MUCH = "0";

        protected override void SetVarName()
        {
            m_varName = NamingService.RuntimeVarNameFromDesignTimeName(m_name);
        }

        public override string ToString()
        {
            return "FlowData : [" + Name + "/" + VarName
                   + "] of " + HowMuch + " from " + (From == null ? "cloud" : From.LinkContent)
                   + " to " + (To == null ? "cloud" : To.LinkContent);
        }
    }
}
