using SynoLio.Naming;
using GarveRo;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class TableFunctionData : AuxiliaryData
    {
        #region Fields (4) 

        public double[] XValues;
        public double[] YValues;

        private string m_xValuesAsString;
        private string m_yValuesAsString;

        #endregion Fields 

        #region Properties (2 get-only getter) 

        /// <summary>
        /// the expression (to be precise, the array initializer) holding the x values of the lookup
        /// </summary>
        public string XValuesAsString
        {
            get
            {
                
                    // Built on first read and cached. Later changes to XValues are not reflected.
                    // For example, {0, 1.5} gives "new double[]{0,1.5}", and an empty array gives
                    // "new double[]{}".
                    if (m_xValuesAsString == null)
                    {
                        var sb = new System.Text.StringBuilder();
                        sb.Append("new double[]{");
                        foreach (double d in XValues)
                            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", d);
                        m_xValuesAsString = sb.ToString();
                        m_xValuesAsString = m_xValuesAsString.TrimEnd(',');
                        m_xValuesAsString += "}";
                    }
                
                return m_xValuesAsString;
            }
        }

        /// <summary>
        /// the expression (to be precise, the array initializer) holding the y values of the lookup
        /// </summary>
        public string YValuesAsString
        {
            get
            {
                
                    // Built once and cached like XValuesAsString. Later changes to YValues are not
                    // reflected.
                    if (m_yValuesAsString == null)
                    {
                        var sb = new System.Text.StringBuilder();
                        sb.Append("new double[]{");
                        foreach (double d in YValues)
                            sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0},", d);
                        m_yValuesAsString = sb.ToString();
                        m_yValuesAsString = m_yValuesAsString.TrimEnd(',');
                        m_yValuesAsString += "}";
                    }
                
                return m_yValuesAsString;
            }
        }
 
        #endregion Properties 

        #region Methods (1) 

        // Public Methods (1) 

        /// <summary>
        /// Returns a string that textually describes the TableFunctionData and how it is initialized
        /// </summary>
        /// <returns>String describing the member (usually its name)</returns>
        public override string ToString()
        {
            string retval = "TableFunctionData : ["
                            + Name + "/" + VarName + "], with a lookup from "
                            + HowMuch;
            return retval;
        }
        #endregion Methods

    }
}
