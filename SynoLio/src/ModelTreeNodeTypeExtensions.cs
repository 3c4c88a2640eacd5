using System; 
using System.Linq;
using System.Text.RegularExpressions;

namespace SynoLio
{
    /// <summary>
    /// Extension methods for the ModelTreeNodeType enum
    /// </summary>
    public static class ModelTreeNodeTypeExtensions
    {
        /// <summary>
        /// Breaks a ModelTreeNodeType in to it's components Eg. "Data" -> "Data", "EntityType" -> "Entity Type "
        /// </summary>
        public static string GetDisplayName(this ModelTreeNodeType type)
        {
            switch (type)
            {
                // These override the split. Plot shows as "Chart" and RichText as "Text", and the
                // Multi types gain a hyphen that the split would not add.
                case ModelTreeNodeType.Plot:
                    return "Chart";
                case ModelTreeNodeType.MultiSlider:
                    return "Multi-Slider";
                case ModelTreeNodeType.MultiChart:
                    return "Multi-Chart";
                case ModelTreeNodeType.Component:
                    return "Component";
                case ModelTreeNodeType.RichText:
                    return "Text";
                default:
                    // Inserts a space before each capital that follows a non-space character, so
                    // "EntityType" gives "Entity Type" and "TableFunction" gives "Table Function".
                    // A run of capitals splits at every letter.
                    return String.Join(" ", Regex.Split(type.ToString(), @"(?<=\S)(?=[A-Z])"));
            }
        }

        /// <summary>
        /// Returns all ModelTreeNodeTypes which are reasonable to check validity or serialize.
        /// </summary>
        public static bool IsACapsuleType(this ModelTreeNodeType type)
        {
            //These were the types whose elaborator does a check for IsInvalid, or Macros which are the same, but weren't checked
            return type == ModelTreeNodeType.EntityType || type == ModelTreeNodeType.Model
                    || type == ModelTreeNodeType.Collection || type == ModelTreeNodeType.Component || type == ModelTreeNodeType.Macro
                    || type == ModelTreeNodeType.Action;

            //The following types all are eligible for validity check, but we weren't checking them, since they can't really be invalid. The following were excluded from the original check: Trigger, Slider, Button, Text, Picture, RichText, Picture, VisualizationViewer, MultiSlider, MultiChart, Plot, ModelMap, All Variables Types, VisualizationMapping, VisualizationDefinition
        }

        /// <summary>
        /// Every node type must be listed, because anything else throws
        /// ArgumentOutOfRangeException. A new enum value needs a case here.
        /// </summary>
        public static ObjectIdentifierType ToObjectIdentifierType(this ModelTreeNodeType type)
        {

            switch (type)
            {
                case ModelTreeNodeType.Model:
                    return ObjectIdentifierType.Model;
                case ModelTreeNodeType.EntityType:
                    return ObjectIdentifierType.Entity;
                case ModelTreeNodeType.Action:
                    return ObjectIdentifierType.Action;
                case ModelTreeNodeType.Collection:
                    return ObjectIdentifierType.Collection;
                case ModelTreeNodeType.Reference:
                    return ObjectIdentifierType.Reference;
                case ModelTreeNodeType.Attribute:
                    return ObjectIdentifierType.Attribute;
                case ModelTreeNodeType.Aggregate:
                case ModelTreeNodeType.Auxiliary:
                case ModelTreeNodeType.Stock:
                case ModelTreeNodeType.Flow:
                case ModelTreeNodeType.Data:
                    return ObjectIdentifierType.Variable;
                // TableFunction maps to LookupFunction, which ToCategory files under Function,
                // even though IsAVariableType counts it as a variable.
                case ModelTreeNodeType.TableFunction:
                    return ObjectIdentifierType.LookupFunction;
                // A Trigger node maps to Variable, not to ObjectIdentifierType.Trigger.
                case ModelTreeNodeType.Trigger:
                    return ObjectIdentifierType.Variable;
                case ModelTreeNodeType.Macro:
                    return ObjectIdentifierType.MACRO;
                case ModelTreeNodeType.Diagram:
                case ModelTreeNodeType.ModelMap:
                case ModelTreeNodeType.Component:
                case ModelTreeNodeType.Plot:
                case ModelTreeNodeType.Button:
                case ModelTreeNodeType.Slider:
                case ModelTreeNodeType.MultiSlider:
                case ModelTreeNodeType.MultiChart:
                case ModelTreeNodeType.Image:
                case ModelTreeNodeType.RichText:
                case ModelTreeNodeType.VisualizationDefinition:
                case ModelTreeNodeType.VisualizationMapping:
                case ModelTreeNodeType.VisualizationViewer:
                    // Display and layout nodes have no identifier type of their own.
                    return ObjectIdentifierType.Unknown;
            }

            throw new ArgumentOutOfRangeException("type");
        }

        public static bool IsAVariableType(this ModelTreeNodeType type)
        {

            // The same kinds that ToObjectIdentifierType maps to Variable, plus TableFunction.
            // Trigger is excluded.
            switch (type)
            {
                case ModelTreeNodeType.Aggregate:
                case ModelTreeNodeType.Auxiliary:
                case ModelTreeNodeType.Stock:
                case ModelTreeNodeType.Flow:
                case ModelTreeNodeType.Data:
                case ModelTreeNodeType.TableFunction:
                    return true;
            }

            return false;
        }

        public static bool IsAControlType(this ModelTreeNodeType type)
        {
            // Image is a control here but not a capsule type, and Trigger is neither.
            switch (type)
            {
                case ModelTreeNodeType.Button:
                case ModelTreeNodeType.MultiSlider:
                case ModelTreeNodeType.Image:
                case ModelTreeNodeType.MultiChart:
                case ModelTreeNodeType.Plot:
                case ModelTreeNodeType.RichText:
                case ModelTreeNodeType.Slider:
                    return true;
            }

            return false;
        }


    }



}
