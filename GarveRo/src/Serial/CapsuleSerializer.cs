/*
 * Converts a Capsule and everything it holds to and from LINQ to XML elements.
 * StoreCapsuleInElement writes one container element per kind of item into an element the caller
 * supplies. InitCapsuleFromElement reads those containers back into a capsule the caller has
 * already constructed. Each item kind is handled by a private ToElement / Make...FromElement pair
 * here, or by another serializer class for charts, rich text, buttons, images, sliders,
 * multisliders, multicharts, diagrams and actions. Collections are nested capsules, so both
 * directions recurse into them, and item sections with nothing in them are left out on write and
 * treated as empty on read.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using VenUtils;
using VenUtils.ExtensionMethods;
using GarveRo.Charting;
using SynoLio;
using SynoLio.Variables;

namespace GarveRo.Serial
{
    ///<summary>
    /// Serializer for serializing capsule data - used for files and transfering data between client and server
    /// For XML element and attribute names, use the Names class, not some other random string.
    /// </summary>
    static class CapsuleSerializer
    {

        /// <summary>
        /// Writes the capsule into topElem, which may already hold content; a Properties child
        /// already present is reused rather than duplicated. Each item kind goes into its own
        /// container, and a container is added only when it ends up with at least one child,
        /// because XElement.IsEmpty is true for an element with no content. Collections recurse
        /// through this same method, so nested collections produce nested elements to any depth.
        /// </summary>
        static public void StoreCapsuleInElement(Capsule capsule, XElement topElem)
        {
            // LINQ to XML throws InvalidOperationException when an attribute with the same name is
            // added twice, so topElem must not already carry a Name attribute.
            topElem.Add(new XAttribute(Names.Name_At, capsule.Name));
            XElement propsElem = topElem.Element(Names.Properties_El);
            if (propsElem == null)
            {
                propsElem = new XElement(Names.Properties_El);
                topElem.Add(propsElem);
            }
            // A null or empty description is not written; on reading, the absent element gives a
            // null description.
            if (!string.IsNullOrEmpty(capsule.Description))
                propsElem.Add(new XElement(Names.Description_El, capsule.Description));

            // Component Inclusions
            if (capsule.AllComponentInclusions.Any())
            {
                // Component inclusions appear only when AllComponentInclusions has at least one
                // entry, and each entry holds just its Id, ComponentName and Prefix attributes.
                var inclusionsElem = new XElement(Names.ComponentInclusions_El);
                foreach (var compIncl in capsule.AllComponentInclusions)
                    inclusionsElem.Add(ComponentInclusionToElement(compIncl));
                topElem.Add(inclusionsElem);
            }

            // Attributes
            var attrsElem = new XElement(Names.Attributes_El);
            // Every attribute is written with no macro filter, one Attribute element each, built
            // by AttributeToElement.
            foreach (var attribute in capsule.AllAttributes)
                attrsElem.Add(AttributeToElement(attribute));
            if (!attrsElem.IsEmpty)
                topElem.Add(attrsElem);

            // Auxiliaries
            var auxsElem = new XElement(Names.Auxiliaries_El);
            // OfType matches AuxiliaryVariable and any subclass of it; auxiliaries flagged
            // IsMacroVariable are left out, so InitCapsuleFromElement has nothing to restore them
            // from.
            foreach (AuxiliaryVariable auxVar in capsule.AllVariables.OfType<AuxiliaryVariable>())
                if (!auxVar.IsMacroVariable)
                    auxsElem.Add(AuxiliaryToElement(auxVar));
            if (!auxsElem.IsEmpty)
                topElem.Add(auxsElem);

            // Aggregates
            var aggsElem = new XElement(Names.Aggregates_El);
            // Aggregates have no IsMacroVariable test here, so every aggregate is written.
            foreach (AggregateVariable aggVar in capsule.AllVariables.OfType<AggregateVariable>())
                aggsElem.Add(AggregateToElement(aggVar));
            if (!aggsElem.IsEmpty)
                topElem.Add(aggsElem);

            // DataVariables
            var dataVarsElem = new XElement(Names.DataVars_El);
            // Each DataVariable becomes one element holding its interpolation method, input
            // variable name, units and description.
            foreach (DataVariable dataVar in capsule.AllVariables.OfType<DataVariable>())
                dataVarsElem.Add(DataVarToElement(dataVar));
            if (!dataVarsElem.IsEmpty)
                topElem.Add(dataVarsElem);

            // Shared Lookup Functions (table functions with no data or slot lookup type)
            var funcsElem = new XElement(Names.TableFunctions_El);
            // Table functions are written with separate UnitsIn and UnitsOut elements, which is
            // one of the two unit layouts MakeTableFunctionFromElement accepts.
            foreach (TableFunction funcVar in capsule.AllVariables.OfType<TableFunction>())
                funcsElem.Add(TableFunctionToElement(funcVar));
            if (!funcsElem.IsEmpty)
                topElem.Add(funcsElem);

            // Stocks
            var stocksElem = new XElement(Names.Stocks_El);
            // As with auxiliaries, stocks marked IsMacroVariable are skipped.
            foreach (StockVariable stockVar in capsule.AllVariables.OfType<StockVariable>())
                if (!stockVar.IsMacroVariable)
                    stocksElem.Add(StockToElement(stockVar));
            if (!stocksElem.IsEmpty)
                topElem.Add(stocksElem);

            // Flows
            var flowsElem = new XElement(Names.Flows_El);
            // Flows follow the same macro filter as stocks and auxiliaries.
            foreach (FlowVariable flowVar in capsule.AllVariables.OfType<FlowVariable>())
                if (!flowVar.IsMacroVariable)
                    flowsElem.Add(FlowToElement(flowVar));
            if (!flowsElem.IsEmpty)
                topElem.Add(flowsElem);

            // Charts
            var chartsElem = new XElement(Names.Charts_El);
            // Charts, rich text, buttons, images, sliders, multisliders and multicharts are
            // converted by their own serializer classes without filtering; this method only groups
            // their elements under one container per kind.
            foreach (VChartDefinition chart in capsule.AllCharts)
                chartsElem.Add(ChartSerializer.ChartToElement(chart));
            if (!chartsElem.IsEmpty)
                topElem.Add(chartsElem);

            // Rtfs
            var rtfsElem = new XElement(Names.Rtfs_El);
            foreach (VRichText rtf in capsule.AllRichTexts)
                rtfsElem.Add(RichTextSerializer.ToElement(rtf));
            if (!rtfsElem.IsEmpty)
                topElem.Add(rtfsElem);

            // Buttons
            var buttonsElem = new XElement(Names.Buttons_El);
            foreach (VButton button in capsule.AllButtons)
                buttonsElem.Add(ButtonSerializer.ToElement(button));
            if (!buttonsElem.IsEmpty)
                topElem.Add(buttonsElem);

            // Images
            var imagesElem = new XElement(Names.Images_El);
            foreach (VImage image in capsule.AllImages)
                imagesElem.Add(ImageSerializer.ToElement(image));
            if (!imagesElem.IsEmpty)
                topElem.Add(imagesElem);

            // Sliders
            var slidersElem = new XElement(Names.Sliders_El);
            foreach (VSlider slider in capsule.AllSliders)
                slidersElem.Add(SliderSerializer.ToElement(slider));
            if (!slidersElem.IsEmpty)
                topElem.Add(slidersElem);

            // Multisliders
            var multislidersElem = new XElement(Names.MultiSliders_El);
            foreach (VMultiSlider slider in capsule.AllMultiSliders)
                multislidersElem.Add(MultiSliderSerializer.ToElement(slider));
            if (!multislidersElem.IsEmpty)
                topElem.Add(multislidersElem);

            // Multi charts
            var multichartsElem = new XElement(Names.Multicharts_El);
            foreach (VMultiChart slider in capsule.AllMulticharts)
                multichartsElem.Add(MultichartSerializer.ToElement(slider));
            if (!multichartsElem.IsEmpty)
                topElem.Add(multichartsElem);

            // Diagrams
            var diagramsElem = new XElement(Names.Diagrams_El);
            // Each diagram is converted by DiagramSerializer.DiagramToElement into one element
            // under the Diagrams container.
            foreach (Diagram diag in capsule.AllDiagrams)
                diagramsElem.Add(DiagramSerializer.DiagramToElement(diag));
            if (!diagramsElem.IsEmpty)
                topElem.Add(diagramsElem);

            // References
            var refsElem = new XElement(Names.References_El);
            // References are written for any capsule, while InitCapsuleFromElement reads them back
            // only when the capsule's CanHaveReferences is true.
            foreach (VReference reference in capsule.AllReferences)
                refsElem.Add(ReferenceToElement(reference));
            if (!refsElem.IsEmpty)
                topElem.Add(refsElem);

            // Triggers
            var triggersElem = new XElement(Names.Triggers_El);
            // TriggerToElement keeps each trigger's sequence number, condition, time, schedule,
            // action reference and trigger-variable flag.
            foreach (Trigger trigger in capsule.AllTriggers)
                triggersElem.Add(TriggerToElement(trigger));
            if (!triggersElem.IsEmpty)
                topElem.Add(triggersElem);

            // If it's a model, entity type, or group,  Collections
            if (capsule.CanHaveCollections)
            {
                // The whole Collections section is written only for capsules whose
                // CanHaveCollections is true.
                var collectionsElem = new XElement(Names.Collections_El);
                foreach (VCollection coll in capsule.AllCollections)
                {
                    // Each collection gets a fresh Collection element. Its base type and optional
                    // companion entity type are added first as child elements, then the recursive
                    // call adds the collection's own Name attribute, Properties and sections to
                    // the same element. Because collElem is new, the Name attribute cannot collide
                    // with an existing one.
                    var collElem = new XElement(Names.Collection_El);
                    collElem.Add(new XElement(Names.CollBaseType_El, coll.BaseType));
                    if (!string.IsNullOrEmpty(coll.CompanionEntityType))
                        collElem.Add(new XElement(Names.CollCompanion_El, coll.CompanionEntityType));
                    StoreCapsuleInElement(coll, collElem);    // Recursion!
                    collectionsElem.Add(collElem);
                }
                if (!collectionsElem.IsEmpty)
                    topElem.Add(collectionsElem);
            }

            // If it's a model or an entity type or group --  Actions 
            if (capsule.CanHaveActions)
            {
                // Actions are written only when CanHaveActions is true, one element per action
                // built by ActionSerializer.
                var actionsElem = new XElement(Names.Actions_El);
                foreach (VAction action in capsule.AllActions)
                    actionsElem.Add(ActionSerializer.ActionToElement(action));
                if (!actionsElem.IsEmpty)
                    topElem.Add(actionsElem);
            }
        }

        /// <summary>
        /// Fills a capsule the caller has already created, using its MyTag to decide which special
        /// cases apply. Items are added through AddItem, and cause links between variables are not
        /// rebuilt here, as the section comments note. A missing section is skipped, but a missing
        /// Name attribute on topElem or on any item element makes the .Value access throw.
        /// </summary>
        static public void InitCapsuleFromElement(XElement topElem, Capsule capsule)
        {
            // Name is required: Attribute returns null when it is absent, and the .Value access
            // then throws NullReferenceException.
            capsule.Name = topElem.Attribute(Names.Name_At).Value;
            var propsElem = topElem.Element(Names.Properties_El);
            if (propsElem != null)
            {
                // The explicit string cast yields null when the Description element is missing, so
                // loading a capsule stored without a description clears any description set before
                // loading.
                capsule.Description = (string)propsElem.Element(Names.Description_El);
            }

            // Attributes
            var attrsElem = topElem.Element(Names.Attributes_El);
            if (attrsElem != null)
                foreach (var attrElem in attrsElem.Elements(Names.Attribute_El))
                {
                    // An attribute whose name equals, case-sensitively, the name of an existing
                    // child is skipped. The cast to IHasName requires every child to implement it,
                    // or InvalidCastException is thrown. When the name is new, the element is
                    // parsed a second time, and that second object is the one added.
                    VAttribute attr = MakeAttributeFromElement(attrElem);
                    if (capsule.Children.FirstOrDefault(n => ((IHasName)n).Name.Equals(attr.Name)) == null)
                    capsule.AddItem(MakeAttributeFromElement(attrElem));
                }
            // Runs only for entity-type and attribute target types, and only after the attribute
            // loop, so it sees every attribute loaded from the element.
            if (capsule.MyTag.TargetType == ModelTreeNodeType.ENTITY_TYPE || capsule.MyTag.TargetType == ModelTreeNodeType.ATTRIBUTE)
                capsule.SetAttributeKeys();
            // Now that we have just about all modeling elements, we should be able to do the entity requirements
            var requirementsElem = topElem.Element(Names.ComponentInclusions_El);
            if (requirementsElem != null)
                foreach (var compInclElem in requirementsElem.Elements(Names.ComponentInclusion_El))
                {
                    // Each ComponentInclusion element must carry Id, ComponentName and Prefix
                    // attributes; MakeComponentInclusionFromElement reads them with .Value and
                    // throws if any of them is missing.
                    capsule.AddComponentInclusion(MakeComponentInclusionFromElement(compInclElem));
                }

            // Auxiliaries -- Only do calcausalities later, after ALL variables are loaded. Ditto with aggregates!
            var auxsElem = topElem.Element(Names.Auxiliaries_El);
            if (auxsElem != null)
            {
                foreach (var auxElem in auxsElem.Elements(Names.Auxiliary_El))
                    capsule.AddItem(MakeAuxiliaryFromElement(auxElem));
                // If it was the model, make sure noise seed and time step are there
                if (capsule.MyTag.TargetName == "Model")   
                {
                    // Runs only for the capsule whose TargetName is exactly Model, and only when
                    // an Auxiliaries section exists. If no stored auxiliary is named Noise Seed
                    // (exact, case-sensitive match), one is created as a constant with equation
                    // text -1 and empty units. The null-conditional operators make an element
                    // without a Name attribute count as not being Noise Seed. If the element has
                    // no Auxiliaries section at all, neither this step nor the Time Step flag
                    // runs.
                    if (auxsElem.Elements(Names.Auxiliary_El).All(e => e?.Attribute(Names.Name_At)?.Value != "Noise Seed"))
                    {
                        var noiseSeedElem = new AuxiliaryVariable("Noise Seed");
                        noiseSeedElem.IsConstant = true;
                        noiseSeedElem.EquationText = "-1";
                        noiseSeedElem.Units = "";
                        capsule.AddItem(noiseSeedElem);
                    }
                    // Time Step is looked up after the auxiliaries are added, so a stored Time
                    // Step auxiliary can be found and marked as the model's time step variable;
                    // when none exists, nothing is flagged.
                    var timeStepVar = capsule.GetVariable("Time Step");
                    if (timeStepVar != null)
                        timeStepVar.IsModelTimeStepVariable = true;
                }
            }

            // Aggregates -- Only do calcausalities later, after all variables are loaded
            var aggsElem = topElem.Element(Names.Aggregates_El);
            // MakeAggregateFromElement fills only name, units, description, function, target and
            // the four expression texts.
            if (aggsElem != null)
                foreach (var aggElem in aggsElem.Elements(Names.Aggregate_El))
                    capsule.AddItem(MakeAggregateFromElement(aggElem));

            // Data Variables
            var dataVarsElem = topElem.Element(Names.DataVars_El);
            // Data variables are built by MakeDataVarFromElement, which falls back to raw
            // interpolation when the stored method cannot be parsed.
            if (dataVarsElem != null)
                foreach (var dVarElem in dataVarsElem.Elements(Names.DataVar_El))
                    capsule.AddItem(MakeDataVarFromElement(dVarElem));

            // Shared Lookup Functions (TableFunctions with no data or slot type)
            var sharedSlotsElem = topElem.Element(Names.TableFunctions_El);
            // Table functions accept either a single comma-separated Units element or separate
            // UnitsIn and UnitsOut elements; see MakeTableFunctionFromElement.
            if (sharedSlotsElem != null)
                foreach (var funcElem in sharedSlotsElem.Elements(Names.TableFunction_El))
                    capsule.AddItem(MakeTableFunctionFromElement(funcElem));

            // Stocks -- Only do calcausalities later, after ALL variables (particularly flows) are loaded!
            var stocksElem = topElem.Element(Names.Stocks_El);
            if (stocksElem != null)
                foreach (var stockElem in stocksElem.Elements(Names.Stock_El))
                    capsule.AddItem(MakeStockFromElement(stockElem));

            // Flow -- Only do calcausalities later, after ALL variables are loaded!
            var flowsElem = topElem.Element(Names.Flows_El);
            if (flowsElem != null)
                foreach (var flowElem in flowsElem.Elements(Names.Flow_El))
                    capsule.AddItem(MakeFlowFromElement(flowElem));

            // Charts
            var chartsElem = topElem.Element(Names.Charts_El);
            // Charts are built with the capsule's tag, while rich text, buttons, images, sliders,
            // multisliders and multicharts are built from their element alone.
            if (chartsElem != null)
                foreach (var chartElem in chartsElem.Elements(Names.Chart_El))
                    capsule.AddItem(ChartSerializer.MakeChartFromElement(chartElem, capsule.MyTag));

            // Rtfs
            var rtfsElem= topElem.Element(Names.Rtfs_El);
            if (rtfsElem != null)
                foreach (var rtfElem in rtfsElem.Elements(Names.Rtf_El))
                    capsule.AddItem(RichTextSerializer.FromElement(rtfElem));

            // Buttons
            var buttonsElem = topElem.Element(Names.Buttons_El);
            if (buttonsElem != null)
                foreach (var button in buttonsElem.Elements(Names.Button_El))
                    capsule.AddItem(ButtonSerializer.FromElement(button));

            // Images
            var imagesElem = topElem.Element(Names.Images_El);
            if (imagesElem != null)
                foreach (var image in imagesElem.Elements(Names.Image_El))
                    capsule.AddItem(ImageSerializer.FromElement(image));

            // Sliders
            var slidersElem = topElem.Element(Names.Sliders_El);
            if (slidersElem != null)
                foreach (var slider in slidersElem.Elements(Names.Slider_El))
                    capsule.AddItem(SliderSerializer.FromElement(slider));

            // Multisliders
            var multisldersElem = topElem.Element(Names.MultiSliders_El);
            if (multisldersElem != null)
                foreach (var slider in multisldersElem.Elements(Names.MultiSlider_El))
                    capsule.AddItem(MultiSliderSerializer.FromElement(slider));

            // Multicharts
            var multichartsElem = topElem.Element(Names.Multicharts_El);
            if (multichartsElem != null)
                foreach (var multichart in multichartsElem.Elements(Names.Multichart_El))
                    capsule.AddItem(MultichartSerializer.FromElement(multichart));

            // Diagrams
            var diagramsElem = topElem.Element(Names.Diagrams_El);
            // MakeDiagramFromElement receives the capsule itself; by this point every variable and
            // display item above has already been added to it.
            if (diagramsElem != null)
                foreach (var diagramElem in diagramsElem.Elements(Names.Diagram_El))
                    capsule.AddItem(DiagramSerializer.MakeDiagramFromElement(diagramElem, capsule));

            // References
            if (capsule.CanHaveReferences)
            {
                // References are read only when CanHaveReferences is true; otherwise a stored
                // References section is ignored.
                var refsElem = topElem.Element(Names.References_El);
                if (refsElem != null)
                    foreach (var refElem in refsElem.Elements(Names.Reference_El))
                        capsule.AddItem(MakeReferenceFromElement(refElem));
            }

            // Triggers
            var triggersElem = topElem.Element(Names.Triggers_El);
            if (triggersElem != null)
                foreach (var trigElem in triggersElem.Elements(Names.Trigger_El))
                    capsule.AddItem(MakeTriggerFromElement(trigElem));

            // Collections
            var collectionsElem = topElem.Element(Names.Collections_El);
            bool isSingularEntity = false;
            // Collections are skipped entirely for an entity type marked IsSingular. The &&
            // short-circuits, so the cast to EntityType happens only when the target type is
            // ENTITY_TYPE, and in that case the capsule must be an EntityType or the cast throws.
            if (capsule.MyTag.TargetType == ModelTreeNodeType.ENTITY_TYPE && ((EntityType)capsule).IsSingular)
                isSingularEntity = true;
            if (collectionsElem != null && !isSingularEntity)
            {
                foreach (var collElem in collectionsElem.Elements(Names.Collection_El))
                {
                    // The placeholder name and the parent's tag serve only for construction. The
                    // recursive call replaces the name from the element's Name attribute and loads
                    // every nested section, including deeper collections.
                    var newColl = new VCollection("temp", capsule.MyTag);
                    InitCapsuleFromElement(collElem, newColl);    // Initialize this one and all its components!
                    // Base type and companion are read after the recursion. The string casts give
                    // null for a missing element, which is the normal case for the companion,
                    // since it is written only when non-empty.
                    newColl.BaseType = (string)collElem.Element(Names.CollBaseType_El);
                    newColl.CompanionEntityType = (string)collElem.Element(Names.CollCompanion_El);
                    RepairCollection(capsule, newColl);     // Might not be a need to call this, but this is a place to compile in repair duties
                    capsule.AddItem(newColl);
                }
            }

            // Actions
            var actionsElem = topElem.Element(Names.Actions_El);
            // Actions are read whenever the section exists, with no CanHaveActions test; each
            // action is built with the capsule's tag.
            if (actionsElem != null)
                foreach (var actnElem in actionsElem.Elements(Names.Action_El))
                    capsule.AddItem(ActionSerializer.MakeActionFromElement(actnElem, capsule.MyTag));
        }
        #region "--- Capsule Saving ----"

        /// <summary>
        /// Makes sure a loaded collection has an auxiliary named Count. If none exists, one is
        /// created with units dmnl and added; if one was loaded, its equation text is cleared.
        /// </summary>
        static void RepairCollection(Capsule parent, VCollection collection)
        {
            var countVar = collection.GetVariable("Count");
            if (countVar == null)
            {
                countVar = new AuxiliaryVariable("Count");
                countVar.Units = "dmnl";     // Can't be empty string, can't be null
                collection.AddItem(countVar);
            }
            else
            {
                // An existing Count variable keeps its name, units and other fields; only
                // EquationText is set to the empty string.
                countVar.EquationText = "";
            }
        }

        /// <summary>
        /// Name is an attribute, and so is FromInclusion when non-empty. IsKey and AutoIncrement
        /// are always written, while base type, description and expression appear only when
        /// non-empty. The four mapping elements are written only for a mapping attribute, and
        /// MakeAttributeFromElement uses the presence of the IsMappingAttribute element to decide
        /// whether to read them.
        /// </summary>
        static XElement AttributeToElement(VAttribute attribute)
        {
            var newElem = new XElement(Names.Attribute_El);
            newElem.Add(new XAttribute(Names.Name_At, attribute.Name));
            if (!String.IsNullOrEmpty(attribute.FromInclusionId))
                newElem.Add(new XAttribute(Names.FromInclusion_At, attribute.FromInclusionId));
            newElem.Add(new XElement(Names.AttrIsKey_El, attribute.IsKey));
            newElem.Add(new XElement(Names.AttrAutoIncrement_El, attribute.AutoIncrement));
            if (!String.IsNullOrEmpty(attribute.BaseTypeName))
                newElem.Add(new XElement(Names.AttrBaseType_El, attribute.BaseTypeName));
            if (!String.IsNullOrEmpty(attribute.Description))
                newElem.Add(new XElement(Names.Description_El, attribute.Description));
            if (!String.IsNullOrEmpty(attribute.EquationText))
                newElem.Add(new XElement(Names.AttrExpression_El, attribute.EquationText));
            if (attribute.IsMappingAttribute)
            {           
                newElem.Add(new XElement(Names.AttrIsMappingAttribute_El, attribute.IsMappingAttribute));
                // MapSubcollection and the two map name expressions are dereferenced for their
                // UserText, so for a mapping attribute all three must be non-null.
                newElem.Add(new XElement(Names.AttrMapSubcollection_El, attribute.MapSubcollection.UserText));
                newElem.Add(new XElement(Names.AttrMapFromKeyAttribute_El, attribute.MapFromKeyAttributeName.UserText));
                newElem.Add(new XElement(Names.AttrMapToAttribute_El, attribute.MapToAttributeName.UserText));
            }
            return newElem;
        }

        /// <summary>
        /// AutoIncrement is read as a nullable bool, so a missing element means false. IsKey is
        /// cast to bool and throws ArgumentNullException when its element is absent;
        /// AttributeToElement always writes both.
        /// </summary>
        static VAttribute MakeAttributeFromElement(XElement elem)
        {
            bool? isAutoIncrement = (bool?)elem.Element(Names.AttrAutoIncrement_El);
            var attr = new VAttribute(elem.Attribute(Names.Name_At).Value, (string)elem.Element(Names.AttrBaseType_El), (bool)elem.Element(Names.AttrIsKey_El), isAutoIncrement.HasValue ? isAutoIncrement.Value : false, 
                                        (string)elem.Element(Names.Description_El), (string)elem.Element(Names.AttrExpression_El));
            // FromInclusion is optional; the string cast gives null when the attribute is absent.
            attr.FromInclusionId = (string)elem.Attribute(Names.FromInclusion_At);
            if (elem.Element(Names.AttrIsMappingAttribute_El) != null)
            {
                attr.IsMappingAttribute = (bool)elem.Element(Names.AttrIsMappingAttribute_El);
                attr.MapSubcollection = new GarveRo.VExpressionText((string)elem.Element(Names.AttrMapSubcollection_El));
                attr.MapFromKeyAttributeName = new GarveRo.VExpressionText((string)elem.Element(Names.AttrMapFromKeyAttribute_El));
                attr.MapToAttributeName = new GarveRo.VExpressionText((string)elem.Element(Names.AttrMapToAttribute_El));
            }
            return attr;
        }

        /// <summary>
        /// Units, equation and description are written only when non-empty, while IsConstant and
        /// the trigger-variable flag are always written as true or false.
        /// </summary>
        static XElement AuxiliaryToElement(AuxiliaryVariable auxVar)
        {
            var newElem = new XElement(Names.Auxiliary_El, new XAttribute(Names.Name_At, auxVar.Name)); // Even though we can't store a macro variable we still need to store the definition.
            if (!String.IsNullOrEmpty(auxVar.FromInclusionId))
                newElem.Add(new XAttribute(Names.FromInclusion_At, auxVar.FromInclusionId));
            if (!String.IsNullOrEmpty(auxVar.Units))
                newElem.Add(new XElement(Names.Units_El, auxVar.Units));
            newElem.Add(new XElement(Names.IsConstant_El, auxVar.IsConstant));
            newElem.Add(new XElement(Names.AuxiliaryIsTriggerVariable, auxVar.IsTriggerVariable));
            if (!String.IsNullOrEmpty(auxVar.EquationText))
                newElem.Add(new XElement(Names.Equation_El, auxVar.EquationText));
            if (!String.IsNullOrEmpty(auxVar.Description))
                newElem.Add(new XElement(Names.Description_El, auxVar.Description));
            // PrimaryEquationCauses becomes a Causes list and AllUses a Uses list, each child
            // built by CausalElement; an empty list produces no element.
            if (auxVar.PrimaryEquationCauses.Count() > 0)
                newElem.Add(CausesToElement(auxVar));
            if (auxVar.AllUses.Count() > 0)
                newElem.Add(UsesToELement(auxVar));

            return newElem;
        }

        /// <summary>
        /// Aggregates store no FromInclusion attribute and no IsConstant flag. The four expression
        /// fields are read through their UserText, so each of those VExpressionText objects must be
        /// non-null, and each is written only when its text is non-empty.
        /// </summary>
        static XElement AggregateToElement(AggregateVariable aggVar)
        {
            var newElem = new XElement(Names.Aggregate_El, new XAttribute(Names.Name_At, aggVar.Name)); // Even though we can't store a macro variable we still need to store the definition.
            if (!String.IsNullOrEmpty(aggVar.Units))
                newElem.Add(new XElement(Names.Units_El, aggVar.Units));
            if (!String.IsNullOrEmpty(aggVar.AggregateFunction))
                newElem.Add(new XElement(Names.AggregateFunction_El, aggVar.AggregateFunction));
            if (!String.IsNullOrEmpty(aggVar.TargetVariableName))
                newElem.Add(new XElement(Names.AggregateTargetVariable_El, aggVar.TargetVariableName));
            if (!String.IsNullOrEmpty(aggVar.NumberRequired.UserText))
                newElem.Add(new XElement(Names.AggregateNumRequired_El, aggVar.NumberRequired.UserText));
            if (!String.IsNullOrEmpty(aggVar.StartOfRange.UserText))
                newElem.Add(new XElement(Names.AggregateStartOfRange_El, aggVar.StartOfRange.UserText));
            if (!String.IsNullOrEmpty(aggVar.EndOfRange.UserText))
                newElem.Add(new XElement(Names.AggregateEndOfRange_El, aggVar.EndOfRange.UserText));
            if (!String.IsNullOrEmpty(aggVar.IfEmptyExpression.UserText))
                newElem.Add(new XElement(Names.AggregateIfEmptyExpr_El, aggVar.IfEmptyExpression.UserText));
            if (!String.IsNullOrEmpty(aggVar.Description))
                newElem.Add(new XElement(Names.Description_El, aggVar.Description));
            if (aggVar.PrimaryEquationCauses.Count > 0)
                newElem.Add(CausesToElement(aggVar));
            if (aggVar.AllUses.Count() > 0)
                newElem.Add(UsesToELement(aggVar));
            return newElem;
        }

        /// <summary>
        /// The interpolation method is always written, as the enum value's name; the other fields
        /// are written only when non-empty.
        /// </summary>
        static XElement DataVarToElement(DataVariable dataVar)
        {
            var newElem = new XElement(Names.DataVar_El, new XAttribute(Names.Name_At, dataVar.Name));
            newElem.Add(new XElement(Names.Interpolation_El, dataVar.InterpolationMethod));
            if (!String.IsNullOrEmpty(dataVar.InputVarName))
                newElem.Add(new XElement(Names.InputVarName_El, dataVar.InputVarName));
            if (!String.IsNullOrEmpty(dataVar.Units))
                newElem.Add(new XElement(Names.Units_El, dataVar.Units));
            if (!String.IsNullOrEmpty(dataVar.Description))
                newElem.Add(new XElement(Names.Description_El, dataVar.Description));
            return newElem;
        }


        /// <summary>
        /// Missing Units, Equation and Description elements leave null in those properties.
        /// IsConstant is set only when its element exists and otherwise keeps the AuxiliaryVariable
        /// default, and a missing trigger flag means false.
        /// </summary>
        static AuxiliaryVariable MakeAuxiliaryFromElement(XElement elem)
        {
            var auxVar = new AuxiliaryVariable(elem.Attribute(Names.Name_At).Value);
            auxVar.FromInclusionId = (string)elem.Attribute(Names.FromInclusion_At);
            auxVar.Units = (string)elem.Element(Names.Units_El);
            auxVar.EquationText = (string)elem.Element(Names.Equation_El);
            auxVar.Description = (string)elem.Element(Names.Description_El);
            bool? isTriggerVariable = (bool?)elem.Element(Names.AuxiliaryIsTriggerVariable);
            if (elem.Element(Names.IsConstant_El) != null)
                auxVar.IsConstant = (bool)elem.Element(Names.IsConstant_El);
            auxVar.IsTriggerVariable = isTriggerVariable.HasValue ? isTriggerVariable.Value : false;
            // The calcausalities will be done by caller!
            return auxVar;
        }

        /// <summary>
        /// A missing TargetVariable becomes the empty string rather than null, while units,
        /// description and function stay null when absent. Each count or range expression is
        /// wrapped in a new VExpressionText even when its element is missing, so the string passed
        /// in may be null.
        /// </summary>
        static AggregateVariable MakeAggregateFromElement(XElement elem)
        {
            var aggVar = new AggregateVariable(elem.Attribute(Names.Name_At).Value);
            aggVar.Units = (string)elem.Element(Names.Units_El);
            aggVar.Description = (string)elem.Element(Names.Description_El);
            aggVar.AggregateFunction = (string)elem.Element(Names.AggregateFunction_El);
            aggVar.TargetVariableName = (string)elem.Element(Names.AggregateTargetVariable_El) ?? "";
            aggVar.NumberRequired = new VExpressionText((string)elem.Element(Names.AggregateNumRequired_El));
            aggVar.StartOfRange = new VExpressionText((string)elem.Element(Names.AggregateStartOfRange_El));
            aggVar.EndOfRange = new VExpressionText((string)elem.Element(Names.AggregateEndOfRange_El));
            aggVar.IfEmptyExpression = new VExpressionText((string)elem.Element(Names.AggregateIfEmptyExpr_El));
            // The calcausalities will be done by caller!
            return aggVar;
        }

        /// <summary>
        /// The interpolation method is parsed from its name, and when EnumUtils.Parse throws
        /// ArgumentException the variable falls back to Raw. IsDataVariable is always set.
        /// IsRawDataVariable is set only when the method ends up Raw, whether stored that way or
        /// reached by the fallback; for other methods it is left untouched.
        /// </summary>
        static DataVariable MakeDataVarFromElement(XElement elem)
        {
            var dataVar = new DataVariable(elem.Attribute(Names.Name_At).Value);
            try
            {
                dataVar.InterpolationMethod = EnumUtils.Parse<DataInterpolationType>((string)elem.Element(Names.Interpolation_El));
            }
            catch (ArgumentException)
            {
                dataVar.InterpolationMethod = DataInterpolationType.Raw;        // Just use raw type when illegal values are stored.
            }
            dataVar.InputVarName = (string)elem.Element(Names.InputVarName_El);
            dataVar.Units = (string)elem.Element(Names.Units_El);
            dataVar.Description = (string)elem.Element(Names.Description_El);
            dataVar.IsDataVariable = true;
            if (dataVar.InterpolationMethod.Equals(DataInterpolationType.Raw))
                dataVar.IsRawDataVariable = true;
                return dataVar;
        }

        /// <summary>
        /// Units are written as separate UnitsIn and UnitsOut elements, each only when non-empty.
        /// Table functions get a Uses list but no Causes list.
        /// </summary>
        static XElement TableFunctionToElement(TableFunction tableFunc)
        {
            var newElem = new XElement(Names.TableFunction_El, new XAttribute(Names.Name_At, tableFunc.Name));
            if (!String.IsNullOrEmpty(tableFunc.Description))
                newElem.Add(new XElement(Names.Description_El, tableFunc.Description));
            if (!String.IsNullOrEmpty(tableFunc.UnitsIn))
                newElem.Add(new XElement(Names.UnitsIn_El, tableFunc.UnitsIn));
            if (!String.IsNullOrEmpty(tableFunc.UnitsOut))
                newElem.Add(new XElement(Names.UnitsOut_El, tableFunc.UnitsOut));
            if (!String.IsNullOrEmpty(tableFunc.EquationText))
                newElem.Add(new XElement(Names.Equation_El, tableFunc.EquationText));
            if (tableFunc.AllUses.Count() > 0)
                newElem.Add(UsesToELement(tableFunc));

            return newElem;
        }

        /// <summary>
        /// Two unit layouts are accepted. When a Units element is present and non-empty, it is
        /// split at commas: "sec, meters" gives UnitsIn "sec" and UnitsOut "meters", a value with
        /// no comma sets only UnitsIn, and any parts after the second are ignored. Otherwise
        /// UnitsIn and UnitsOut come from their own elements, as TableFunctionToElement writes
        /// them, and are null when absent.
        /// </summary>
        static TableFunction MakeTableFunctionFromElement(XElement elem)
        {
            var funcVar = new TableFunction(elem.Attribute(Names.Name_At).Value);
            funcVar.Description = (string)elem.Element(Names.Description_El);
            funcVar.EquationText = (string)elem.Element(Names.Equation_El);
            string units = (string)elem.Element(Names.Units_El);
            if (!string.IsNullOrEmpty(units))
            {
                var unitParts = units.Split(',');
                if (unitParts.Length > 0)
                    funcVar.UnitsIn = unitParts[0].Trim();
                if (unitParts.Length > 1)
                    funcVar.UnitsOut = unitParts[1].Trim();
            }
            else
            {
                funcVar.UnitsIn = (string)elem.Element(Names.UnitsIn_El);
                funcVar.UnitsOut = (string)elem.Element(Names.UnitsOut_El);
            }

            return funcVar;
        }

        /// <summary>
        /// Stocks store only name, optional FromInclusion, units, description, equation and the
        /// causal lists; unlike flows, they have no IsConstant flag.
        /// </summary>
        static XElement StockToElement(StockVariable stockVar)
        {
            var newElem = new XElement(Names.Stock_El, new XAttribute(Names.Name_At, stockVar.Name)); 
            if (!String.IsNullOrEmpty(stockVar.FromInclusionId))
                newElem.Add(new XAttribute(Names.FromInclusion_At, stockVar.FromInclusionId));
            if (!String.IsNullOrEmpty(stockVar.Units))
                newElem.Add(new XElement(Names.Units_El, stockVar.Units));
            if (!String.IsNullOrEmpty(stockVar.Description))
                newElem.Add(new XElement(Names.Description_El, stockVar.Description));
            if (!String.IsNullOrEmpty(stockVar.EquationText))
                newElem.Add(new XElement(Names.Equation_El, stockVar.EquationText));
            if (stockVar.PrimaryEquationCauses.Count() > 0)
                newElem.Add(CausesToElement(stockVar));
            if (stockVar.AllUses.Count() > 0)
                newElem.Add(UsesToELement(stockVar));

            return newElem;
        }

        /// <summary>
        /// Absent optional elements leave null in units, description and equation.
        /// </summary>
        static StockVariable MakeStockFromElement(XElement elem)
        {
            var stockVar = new StockVariable(elem.Attribute(Names.Name_At).Value);
            stockVar.FromInclusionId = (string)elem.Attribute(Names.FromInclusion_At);
            stockVar.Units = (string)elem.Element(Names.Units_El);
            stockVar.Description = (string)elem.Element(Names.Description_El);
            stockVar.EquationText = (string)elem.Element(Names.Equation_El);
            return stockVar;
        }

        /// <summary>
        /// FromStock and ToStock are written only when non-empty, and IsConstant is always written.
        /// </summary>
        static XElement FlowToElement(FlowVariable flowVar)
        {
            var newElem = new XElement(Names.Flow_El, new XAttribute(Names.Name_At, flowVar.Name));
            if (!String.IsNullOrEmpty(flowVar.FromInclusionId))
                newElem.Add(new XAttribute(Names.FromInclusion_At, flowVar.FromInclusionId));
            if (!String.IsNullOrEmpty(flowVar.Units))
                newElem.Add(new XElement(Names.Units_El, flowVar.Units));
            if (!String.IsNullOrEmpty(flowVar.FromStock))
                newElem.Add(new XElement(Names.From_El, flowVar.FromStock));
            if (!String.IsNullOrEmpty(flowVar.ToStock))
                newElem.Add(new XElement(Names.To_El, flowVar.ToStock));
            newElem.Add(new XElement(Names.IsConstant_El, flowVar.IsConstant));
            if (!String.IsNullOrEmpty(flowVar.Description))
                newElem.Add(new XElement(Names.Description_El, flowVar.Description));
            if (!String.IsNullOrEmpty(flowVar.EquationText))
                newElem.Add(new XElement(Names.Equation_El, flowVar.EquationText));
            if (flowVar.PrimaryEquationCauses.Count() > 0)
                newElem.Add(CausesToElement(flowVar));
            if (flowVar.AllUses.Count() > 0)
                newElem.Add(UsesToELement(flowVar));

            return newElem;
        }

        /// <summary>
        /// Empty From and To values are never written, so a missing element is turned back into the
        /// empty string: a flow saved with FromStock "" reads back as "" rather than null.
        /// IsConstant is assigned only when its element exists.
        /// </summary>
        static FlowVariable MakeFlowFromElement(XElement elem)
        {
            var flowVar = new FlowVariable(elem.Attribute(Names.Name_At).Value);
            flowVar.FromInclusionId = (string)elem.Attribute(Names.FromInclusion_At);
            flowVar.Units = (string)elem.Element(Names.Units_El);
            flowVar.Description = (string)elem.Element(Names.Description_El);
            flowVar.FromStock = (string)elem.Element(Names.From_El);
            if (flowVar.FromStock == null)
                flowVar.FromStock = "";
            flowVar.ToStock = (string)elem.Element(Names.To_El);
            if (flowVar.ToStock == null)
                flowVar.ToStock = "";
            if (elem.Element(Names.IsConstant_El) != null)
                flowVar.IsConstant = (bool)elem.Element(Names.IsConstant_El);
            flowVar.EquationText = (string)elem.Element(Names.Equation_El);
            return flowVar;
        }


        /// <summary>
        /// The base type is written in the tag's storable string form, which
        /// MakeReferenceFromElement passes back to CapsuleTag.NewFromStorableString. Each condition
        /// becomes a RefCondition element whose attributes hold its key and the UserText of its
        /// expression; the conditions container is written only when there is at least one
        /// condition.
        /// </summary>
        static XElement ReferenceToElement(VReference reference)
        {
            var refElem = new XElement(Names.Reference_El);
            refElem.Add(new XAttribute(Names.Name_At, reference.Name));
            refElem.Add(new XElement(Names.RefBaseType_El, reference.BaseTypeTag.ToStorableString()));
            if (!String.IsNullOrEmpty(reference.Description))
                refElem.Add(new XElement(Names.Description_El, reference.Description));
            if (reference.Conditions.Count > 0)
            {
                var condsElem = new XElement(Names.RefConditions_El);
                foreach (var key in reference.Conditions.Keys)
                {
                    condsElem.Add(new XElement(Names.RefCondition_El,
                                               new XAttribute(Names.Key_At, key),
                                               new XAttribute(Names.Value_At, reference.Conditions[key].UserText)));
                }
                refElem.Add(condsElem);
            }
            return refElem;
        }

        /// <summary>
        /// Only ArgumentException from NewFromStorableString is caught. The RefBaseType element
        /// itself must exist, since .Value on a missing element throws.
        /// </summary>
        static VReference MakeReferenceFromElement(XElement elem)
        {
            CapsuleTag baseTag;
            try
            {
                baseTag = CapsuleTag.NewFromStorableString((string)elem.Element(Names.RefBaseType_El).Value);
            }
            catch (ArgumentException)
            {
                // They could have stored an out of date base type. If so, just set it to model, wrong I know, but not likely to be used anyway.
                baseTag = CapsuleTag.NewForEntityType("Model");
            }
            var reference = new VReference(elem.Attribute(Names.Name_At).Value, baseTag);
            reference.Description = (string)elem.Element(Names.Description_El);
            var condsElem = elem.Element(Names.RefConditions_El);
            if (condsElem != null)
            {
                // Every child of the conditions container is read, whatever its element name, and
                // each must carry Key and Value attributes; the value text is wrapped in a new
                // VExpressionText.
                foreach (var conditional in condsElem.Elements())
                {
                    reference.Conditions.Add(conditional.Attribute(Names.Key_At).Value,
                                             new GarveRo.VExpressionText(conditional.Attribute(Names.Value_At).Value));
                }
            }
            return reference;
        }

        /// <summary>
        /// Sequence number, time, schedule and the trigger-variable flag are always written;
        /// condition, action reference and description are written only when non-empty.
        /// </summary>
        static XElement TriggerToElement(Trigger trigger)
        {
            var triggerElem = new XElement(Names.Trigger_El, new XAttribute(Names.Name_At, trigger.Name));
            triggerElem.Add(new XElement(Names.TrigSeqNumber_El, trigger.SequenceNumber));
            if (!String.IsNullOrEmpty(trigger.ConditionExpression))
                triggerElem.Add(new XElement(Names.TrigCondition_El, trigger.ConditionExpression));
            triggerElem.Add(new XElement(Names.TrigTime_El, trigger.TimeToTrigger)); // Time always stored, even though it could be default value, which will be ignored on retrieval (e.g. all but Date and Interval.
            // The schedule type is written by its enum name, which MakeTriggerFromElement parses
            // back.
            triggerElem.Add(new XElement(Names.TrigSchedule_El, trigger.ScheduleType));
            if (!String.IsNullOrEmpty(trigger.ActionRefToInvoke))
                triggerElem.Add(new XElement(Names.TrigActionRef_El, trigger.ActionRefToInvoke));
            if (!String.IsNullOrEmpty(trigger.Description))
                triggerElem.Add(new XElement(Names.Description_El, trigger.Description));
            triggerElem.Add(new XElement(Names.TriggerHasVariable, trigger.HasTriggerVariable));
            return triggerElem;
        }

        /// <summary>
        /// SequenceNumber and TimeToTrigger use non-nullable casts, so their elements are required
        /// and a missing one throws ArgumentNullException; TriggerToElement always writes both. A
        /// missing trigger-variable flag means false.
        /// </summary>
        static Trigger MakeTriggerFromElement(XElement elem)
        {
            var trigger = new Trigger(elem.Attribute(Names.Name_At).Value);
            trigger.SequenceNumber = (int)elem.Element(Names.TrigSeqNumber_El);
            trigger.ConditionExpression = (string)elem.Element(Names.TrigCondition_El);
            trigger.TimeToTrigger = (DateTime)elem.Element(Names.TrigTime_El);
            try
            {
                trigger.ScheduleType = EnumUtils.Parse<ActionScheduleTypes>((string)elem.Element(Names.TrigSchedule_El));
            }
            catch (ArgumentException)
            {
                trigger.ScheduleType = ActionScheduleTypes.ATTIME;          // Just use a real value when illegal values are stored.
            }
            trigger.ActionRefToInvoke = (string)elem.Element(Names.TrigActionRef_El);
            trigger.Description = (string)elem.Element(Names.Description_El);
            bool? hasTriggerVar = (bool?)elem.Element(Names.TriggerHasVariable);
            trigger.HasTriggerVariable = hasTriggerVar.HasValue ? hasTriggerVar.Value : false;
            return trigger;
        }
        /// <summary>
        /// All three values are required on both sides: the XAttribute constructor throws
        /// ArgumentNullException for a null value, and the reader takes each attribute's Value
        /// without a null check. An empty string is still accepted.
        /// </summary>
        static XElement ComponentInclusionToElement(ComponentInclusion compIncl)
        {
            var newElem = new XElement(Names.ComponentInclusion_El);
            newElem.Add(new XAttribute(Names.Id_At, compIncl.Id));
            newElem.Add(new XAttribute(Names.ComponentName_At, compIncl.ComponentName));
            newElem.Add(new XAttribute(Names.Prefix_At, compIncl.Prefix));
            return newElem;
        }

        static ComponentInclusion MakeComponentInclusionFromElement(XElement elem)
        {
            var id = elem.Attribute(Names.Id_At).Value;
            var componentName = elem.Attribute(Names.ComponentName_At).Value;
            var prefix = (string)elem.Attribute(Names.Prefix_At).Value;

            // Nothing is validated here; the three strings go straight to the ComponentInclusion
            // constructor.
            var compIncl = new ComponentInclusion(id, componentName, prefix);

            return compIncl;
        }

        /// <summary>
        /// Produces one Cause child for each entry of PrimaryEquationCauses, in enumeration order,
        /// under a Causes element.
        /// </summary>
        static XElement CausesToElement(Variable variable)
        {
            var newElem = new XElement(Names.Causes_El);
            foreach (Cause cause in variable.PrimaryEquationCauses)
                newElem.Add(CausalElement(Names.Cause_El, cause));

            return newElem;
        }

        /// <summary>
        /// Uses the same layout as CausesToElement but draws from AllUses, with Use children under
        /// a Uses element.
        /// </summary>
        static XElement UsesToELement(Variable variable)
        {
            var newElem = new XElement(Names.Uses_El);
            foreach (Cause cause in variable.AllUses)
                newElem.Add(CausalElement(Names.Use_El, cause));

            return newElem;
        }


        /// <summary>
        /// causeoruse is the element name, Cause or Use, so both lists share one attribute layout:
        /// causal type as its ToString text, reference name, variable name and the owner tag's
        /// storable string.
        /// </summary>
        static XElement CausalElement(string causeoruse, Cause cause)
        {
            var elem = new XElement(causeoruse);
            elem.AddStringAttribute(Names.CausalType_At, cause.Causal_type.ToString());
            elem.AddStringAttribute(Names.Reference_At, cause.ReferenceName);
            elem.AddStringAttribute(Names.VariableName_At, cause.VariableName);
            elem.AddStringAttribute(Names.OwnerTag_At, cause.CauseOwnerTag.ToStorableString());
            return elem;
        }

        #endregion
    }
}
