using SynoLio.Naming;
using GarveRo;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class StockData : BaseData
    {
        #region Fields (2) 

        /// <summary>
        /// Stays at its default until InitialValue is set. The parameterless constructor sets it to
        /// null.
        /// </summary>
        private string m_initialValue = string.Empty;

        public static string DEFAULT_INITIAL_VALUE = "0";

        #endregion Fields

        #region Constructors (3) 
        public StockData()
        {
            InitialValue = null;
        }

        public StockData(Variable variable)
        {
            MyVariable = variable;
        }

        #endregion Constructors

        #region Properties (2) 

        /// <summary>
        /// Returns "" for both null and empty, so callers and ToString never see null.
        /// </summary>
        public string InitialValue
        {
            get
            {
                if (string.IsNullOrEmpty(m_initialValue))
                {
                    return "";
                }
                return m_initialValue;
            }
            set
            {
                m_initialValue = value;
            }
        }

        /// <summary>
        /// Name and VarName are read from MyVariable, which must be a ModelTreeNodeDefault. The
        /// m_name and m_varName fields are not used by these getters.
        /// </summary>
        public override string VarName
        {
            get
            {
                 
                    return ((ModelTreeNodeDefault)MyVariable).RuntimeName;
                
            }
        }

        public override string Name
        {
            get
            {
               
                    return ((ModelTreeNodeDefault)MyVariable).Name;
               
            }
        }
 
        #endregion Properties 

        #region Methods (3) 

        // Public Methods (2) 

        /// <summary>
        /// Sets the name to be used at runtime when the CRunnable is created.
        /// In effect, the VarName gives the name that is used for the field in the CRunnable class.
        /// </summary>
        protected override void SetVarName()
        {
            // Writes m_varName, but the VarName override above reads from MyVariable instead.
            m_varName = NamingService.RuntimeVarNameFromDesignTimeName(m_name);
        }

        /// <summary>
        /// Returns a string that textually displays the member's Name, VarName,
        /// and initial value.
        /// </summary>
        /// <returns>A string that textually describes the StockData.</returns>
        public override string ToString()
        {
            string retval = "StockData : ["
                            + Name + "/" + VarName + "], initially "
                            + InitialValue;
            return retval;
        }


        #endregion Methods
    }
}
