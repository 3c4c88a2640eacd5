namespace GarveRo
{
   /// <summary>
   /// Kinds of change to a capsule item.
   /// </summary>
   public enum CapsuleItemChange
   {
      ExpresionRegeneration,
      ItemRename,
      ItemAdd
   }

   /// <summary>
   /// Capsule processing categories.
   /// </summary>
   public enum CapsuleProcessingType
   {
      Entity,
      SingularEntity,
      MainCollection,
      SubCollection,
      Action
   }

   /// <summary>
   /// Status of a node's causal references.
   /// </summary>
   public enum CausalReferencesStatus
   {
      Unsafe,
      Safe,
      None
   }
   public enum NodeTypes
   {
      Aggregate,
      Attribute,
      Auxiliary,
      Cloud,
      Data,
      Flow,
      Diagram,
      Label,
      Note,
      Plot,
      Stock,
      TableFunction,
      Reference,
      Trigger,
      RichText,
      Button,
      Image,
      Slider,
      MultiSlider,
      MultiChart,
      EntityType,
      Action,
      Collection,
      // Kinds the style sheets and the diagram edits name.
      ProcEntryExit, JoinPseudostate, NoteNode, DOp, AssociationName, CD, Proc, BranchPseudostate, COp,
      CSubtype, Hierarchy, TransPoint, PaoPr, ImageNode, TransActivityMessage, ModelEntitySubgraph,
      // A chart definition's node, which the diagram window floats apart from plot nodes.
      Chart,
      // Kinds the diagram view's paste names, which this model's diagrams do not hold.
      AuxDynamic, Schedule, Converter, Variable, Link
   }
   /// <summary>
   /// How a cause is linked to its use.
   /// </summary>
   public enum CausalType
   {
      Information,
      InFlow,
      OutFlow,
      InformationSource
   }

   public enum LinkTypes
   {
      Flow,
      Information,
      Unknown,
      Initial,
      Documentation,
      Invalid,
      Association,
      Error,
      // Kinds the style sheets and the diagram edits name.
      RuleInvocation, AssociationNameMulti, ParentChildMulti, Trace, CDMemberPoint, SpecifierRelation, ME_Data,
      // Kinds the diagram window draws: a flow pipe with its valve, the valve's in and out ends, a label's and a note's link.
      FlowDirection, InflowValve, OutflowValve, Label, ThoughtLink, UniArrow
   }

   /// <summary>
   /// Calculation safety categories.
   /// </summary>
   public enum SafeCalculation
   {
      Unsafe,
      Constant,
      StocksOrRandom,
      Safe1,
      Safe2,
      NoInputs
   }

}
