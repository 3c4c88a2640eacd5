using SynoLio;
using SynoLio.Naming;
using VE_RuntimeManager.VE_ModelBuilder;
using GarveRo;
using GarveRo.Adapter;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    //-------------------------------------------------------------------------------------
    /// <summary>
    /// Entity Type, Entity Super Type, or Master list name
    /// </summary>
    public abstract class TypeBaseData : BaseData
    {

        /// <summary>
        /// Read once from settings when the type is first used. Later settings changes do not
        /// affect it.
        /// </summary>
        public readonly static string GENERATED_CODE_NAMESPACE = 
            ModelBuilderSettings.Settings.CodeGenerationSettings.DefaultNamespace;

        /// <summary>
        /// If an Entity type E1 declares a SubtypeOf another entity type E0, then the Parent is E0
        /// </summary>
        public TypeBaseData Parent { get; set; }

        /// <summary>
        /// The user-specified name  of the type, e.g., "Agent" for a class sugar named 'Agent'
        /// </summary>
        public override string Name {
            get => m_name;
            // Setting Name always recomputes the var name, so the two stay in step.
            set { m_name = value; SetVarName(); }
        }

        private string m_runtimeTypeName;
        public string RuntimeTypeName
        {
            get => m_runtimeTypeName;
            set => m_runtimeTypeName = value;
        }
    }
}
