/*
 * Maps between model item types and diagram node types through one static table filled once in the
 * static constructor. The forward lookups use the dictionary key directly. The reverse lookups
 * scan the values, which works because each NodeTypes value appears against only one key.
 * Node.IsForModelItem calls HasCorrespondingModelItemType before ToModelItemType, so the throwing
 * path is not reached there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo;


public static class NodeTypesUtils
{
    private static readonly Dictionary<ModelTreeNodeType, NodeTypes> _itemTypeToNodeType;
    /// <summary>
    /// Dictionary.Add throws on a repeated key, so each ModelTreeNodeType may be listed only once
    /// or the type fails to initialise.
    /// </summary>
    static NodeTypesUtils()
    {
        _itemTypeToNodeType = new Dictionary<ModelTreeNodeType, NodeTypes>();
        _itemTypeToNodeType.Add(ModelTreeNodeType.Aggregate, NodeTypes.Aggregate);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Attribute, NodeTypes.Attribute);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Auxiliary, NodeTypes.Auxiliary);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Data, NodeTypes.Data);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Diagram, NodeTypes.Diagram);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Flow, NodeTypes.Flow);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Plot, NodeTypes.Plot);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Reference, NodeTypes.Reference);
        _itemTypeToNodeType.Add(ModelTreeNodeType.RichText, NodeTypes.RichText);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Button, NodeTypes.Button);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Slider, NodeTypes.Slider);
        _itemTypeToNodeType.Add(ModelTreeNodeType.MultiSlider, NodeTypes.MultiSlider);
        _itemTypeToNodeType.Add(ModelTreeNodeType.MultiChart, NodeTypes.MultiChart);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Image, NodeTypes.Image);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Stock, NodeTypes.Stock);
        _itemTypeToNodeType.Add(ModelTreeNodeType.TableFunction, NodeTypes.TableFunction);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Trigger, NodeTypes.Trigger);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Action, NodeTypes.Action);
        _itemTypeToNodeType.Add(ModelTreeNodeType.EntityType, NodeTypes.EntityType);
        _itemTypeToNodeType.Add(ModelTreeNodeType.Collection, NodeTypes.Collection);
    }

    public static bool HasValueForModelItemType(ModelTreeNodeType modelTreeNodeType)
    {
        return _itemTypeToNodeType.ContainsKey(modelTreeNodeType);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unmapped type, so call HasValueForModelItemType first.
    /// </summary>
    public static NodeTypes FromModelItemType(ModelTreeNodeType modelTreeNodeType)
    {
        return _itemTypeToNodeType[modelTreeNodeType];
    }

    public static bool HasCorrespondingModelItemType(this NodeTypes self)
    {
        // Linear scan over all twenty mapped values.
        return _itemTypeToNodeType.Values.Contains(self);
    }

    /// <summary>
    /// Returns the key of the first entry whose value matches, and throws ArgumentException when no
    /// entry matches.
    /// </summary>
    public static ModelTreeNodeType ToModelItemType(this NodeTypes self)
    {
        foreach (var pair in _itemTypeToNodeType)
        {
            if (pair.Value == self)
                return pair.Key;
        }

        throw new ArgumentException("No ModelTreeNodeType value corresponds to NodeTypes." + self.ToString());
    }
}
