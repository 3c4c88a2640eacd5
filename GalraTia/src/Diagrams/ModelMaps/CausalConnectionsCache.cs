using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using GarveRo;

namespace GalraTia.Diagrams.ModelMaps
{
    /// <summary>
    /// This utility class retains information about the causal connections between all causal elements in the model
    /// to other causal elements.
    /// </summary>
    internal class CausalConnectionsCache
    {
        /// <summary>
        /// Single shared instance; it is cleared and rebuilt per model, and is not thread-safe.
        /// </summary>
        public static readonly CausalConnectionsCache Instance = new CausalConnectionsCache();

        /// <summary>
        /// True if the respective collections have been prepared for the current sessions's model.
        /// </summary>
        public bool IsPopulated
        {
            get;
            private set;
        }

        /// <summary>
        /// Maps an effect capsule to the set of other capsules that cause it.
        /// </summary>
        public Dictionary<Capsule, HashSet<Capsule>> CausalItemOwnersByCapsule
        {
            get;
        }

        /// <summary>
        /// Maps an effect capsule to the causal items from other capsules that affect it.
        /// </summary>
        public Dictionary<Capsule, HashSet<ICausalTreeNode>> CausalItemsByCapsule
        {
            get;
        }

        private CausalConnectionsCache()
        {
            CausalItemOwnersByCapsule = new Dictionary<Capsule, HashSet<Capsule>>();
            CausalItemsByCapsule = new Dictionary<Capsule, HashSet<ICausalTreeNode>>();
            Clear();
        }

        public void Clear()
        {
            CausalItemOwnersByCapsule.Clear();
            CausalItemsByCapsule.Clear();
            IsPopulated = false;
        }

        /// <summary>
        /// Yields (cause, effect) pairs; a capsule with no external causes yields nothing.
        /// </summary>
        public IEnumerable<Tuple<Capsule, Capsule>> GetCausalCapsulePairs()
        {
            foreach (var toCapsule in CausalItemOwnersByCapsule.Keys)
            {
                foreach (var fromCapsule in CausalItemOwnersByCapsule[toCapsule])
                {
                    yield return Tuple.Create(fromCapsule, toCapsule);
                }
            }
        }

