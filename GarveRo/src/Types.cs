namespace GarveRo
{
   public enum ActionSequenceStatus
   {
      Set,
      Constant,
      None
   }

   public enum ActionSortTypes
   {
      None,
      Ascending,
      Descending,
      Random,
      RandomWeighted
   }
   /// <summary>
   /// The Implemented attribute marks which action types are implemented; Delete and GetEntity are
   /// marked false.
   /// </summary>
   public enum ActionTypes
   {
      [SynoLio.Utils.Implemented(true)]
      None,
      [SynoLio.Utils.Implemented(true)]
      Create,
      [SynoLio.Utils.Implemented(false)]
      Delete,
      [SynoLio.Utils.Implemented(true)]
      SelfDelete,
      [SynoLio.Utils.Implemented(false)]
      GetEntity,
      [SynoLio.Utils.Implemented(true)]
      Command,
      // The run manager's name for an action that processes the entities of a list (a collection).
      // Declared before ProcessList so that ToString gives "ProcessList" on Mono too.
      [SynoLio.Utils.Implemented(true)]
      ProcessCollection = ProcessList,
      [SynoLio.Utils.Implemented(true)]
      ProcessList = 6,
      [SynoLio.Utils.Implemented(true)]
      Allocate,
      [SynoLio.Utils.Implemented(true)]
      Market,
   }
   public enum VisualizationType
   {
      XYVisualizationMapping,
      XYSizeVisualizationMapping,
      GeoLocationVisualizationMapping,
      GeoCitiesVisualizationMapping
   }

   /// <summary>
   /// Code optimization status of a variable.
   /// </summary>
   public enum CodeOptimizationStatus
   {
      Initialized,
      LiteralConstant,
      TableFunction,
      Singleton,
      Count,
      Data,
      Safe,
      None
   }
}
