using System.Collections.Generic;
using System.Linq;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;


namespace GalraTia.Undoable
{
    /// <summary>
    /// Creates a collection under an entity type, copying chosen key attributes from the parent and
    /// adding mapping attributes, a Count output and an empty Main diagram.
    /// </summary>
    public class NewCollectionOp : UndoableOperation
    {
        private readonly CapsuleTag _parentTag;
        private readonly string _collectionName;
        private readonly IEnumerable<string> _keyAttributeNames;
        private readonly IEnumerable<string> _mappingAttributeNames;

        public NewCollectionOp(ModelDocument modelDoc, CapsuleTag parentTag, string collectionName,
                IEnumerable<string> keyAttributeNames, IEnumerable<string> mappingAttributeNames): base(modelDoc)
        {
            _parentTag = parentTag;
            _collectionName = collectionName;
            // The caller's sequences are copied so later changes to them do not alter what a redo
            // creates; null means no attributes.
            _keyAttributeNames = keyAttributeNames != null ? new List<string>(keyAttributeNames) : Enumerable.Empty<string>();
            _mappingAttributeNames = mappingAttributeNames != null ? new List<string>(mappingAttributeNames) : Enumerable.Empty<string>();
        }

        public override string Description => "Create " + _collectionName;

        public override bool ShouldCheckUnits => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(_parentTag);

            // Create the collection and its attributes (key and mapping)
            VCollection collection = new VCollection(_collectionName, _parentTag);
            collection.BaseType = parent.Name;
            // Add the key attributes
            foreach (string attrName in _keyAttributeNames)
            {
                // Each key name must exist on the parent; its base type also decides whether a
                // reference to that entity type is added.
                VAttribute baseCollAttr = parent.GetAttribute(attrName);
                collection.AddItem(new VAttribute(attrName, baseCollAttr.BaseTypeName, true, false, null, null));
                if (!string.IsNullOrEmpty(baseCollAttr.BaseTypeName))
                {
                    Capsule referencedType = ModelDoc.ModelObj.EntityTypeByName(baseCollAttr.BaseTypeName);
                    collection.AddItem(new VReference(attrName, referencedType));
                }
            }

            // Add the mapping attributes
            foreach (string attrName in _mappingAttributeNames)
            {
                VAttribute newCollAttr = new VAttribute(attrName, null, true, false, null, null) {IsMappingAttribute = true};
                collection.AddItem(newCollAttr);
            }
            // Define the built-in "Count" output attribute automatically
            AuxiliaryVariable countVar = new AuxiliaryVariable("Count")
                {
                    Units = "dmnl",
                    Description = "Built-in variable. Reports the number of entities of this type existing at the end of each time slice."
                };
            collection.AddItem(countVar);

            // Create an empty diagram
            Diagram mainDiagram = new Diagram("Main");
            collection.AddItem(mainDiagram);

            // Set up the collection keys
            collection.SetAttributeKeys();

            parent.AddItem(collection);

            // Determine the affected tree items
            List<IModelTreeNode> treeItemsAffected = collection.GetAllDescendants().ToList();
            treeItemsAffected.Add(collection);

            // Do model checking on the affected items
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItems(treeItemsAffected);
            }

            // Return a change description so that other model doc componenets "wake up" and redo their processing
            return treeItemsAffected
                .Select(item => (IModelChangeDescriptor)ModelChangeDescriptor.NewForModelItemCreated(item.ToLocator())).ToList();
        }


        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // Locate the collection
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(_parentTag);
            VCollection collection = parent.GetCollection(_collectionName);

            // Determine the affected tree items
            List<IModelTreeNode> treeItemsAffected = collection.GetAllDescendants().ToList();
            treeItemsAffected.Add(collection);


            // Find targets of the undo operation before we unmount the collection
            List<IModelChangeDescriptor> retVal = treeItemsAffected
                .Select(item => (IModelChangeDescriptor) ModelChangeDescriptor.NewForUndoModelItemCreated(item.ToLocator())).ToList();
      

            // Remove any potential model errors from this collection prior to unmounting it from the Entity type
            ModelDoc.ModelObj.MyModelChecker.RemoveErrorsForMany(treeItemsAffected);

            // Disconnect the collection from its parent
            parent.RemoveCollection(_collectionName);

            return retVal;
        }
    }
}