        public void Repopulate(Model model)
        {
            CausalItemOwnersByCapsule.Clear();
            CausalItemsByCapsule.Clear();

            // Add an entry in the owners list for each capsule which in turn can have internal causal items.
            foreach (var c in model.AllCapsules)
            {
                // Only the capsules a model map shows are tracked: entity types, collections and
                // actions; causes in any other capsule type are left out.
                switch (c.TargetTreeNodeType)
                {
                    case ModelTreeNodeType.EntityType:
                    case ModelTreeNodeType.Collection:
                    case ModelTreeNodeType.Action:
                        CausalItemOwnersByCapsule.Add(c, new HashSet<Capsule>());
                        CausalItemsByCapsule.Add(c, new HashSet<ICausalTreeNode>());
                        break;
                }
            }

            // Go through each owner's variables, attributes and triggers (and, for actions, their causal nodes,
            // action triggers and surrogates), collecting the capsules and items of all causes from other capsules.
            foreach (var ownerCapsule in CausalItemOwnersByCapsule.Keys)
            {
                var causeCapsuleSet = CausalItemOwnersByCapsule[ownerCapsule];
                var causalItemSet = CausalItemsByCapsule[ownerCapsule];

                foreach (var variable in ownerCapsule.AllVariables) // loop over all variables
                {
                    foreach (var cause in variable.AllCauses) // loop over all causes
                    {
                        var myCausalElement = cause.MyCausalElement;
                        var causeCapsule = myCausalElement?.Parent as Capsule; // get the parent Capsule of the causal element
                        // Self-references, elements with no parent capsule, and built-in variables
                        // are not counted as causes.
                        if (causeCapsule != ownerCapsule && causeCapsule != null && !(myCausalElement is Variable builtInVar && builtInVar.IsBuiltIn))
                        {
                            causeCapsuleSet.Add(causeCapsule); // keep accumulating causal parent capsule references! they are definitely causes
                            causalItemSet.Add(myCausalElement);
                        }
                    }
                }

                foreach (var attribute in ownerCapsule.AllAttributes) // loop over all attributes
                {
                    foreach (var cause in attribute.AllCauses) // loop over all causes
                    {
                        var myCausalElement = cause.MyCausalElement;
                        var causeCapsule = myCausalElement?.Parent as Capsule; // get the parent Capsule of the element-of-expression making up this effect
                        if (causeCapsule != ownerCapsule && causeCapsule != null)
                        {
                            causeCapsuleSet.Add(causeCapsule); // keep accumulating causal parent capsule references! they are definitely causes
                            causalItemSet.Add(myCausalElement);
                        }
                    }
                }

                foreach (var trigger in ownerCapsule.AllTriggers) // loop over all triggers
                {
                    foreach (var cause in trigger.AllCauses) // loop over all causes
                    {
                        var myCausalElement = cause.MyCausalElement;
                        var causeCapsule = myCausalElement?.Parent as Capsule; // get the parent Capsule of the element-of-expression making up this effect
                        if (causeCapsule != ownerCapsule && causeCapsule != null) // exclude self references
                        {
                            causeCapsuleSet.Add(causeCapsule); // keep accumulating causal parent capsule references! they are definitely causes
                            causalItemSet.Add(myCausalElement);
                        }
                    }
                }

                if (ownerCapsule is VAction action)
                {
                    // Actions can have ActionCausalNodes...
                    foreach (var actionCausalNode in action.ActionCausalNodes.Values)
                    {
                        foreach (var cause in actionCausalNode.AllCauses) // loop over all causes for this ActionCausalNode
                        {
                            var myCausalElement = cause.MyCausalElement;
                            var causeCapsule = myCausalElement?.Parent as Capsule; // get the parent Capsule of the element-of-expression making up this effect
                            // When the cause is itself a collection or action, that capsule counts
                            // as the cause, not its parent.
                            var myCausalElementType = myCausalElement?.TargetTreeNodeType;
                            if (myCausalElementType == ModelTreeNodeType.Collection || myCausalElementType == ModelTreeNodeType.Action)
                            {
                                causeCapsule = myCausalElement as Capsule;
                            }
                            if (causeCapsule != action && causeCapsule != null)
                            {
                                if (!(myCausalElement is Variable myCausalVariable && myCausalVariable.IsBuiltIn))
                                {
                                    causeCapsuleSet.Add(causeCapsule); // keep accumulating causal parent capsule references! they are definitely causes
                                    causalItemSet.Add(myCausalElement);
                                }
                            }
                        }
                    }

                    // Actions can have Action Triggers...
                    foreach (var cause in ((Capsule)action).AllCauses) // loop over all causes
                    {
                        var trigger = cause.MyCausalElement as Trigger; // only causes set by Action Triggers are collected here
                        if (trigger != null)
                        {
                            // Action-trigger causes get no self or null filtering, so the action's
                            // own capsule or a null entry can be added.
                            var causeCapsule = (trigger.Parent as Capsule);
                            causeCapsuleSet.Add(causeCapsule); // keep accumulating causal parent capsule references! they are definitely causes
                            causalItemSet.Add(trigger);
                        }
                    }

                    // Finally, look for Surrogate Causal Items in this Capsule definition...
                    foreach (var surrogateCausalItem in action.AllSurrogates)
                    {
                        // Register this action as a cause of each surrogate's secondary capsule, and the surrogate as one of its causal items.
                        if (((ModelTreeNodeDefault)surrogateCausalItem).SecondaryTreeNode is Capsule secondaryCapsule)
                        {
                            // Adding to another owner's sets while looping over the Keys is
                            // allowed because the dictionary's keys are not changed.
                            CausalItemOwnersByCapsule.TryGetValue(secondaryCapsule, out var myCausers);
                            CausalItemsByCapsule.TryGetValue(secondaryCapsule, out var myCausees);
                            // It is certainly possible that the secondaryCapsule could contain no Causal_Items and therefore would have
                            // no presence in the lists consulted above.
                            if (myCausers != null && myCausees != null)
                            {
                                myCausers.Add(action);
                                myCausees.Add((ICausalTreeNode)surrogateCausalItem);
                            }
                        }
                    }
                }
            }

            // Set only after the rebuild finishes; an exception leaves the previous flag value and
            // partly filled sets.
            IsPopulated = true;
        }
    }
}
