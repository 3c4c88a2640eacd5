//=================================================

using SynoLio;
using VenUtils;
using VentityGlobals;

namespace GarveRo.Checking
{
    //=========================================================================================================================
    public class VModelDefinitionError : VModelError
    {
        //---------------------------------------------------------------------------------------------------------------------
        public enum Kind { Unspecified, BadKeyAttributeCount, DiagramLinkMismatch, Units }
        //---------------------------------------------------------------------------------------------------------------------
        public Kind ErrorType { get; private set; }
        /// <summary>
        /// This is the tree node that the error is reported on. It must be non-null, because the
        /// constructor reads its type and name.
        /// </summary>
        public IModelTreeNode SourceItem { get; private set; }

        /// <summary>
        /// Both description strings are computed once in the constructor and exposed through the
        /// overrides below.
        /// </summary>
        private readonly string _sourceDescription;
        private readonly string _errorDescription;

        //---------------------------------------------------------------------------------------------------------------------
        public VModelDefinitionError (VErrorStatus severity, string messageText, IModelTreeNode sourceItem, Kind errorType = Kind.Unspecified) : base(severity)
        {
            // ErrorType is Kind.Unspecified when the caller passes none.
            SourceItem = sourceItem;
            ErrorType = errorType;

            // The source text is fixed here as the node type's name passed through
            // CamelCaseToPhrase, followed by the node's name in double quotes, so renaming the
            // node later does not change it.
            _sourceDescription = (sourceItem.TargetTreeNodeType).ToString().CamelCaseToPhrase() + " \"" + sourceItem.Name + "\"";
            // The message text is kept exactly as given and becomes the ErrorDescription.
            _errorDescription = messageText;
        }
        //---------------------------------------------------------------------------------------------------------------------
        public override string SourceDescription
        {
            // Both overrides return the strings captured at construction.
            get { return _sourceDescription; }
        }
        //---------------------------------------------------------------------------------------------------------------------
        public override string ErrorDescription
        {
            get { return _errorDescription; }
        }
    };
    //=========================================================================================================================
    public class VOrphanedDiagramNodeError : VModelDefinitionError
    {
        //---------------------------------------------------------------------------------------------------------------------
        public int NodePartID { get; }
        //---------------------------------------------------------------------------------------------------------------------
        private static string MakeDescription(Node node)
        {
            // The message names the node by FullNameWithReference and its NodeType, as in: Node
            // "<ref>" has no underlying <type> in the model, where <type> is the NodeType text
            // after CamelCaseToPhrase.
            string partRef = node.FullNameWithReference();
            string nodeType = node.NodeType.ToString().CamelCaseToPhrase();

            return "Node \"" + partRef + "\" has no underlying " + nodeType + " in the model";
        }
        //---------------------------------------------------------------------------------------------------------------------
        public VOrphanedDiagramNodeError(Diagram sourceDiagram, Node node) : 
                 base(VErrorStatus.Inform, MakeDescription(node), sourceDiagram, Kind.Unspecified)
        {
            // Only the node's PartID is kept, not the Node object. The diagram is the SourceItem,
            // reported at Inform severity with Kind.Unspecified, and SourceDiagram casts it back
            // with as.
            NodePartID = node.PartID;
        }
        //---------------------------------------------------------------------------------------------------------------------
        public Diagram SourceDiagram { get { return SourceItem as Diagram; } }
        //---------------------------------------------------------------------------------------------------------------------
    };
    //=========================================================================================================================
    public class VRunConfigError : VModelError
    {
        //---------------------------------------------------------------------------------------------------------------------
        public override string SourceDescription { get { return _sourceDescription; } }
        //---------------------------------------------------------------------------------------------------------------------
        public override string ErrorDescription { get { return _errorDescription; } }
        //---------------------------------------------------------------------------------------------------------------------
        private readonly string _sourceDescription;
        /// <summary>
        /// Run configuration errors made for a config have Warn severity; none has a model tree
        /// node as its source.
        /// </summary>
        private readonly string _errorDescription;
        //---------------------------------------------------------------------------------------------------------------------
        public VRunConfigError (string cfgName, string errorDescription) :
                 base (VErrorStatus.Warn)
        {
            // VRunConfigError derives straight from VModelError, so it carries no SourceItem or
            // ErrorType, only text. An error for a single config names that config in quotes, as
            // in Run Configuration "<cfgName>".
            _sourceDescription = "Run Configuration \"" + cfgName + "\"";
            _errorDescription = errorDescription;
        }
        /// <summary>
        /// An error of the run as a whole, of the given severity, not tied to one config.
        /// </summary>
        public VRunConfigError (VErrorStatus severity, string errorDescription) :
                 base (severity)
        {
            // A run-wide error uses the bare label with no config name, and the caller chooses the
            // severity.
            _sourceDescription = "Run Configuration";
            _errorDescription = errorDescription;
        }
        //---------------------------------------------------------------------------------------------------------------------
    };
    //=========================================================================================================================
}
