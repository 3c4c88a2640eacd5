/*
 * Sorts each ObjectIdentifierType value into one of five ObjectIdentifierCategory groups
 * (Function, Variable, ModelObjects, Collections or Other) with a single switch that reads nothing
 * but its argument. It is often chained after ModelTreeNodeType.ToObjectIdentifierType, so a tree
 * node's category follows from that mapping: an Aggregate node becomes Variable and so lands in
 * the Variable category.
 */
using System;


namespace SynoLio
{
    public static class ObjectIdentifierTypeMethods
    {
        /// <summary>
        /// Any value not listed falls to Other, including Model and Unknown, which
        /// ToObjectIdentifierType returns. A Model tree node therefore classifies as Other.
        /// </summary>
        public static ObjectIdentifierCategory ToCategory(this ObjectIdentifierType oit)  
        {
            // A new enum value with no case here drops silently into Other, with no exception,
            // unlike ToObjectIdentifierType, which throws.
            switch (oit)
            {
                // The Function group holds the named function kinds, the keyword forms such as
                // KeywordLag and KeywordStep, and LookupTable. MACRO, which ToObjectIdentifierType
                // returns for a Macro node, is therefore a function here.
                case ObjectIdentifierType.Logarithmic:
                case ObjectIdentifierType.Comparison:
                case ObjectIdentifierType.Numerical:
                case ObjectIdentifierType.NewFunction:
                case ObjectIdentifierType.Trigonometric:
                case ObjectIdentifierType.UnknownFunction:
                case ObjectIdentifierType.LookupFunction:
                case ObjectIdentifierType.FunctionAggregation:
                case ObjectIdentifierType.StringFunction:
                case ObjectIdentifierType.Random:
                case ObjectIdentifierType.MACRO:
                case ObjectIdentifierType.TimeFunction:
                case ObjectIdentifierType.DynamicFunction:
                case ObjectIdentifierType.LookupFunctionCall:
                case ObjectIdentifierType.GetCategory:
                case ObjectIdentifierType.BooleanFunction:
                case ObjectIdentifierType.KeywordLag:
                case ObjectIdentifierType.KeywordLookup:
                case ObjectIdentifierType.KeywordMacro:
                case ObjectIdentifierType.KeywordRandom:
                case ObjectIdentifierType.KeywordStep:
                case ObjectIdentifierType.LookupTable:
                    return ObjectIdentifierCategory.Function;

                // The plain and the Model-prefixed variable and reference kinds all count as
                // variables, as does NewIdentifier.
                case ObjectIdentifierType.Variable:
                case ObjectIdentifierType.ReferencedVariable:
                case ObjectIdentifierType.Reference:
                case ObjectIdentifierType.ModelVariable:
                case ObjectIdentifierType.ModelReferencedVariable:
                case ObjectIdentifierType.ModelReference:
                case ObjectIdentifierType.NewIdentifier:
                // Constant and the attribute forms count as variables.
                case ObjectIdentifierType.Constant:
                case ObjectIdentifierType.Attribute:
                case ObjectIdentifierType.ReferencedAttribute:
                    return ObjectIdentifierCategory.Variable;
                // Trigger counts as a model object here. ToObjectIdentifierType maps a Trigger
                // tree node to Variable instead, so that node ends up in the Variable category.
                case ObjectIdentifierType.Action:
                case ObjectIdentifierType.Entity:
                case ObjectIdentifierType.Trigger:
                    return ObjectIdentifierCategory.ModelObjects;
                // Conditional is grouped with the collection kinds, not with the functions.
                case ObjectIdentifierType.Conditional:
                case ObjectIdentifierType.Collection:
                case ObjectIdentifierType.ReferencedCollection:
                case ObjectIdentifierType.CollectionVariable:
                    return ObjectIdentifierCategory.Collections;
                default:
                   return ObjectIdentifierCategory.Other;
            }
        }
    }
}
