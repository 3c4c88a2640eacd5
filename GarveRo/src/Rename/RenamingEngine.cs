/*
 * Renames model items and rewrites every place in the model that refers to them by name or by
 * capsule tag. RenameModelItems takes a snapshot of all tree nodes and runs three passes in a
 * fixed order. The first pass re-parses stored expressions and splices new names into the matched
 * tokens. The second pass updates "typed" fields that hold names or CapsuleTags directly. The
 * third pass renames the items themselves. The first two passes run while every item still carries
 * its old name and tag, because token matching compares against RenameDescriptor.OldName/OldTag
 * and ParentTag. UpdateExpression and UpdateCapsuleTag are public and can also be used alone for a
 * single expression or tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Naming;
using GarveRo.Charting;
using GarveRo.Parsing;

namespace GarveRo.Rename {

  /// <summary>
  /// The RenamingEngine does the work of renaming elements of a model:
  ///   - It performs the actual rename of the element
  ///   - It performs "typed" usages of a renamed element (i.e. where an element can
  ///         only be used as the renamed type)
  ///   - It performs "string" usages of a renamed element within expressions, using
  ///         the parser to look for the correct objects so it doesn't do an 
  ///         incorrect text replacement
  /// </summary>
  public static class RenamingEngine {

    #region Public Methods

    /// <summary>
    /// Renames the specified ModelTreeNodes to the specified names, and replaces
    /// the old names in expressions and typed usages.
    /// ASSUMPTION: There are no names that refer to a node to be renamed that also refer to another model item of the same type.
    /// </summary>
    public static void RenameModelItems(Model model, IEnumerable<RenameDescriptor> descriptors) {
      // The node list is captured once into an array and reused by both passes, so the passes walk
      // the same fixed set of nodes.
      IModelTreeNode[] modelItems = model.AllModelTreeNodes.ToArray();
      foreach (IModelTreeNode modelItem in modelItems) {
        // Expressions go first: the parser has to resolve tokens against items that still have
        // their old names, or IsTokenForRenamedItem could not match node.Name against
        // desc.OldName.
        RenameInExpressions(model, modelItem, descriptors);
      }
      foreach (IModelTreeNode modelItem in modelItems) {
        // Typed usages come second and also see the unrenamed model, e.g. tags are matched against
        // each descriptor's OldTag.
        RenameInUsages(modelItem, descriptors);
      }
      List<Tuple<IModelTreeNode, RenameDescriptor>> nodesAndDescriptors = new List<Tuple<IModelTreeNode, RenameDescriptor>>();
      // Every target node is looked up by ParentTag, type and OldName before any node is renamed,
      // so no lookup runs against a partly renamed model.
      foreach (RenameDescriptor descriptor in descriptors) {
        IModelTreeNode item = model.GetModelItem(descriptor.ParentTag, descriptor.ItemType, descriptor.OldName);
        nodesAndDescriptors.Add(Tuple.Create(item, descriptor));
      }
      foreach (Tuple<IModelTreeNode, RenameDescriptor> nodeAndDescriptor in nodesAndDescriptors) {
        IModelTreeNode node = nodeAndDescriptor.Item1;
        RenameDescriptor descriptor = nodeAndDescriptor.Item2;
        RenameItem(node, descriptor);
      }
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Applies one descriptor to its node. Most cases remove the item from its parent under the old
    /// name, set Name, then add it back, so the parent's name-based lookup reflects the new name.
    /// Variables and attributes are renamed through the capsule's generic RenameItem. Components,
    /// entity types, macros and model maps are owned by the Model rather than a Capsule.
    /// ComponentInclusion and unlisted types are left unchanged here.
    /// </summary>
    private static void RenameItem(IModelTreeNode item, RenameDescriptor descriptor) {
      switch (descriptor.ItemType) {
        case ModelTreeNodeType.Action:
          VAction action = (VAction)item;
          Capsule actParent = (Capsule)action.Parent;
          // Removal must happen before Name changes, because RemoveAction is keyed on the old
          // name.
          actParent.RemoveAction(descriptor.OldName);
          action.Name = descriptor.NewName;
          actParent.AddItem(action);
          break;
        case ModelTreeNodeType.AggregateVariable:
        case ModelTreeNodeType.TableFunction:
        case ModelTreeNodeType.AuxiliaryVariable:
        case ModelTreeNodeType.InputVariable:
        case ModelTreeNodeType.DataVariable:
        case ModelTreeNodeType.FlowVariable:
        case ModelTreeNodeType.StockVariable:
          Variable varObj = (Variable)item;
          Capsule varCap = (Capsule)varObj.Parent;
          // All seven variable kinds share this path because they are all stored as Variable in
          // the capsule.
          varCap.RenameItem<Variable>(descriptor.OldName, descriptor.NewName);
          break;
        case ModelTreeNodeType.EntityAttribute:
          VAttribute attribute = (VAttribute)item;
          Capsule attCap = (Capsule)attribute.Parent;
          attCap.RenameItem<VAttribute>(descriptor.OldName, descriptor.NewName);
          break;
        case ModelTreeNodeType.Collection:
          VCollection col = (VCollection)item;
          Capsule colParent = (Capsule)col.Parent;
          colParent.RemoveCollection(descriptor.OldName);
          col.Name = descriptor.NewName;
          colParent.AddItem(col);
          break;
        case ModelTreeNodeType.Component:
          VComponent comp = (VComponent)item;
          Model compParent = (Model)comp.Parent;
          // Components are removed by object, not by name, so the order of delete and rename
          // matters less here, but re-adding is still what registers the new name.
          compParent.DeleteComponent(comp);
          comp.Name = descriptor.NewName;
          compParent.AddComponent(comp);
          break;
        case ModelTreeNodeType.Diagram:
          Diagram dgm = (Diagram)item;
          Capsule dgmParent = (Capsule)dgm.Parent;
          dgmParent.RemoveDiagram(descriptor.OldName);
          dgm.Name = descriptor.NewName;
          dgmParent.AddItem(dgm);
          break;
        case ModelTreeNodeType.EntityType:
          EntityType entType = (EntityType)item;
          Model entParent = (Model)entType.Parent;
          entParent.DeleteEntityType(entType);
          entType.Name = descriptor.NewName;
          entParent.AddEntityType(entType);
          break;
        case ModelTreeNodeType.UserMacro:
          VUserMacro macro = (VUserMacro)item;
          Model macParent = (Model)macro.Parent;
          macParent.DeleteMacro(macro);
          macro.Name = descriptor.NewName;
          macParent.AddMacro(macro);
          break;
        case ModelTreeNodeType.Model:
          Model mod = (Model)item;
          // The model is the tree root and has no parent collection to re-index, so only its Name
          // is set.
          mod.Name = descriptor.NewName;
          break;
        case ModelTreeNodeType.ModelMap:
          ModelMap map = (ModelMap)item;
          Model mapParent = (Model)map.Parent;
          mapParent.DeleteModelMap(map);
          map.Name = descriptor.NewName;
          mapParent.AddModelMap(map);
          break;
        case ModelTreeNodeType.Chart:
          VChartDefinition chart = (VChartDefinition)item;
          Capsule chartParent = (Capsule)chart.Parent;
          chartParent.RemoveChart(descriptor.OldName);
          chart.Name = descriptor.NewName;
          chartParent.AddItem(chart);
          break;
        case ModelTreeNodeType.Reference:
          VReference reference = (VReference)item;
          Capsule refParent = (Capsule)reference.Parent;
          refParent.RemoveReference(descriptor.OldName);
          reference.Name = descriptor.NewName;
          refParent.AddItem(reference);
          break;
        case ModelTreeNodeType.ComponentInclusion:
          // Component inclusions are not renamed themselves; their ComponentName is updated in the
          // usages pass by RenameInCapsuleUsages.
          break;
        case ModelTreeNodeType.Trigger:
          Trigger trigger = (Trigger)item;
          Capsule triggerParent = (Capsule)trigger.Parent;
          triggerParent.RemoveTrigger(descriptor.OldName);
          trigger.Name = descriptor.NewName;
          triggerParent.AddItem(trigger);
          break;
        case ModelTreeNodeType.Button:
          VButton button = (VButton)item;
          Capsule buttonParent = (Capsule)button.Parent;
          buttonParent.RemoveButton(descriptor.OldName);
          button.Name = descriptor.NewName;
          buttonParent.AddItem(button);
          break;
        case ModelTreeNodeType.Image:
          VImage image = (VImage)item;
          Capsule imageParent = (Capsule)image.Parent;
          imageParent.RemoveImage(descriptor.OldName);
          image.Name = descriptor.NewName;
          imageParent.AddItem(image);
          break;
        case ModelTreeNodeType.Slider:
          VSlider slider = (VSlider)item;
          Capsule sliderParent = (Capsule)slider.Parent;
          sliderParent.RemoveSlider(descriptor.OldName);
          slider.Name = descriptor.NewName;
          sliderParent.AddItem(slider);
          break;
        case ModelTreeNodeType.MultiSlider:
          VMultiSlider multiSlider = (VMultiSlider)item;
          Capsule multiSliderParent = (Capsule)multiSlider.Parent;
          multiSliderParent.RemoveMultiSlider(descriptor.OldName);
          multiSlider.Name = descriptor.NewName;
          multiSliderParent.AddItem(multiSlider);
          break;
        case ModelTreeNodeType.MultiChart:
          VMultiChart multiChart = (VMultiChart)item;
          Capsule multiChartParent = (Capsule)multiChart.Parent;
          multiChartParent.RemoveMultichart(descriptor.OldName);
          multiChart.Name = descriptor.NewName;
          multiChartParent.AddItem(multiChart);
          break;
        case ModelTreeNodeType.RichText:
          VRichText richText = (VRichText)item;
          Capsule richTextParent = (Capsule)richText.Parent;
          richTextParent.RemoveRichText(descriptor.OldName);
          richText.Name = descriptor.NewName;
          richTextParent.AddItem(richText);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Sends each node to the rewriter for its expression-bearing fields. Aggregate and flow
    /// variables get two calls: the shared variable equation pass plus their own extra fields.
    /// DataVariable and other types not listed fall to default and have no expressions rewritten.
    /// </summary>
    private static void RenameInExpressions(Model model, IModelTreeNode node, IEnumerable<RenameDescriptor> descriptors) {
      switch (node.TargetTreeNodeType) {
        case ModelTreeNodeType.Action:
          RenameInActionExpressions(model, node as VAction, descriptors);
          break;
        case ModelTreeNodeType.InputVariable:
          RenameInVariableExpressions(model, node as Variable, descriptors);
          break;
        case ModelTreeNodeType.AggregateVariable:
          RenameInVariableExpressions(model, node as Variable, descriptors);
          RenameInAggregateExpressions(model, node as AggregateVariable, descriptors);
          break;
        case ModelTreeNodeType.AuxiliaryVariable:
        case ModelTreeNodeType.TableFunction:
        case ModelTreeNodeType.StockVariable:
          RenameInVariableExpressions(model, node as Variable, descriptors);
          break;
        case ModelTreeNodeType.FlowVariable:
          RenameInVariableExpressions(model, node as Variable, descriptors);
          RenameInFlowExpressions(model, node as FlowVariable, descriptors);
          break;
        case ModelTreeNodeType.Reference:
          RenameInReferenceExpressions(model, node as VReference, descriptors);
          break;
        case ModelTreeNodeType.Trigger:
          RenameInTriggerExpressions(model, node as Trigger, descriptors);
          break;
        case ModelTreeNodeType.MultiSlider:
          RenameInMultiSliderExpressions(model, node as VMultiSlider, descriptors);
          break;
        case ModelTreeNodeType.EntityAttribute:
          RenameInAttributeExpressions(model, node as VAttribute, descriptors);
          break;
        case ModelTreeNodeType.Model:
          RenameInModelExpressions(node as Model, descriptors);
          break;
        case ModelTreeNodeType.Diagram:
          RenameInDiagramExpressions(model, node as Diagram, descriptors);
          break;
        default:
          // nothing to do...
          break;
      }
    }

    /// <summary>
    /// Attributes are parsed as statements in the context of their owning capsule.
    /// </summary>
    private static void RenameInAttributeExpressions(Model model, VAttribute attribute, IEnumerable<RenameDescriptor> descriptors) {
      string newExpression;
      if (UpdateExpression(attribute.EquationText, descriptors, model, (Capsule)attribute.Parent, ParseEngine.ParseForStatement, out newExpression)) {
        attribute.EquationText = newExpression;
        // Whenever the user text changes, the compilable text is blanked, so no compiled form
        // derived from the old names stays with the attribute; the same pattern recurs below.
        attribute.CompilableEquationText = "";
      }
    }

    /// <summary>
    /// Each diagram node's ReferenceName is parsed in the context of the capsule that owns the
    /// diagram.
    /// </summary>
    private static void RenameInDiagramExpressions(Model model, Diagram diagram, IEnumerable<RenameDescriptor> descriptors) {
      string newExpression;
      // Nodes are iterated over an array copy because UpdateNode writes back into the diagram
      // while the loop runs.
      foreach (Node n in diagram.AllNodes.ToArray()) {
        Node redefinedNode = n;
        if (UpdateExpression(redefinedNode.ReferenceName, descriptors, model, (Capsule)diagram.Parent, ParseEngine.ParseForStatement, out newExpression)) {
          redefinedNode.ReferenceName = newExpression;
          // The modified node is handed back through UpdateNode so the diagram stores the new
          // ReferenceName.
          diagram.UpdateNode(redefinedNode);
        }
      }
    }

    private static void RenameInVariableExpressions(Model model, Variable varObj, IEnumerable<RenameDescriptor> descriptors) {
      // The built-in Count variable of a collection and table functions are skipped, so their
      // equation text is never parsed or rewritten here. Flow variables are skipped as well,
      // because RenameInFlowExpressions rewrites their equation text.
      bool isCollectionCount = varObj is AuxiliaryVariable && varObj.Name == "Count" && varObj.Parent is VCollection;
      string newExpression;
      // For a flow, RenameInFlowExpressions also handles EquationText, so skipping it here means a
      // flow's equation is rewritten by exactly one method.
      bool isTable = varObj is TableFunction;
      bool isFlow = varObj is FlowVariable;
      if (!isCollectionCount && !isTable && !isFlow && UpdateExpression(varObj.EquationText, descriptors, model, (Capsule)varObj.Parent, ParseEngine.ParseForStatement, out newExpression)) {
        varObj.EquationText = newExpression;
        varObj.CompilableEquationText = "";
      }
    }

    /// <summary>
    /// The bound variable is first parsed in the multi-slider's own capsule. Only if that finds
    /// nothing, and the text contains a dot, is it treated as "Capsule.rest", and the prefix is
    /// resolved explicitly.
    /// </summary>
    private static void RenameInMultiSliderExpressions(Model model, VMultiSlider multiSlider, IEnumerable<RenameDescriptor> descriptors) {
      string newExpression;
      if (UpdateExpression(multiSlider.BoundVar, descriptors, model, (Capsule)multiSlider.Parent, ParseEngine.ParseForStatement, out newExpression)) {
        // A successful first parse takes precedence, so the dotted fallback never rewrites text
        // that was already updated.
        multiSlider.BoundVar = newExpression;
      } else if (multiSlider.BoundVar.Contains('.') && UpdateRawCapsuleReferencedExpression(multiSlider.BoundVar, descriptors, model, ParseEngine.ParseForStatement, out newExpression)) {
        multiSlider.BoundVar = newExpression;
      }
    }

    /// <summary>
    /// Only the if-empty expression is handled here; the equation itself was already done by
    /// RenameInVariableExpressions, and TargetVariableName is a typed usage done in
    /// RenameInAggregateUsages.
    /// </summary>
    private static void RenameInAggregateExpressions(Model model, AggregateVariable aggVar, IEnumerable<RenameDescriptor> descriptors) {
      string newExpression;
      if (UpdateExpression(aggVar.IfEmptyExpression.UserText, descriptors, model, (Capsule)aggVar.Parent, ParseEngine.ParseForStatement, out newExpression)) {
        // VExpressionText values are replaced with new instances rather than edited in place.
        aggVar.IfEmptyExpression = new VExpressionText(newExpression);
      }
    }

    /// <summary>
    /// Three separate fields are parsed independently: a renamed stock can appear in FromStock or
    /// ToStock, and each has its own compilable copy to clear.
    /// </summary>
    private static void RenameInFlowExpressions(Model model, FlowVariable flow, IEnumerable<RenameDescriptor> descriptors) {
      string newExpression;
      if (UpdateExpression(flow.EquationText, descriptors, model, (Capsule)flow.Parent, ParseEngine.ParseForStatement, out newExpression)) {
        flow.EquationText = newExpression;
        flow.CompilableEquationText = "";
      }
      if (UpdateExpression(flow.FromStock, descriptors, model, (Capsule)flow.Parent, ParseEngine.ParseForStatement, out newExpression)) {
        flow.FromStock = newExpression;
        flow.CompilableFromStock = "";
      }
      if (UpdateExpression(flow.ToStock, descriptors, model, (Capsule)flow.Parent, ParseEngine.ParseForStatement, out newExpression)) {
        flow.ToStock = newExpression;
        flow.CompilableToStock = "";
      }
    }

    private static void RenameInReferenceExpressions(Model model, VReference reference, IEnumerable<RenameDescriptor> descriptors) {
      string newExpression;
      // Keys are copied to an array first because assigning to reference.Conditions[key] inside
      // the loop would otherwise modify the dictionary being enumerated.
      foreach (string exprOwner in reference.Conditions.Keys.ToArray()) {
        // Condition values are parsed as text expressions, not statements.
        if (UpdateExpression(reference.Conditions[exprOwner].UserText, descriptors, model, (Capsule)reference.Parent, ParseEngine.ParseForTextExpression, out newExpression)) {
          reference.Conditions[exprOwner] = new VExpressionText(newExpression);
        }
      }
    }

    private static void RenameInTriggerExpressions(Model model, Trigger trigger, IEnumerable<RenameDescriptor> descriptors) {
      string newExpression;
      // The trigger condition uses the logical-expression parser while the action to invoke is
      // parsed as a statement; each field's parse entry point determines which tokens can be
      // found.
      if (UpdateExpression(trigger.ConditionExpression, descriptors, model, (Capsule)trigger.Parent, ParseEngine.ParseForLogicalExpression, out newExpression)) {
        trigger.ConditionExpression = newExpression;
        trigger.CompilableConditionExpression = "";
      }
      if (UpdateExpression(trigger.ActionRefToInvoke, descriptors, model, (Capsule)trigger.Parent, ParseEngine.ParseForStatement, out newExpression)) {
        trigger.ActionRefToInvoke = newExpression;
        trigger.CompilableActionRefToInvoke = "";
      }
    }

    /// <summary>
    /// Unlike the other rewriters, actions pass the action itself, not its parent, as the parse
    /// context, so names are resolved from inside the action.
    /// </summary>
    private static void RenameInActionExpressions(Model model, VAction action, IEnumerable<RenameDescriptor> descriptors) {
      string newExpression;
      if (UpdateExpression(action.EntityRefToDelete, descriptors, model, action, ParseEngine.ParseForTextExpression, out newExpression)) {
        action.EntityRefToDelete = newExpression;
        action.CompilableEntityRefToDelete = "";
      }
      if (UpdateExpression(action.NumberToCreate, descriptors, model, action, ParseEngine.ParseForNumericExpression, out newExpression)) {
        action.NumberToCreate = newExpression;
        action.CompilableNumberToCreate = "";
      }
      if (UpdateExpression(action.CollectionRefToProcess, descriptors, model, action, ParseEngine.ParseForStatement, out newExpression)) {
        action.CollectionRefToProcess = newExpression;
        action.CompilableCollectionRefToProcess = "";
      }
      if (UpdateExpression(action.CollectionFilter, descriptors, model, action, ParseEngine.ParseForLogicalExpression, out newExpression)) {
        action.CollectionFilter = newExpression;
        action.CompilableCollectionFilter = "";
      }
      if (UpdateExpression(action.ProcessWhileCondition, descriptors, model, action, ParseEngine.ParseForLogicalExpression, out newExpression)) {
        action.ProcessWhileCondition = newExpression;
        action.CompilableProcessWhileCondition = "";
      }
      if (UpdateExpression(action.SortBy, descriptors, model, action, ParseEngine.ParseForStatement, out newExpression)) {
        action.SortBy = newExpression;
        action.CompilableSortBy = "";
      }
      if (UpdateExpression(action.MaximumToSelect, descriptors, model, action, ParseEngine.ParseForStatement, out newExpression)) {
        action.MaximumToSelect = newExpression;
        action.CompilableMaximumToSelect = "";
      }
      if (UpdateExpression(action.MarketPrice.UserText, descriptors, model, action, ParseEngine.ParseForStatement, out newExpression)) {
        action.MarketPrice = new VExpressionText(newExpression);
      }
      // Every allocation config is visited by index, and each of its seven expressions is parsed
      // with the parser suited to its kind (numeric, text or statement).
      for (int i = 0; i < action.AllocationConfigCount; i++) {
        AllocationConfig allocConfig = action.GetAllocationConfig(i);
        if (UpdateExpression(allocConfig.CollectionExpression.UserText, descriptors, model, action, ParseEngine.ParseForStatement, out newExpression)) {
          allocConfig.CollectionExpression = new VExpressionText(newExpression);
        }
        if (UpdateExpression(allocConfig.Quantity.UserText, descriptors, model, action, ParseEngine.ParseForNumericExpression, out newExpression)) {
          allocConfig.Quantity = new VExpressionText(newExpression);
        }
        if (UpdateExpression(allocConfig.RequestedAmount.UserText, descriptors, model, action, ParseEngine.ParseForNumericExpression, out newExpression)) {
          allocConfig.RequestedAmount = new VExpressionText(newExpression);
        }
        if (UpdateExpression(allocConfig.RequestPriority.UserText, descriptors, model, action, ParseEngine.ParseForNumericExpression, out newExpression)) {
          allocConfig.RequestPriority = new VExpressionText(newExpression);
        }
        if (UpdateExpression(allocConfig.StandardDeviation.UserText, descriptors, model, action, ParseEngine.ParseForNumericExpression, out newExpression)) {
          allocConfig.StandardDeviation = new VExpressionText(newExpression);
        }
        if (UpdateExpression(allocConfig.DemandCurve.UserText, descriptors, model, action, ParseEngine.ParseForTextExpression, out newExpression)) {
          allocConfig.DemandCurve = new VExpressionText(newExpression);
        }
        if (UpdateExpression(allocConfig.ResultVariable.UserText, descriptors, model, action, ParseEngine.ParseForStatement, out newExpression)) {
          allocConfig.ResultVariable = new VExpressionText(newExpression);
        }
      }
    }

    /// <summary>
    /// Exists so the Model case in RenameInExpressions has a target; it changes nothing.
    /// </summary>
    private static void RenameInModelExpressions(Model model, IEnumerable<RenameDescriptor> descriptors) {
      // none right now
    }

    /// <summary>
    /// Parses one expression, finds every token that refers to an item being renamed, and splices
    /// in the new names. It returns true only when at least one replacement was made. On null,
    /// empty or whitespace input, or when no token matches, it returns false and newExpression
    /// equals oldExpression, so callers can assign it unconditionally or skip the write.
    /// </summary>
    public static bool UpdateExpression(string oldExpression, IEnumerable<RenameDescriptor> descriptors, Model model, Capsule context, ParseMethod parseCall, out string newExpression) {
      newExpression = oldExpression;
      if (string.IsNullOrWhiteSpace(oldExpression)) {
        return false;
      }
      // The parse method passed in (statement, logical, numeric or text) and the context capsule
      // decide how identifiers resolve to model nodes, which IsTokenForRenamedItem then inspects.
      IParseResults parseResults = parseCall(oldExpression, model, context);
      List<TextReplacement> replacements = new List<TextReplacement>();
      // Every descriptor is checked against every token, so one pass handles a batch of
      // simultaneous renames in one expression.
      foreach (RenameDescriptor desc in descriptors) {
        foreach (ITokenInfo token in parseResults.TokenArray.Where(tok => IsTokenForRenamedItem(tok, desc))) {
          replacements.Add(new TextReplacement(token, desc));
        }
      }
      if (replacements.Count == 0) {
        return false; // no changes were needed...
      }
      // put in order by starting position descending, so we don't alter old positions...
      foreach (TextReplacement rep in replacements.OrderByDescending(tr => tr.StartIndex)) {
        newExpression = VenUtils.StringUtils.ReplaceTextRange(newExpression, rep.StartIndex, rep.StopIndex, rep.NewText);
      }
      return true;
    }

    /// <summary>
    /// Decides whether a parsed token names the item a descriptor renames. DataAttribute tokens can
    /// only match an EntityType rename, and CapsuleComponentAccess tokens can only match a
    /// UserMacro rename. In both cases names are compared after
    /// VarNameNormalizer.FromUserInputForm, so differences that normalization removes are ignored.
    /// </summary>
    private static bool IsTokenForRenamedItem(ITokenInfo token, RenameDescriptor descriptor) {
      if (token.ObjectIdentifierType == ObjectIdentifierType.DataAttribute) {
        return descriptor.ItemType == ModelTreeNodeType.EntityType && VarNameNormalizer.FromUserInputForm(token.Text, false) == VarNameNormalizer.FromUserInputForm(descriptor.OldName, false);
      }
      if (token.ObjectIdentifierType == ObjectIdentifierType.CapsuleComponentAccess) {
        return descriptor.ItemType == ModelTreeNodeType.UserMacro && VarNameNormalizer.FromUserInputForm(token.Text, false) == VarNameNormalizer.FromUserInputForm(descriptor.OldName, false);
      }
      // All other tokens must have resolved to a model node during parsing; an unresolved
      // identifier is never rewritten, even if its text equals OldName.
      IModelTreeNode node = token.ModelTreeNode;
      if (node == null) {
        return false;
      }
      // A resolved node matches only on node type, parent capsule tag and exact name together, so
      // a same-named item in another capsule or of another type is left alone.
      return node.TargetTreeNodeType == descriptor.ItemType && ((Capsule)node.Parent).MyTag == descriptor.ParentTag && node.Name == descriptor.OldName;
    }

    /// <summary>
    /// Handles "CapsuleName.expression" text where the prefix names an entity type or collection.
    /// The text is split at the first dot only, so "Cars.A.B" gives "Cars" and "A.B". The prefix is
    /// swapped if a descriptor renames that capsule, and the remainder is rewritten through
    /// UpdateExpression with the capsule as context. The caller checks for a dot first, so Split
    /// always yields two parts.
    /// </summary>
    private static bool UpdateRawCapsuleReferencedExpression(string oldExpression, IEnumerable<RenameDescriptor> descriptors, Model model, ParseMethod parseCall, out string newExpression) {
      newExpression = oldExpression;
      bool modified = false;
      string[] parts = oldExpression.Split(new char[] { '.' }, 2);
      string capsuleName = parts[0];
      string expressionPart = parts[1];
      Capsule capsule = model.EntityTypeOrCollection(capsuleName);
      // If the prefix names no known entity type or collection, nothing is rebuilt and false is
      // returned with the text unchanged.
      if (capsule != null) {
        foreach (RenameDescriptor desc in descriptors) {
          // The first descriptor that matches the capsule's type and old name wins.
          if (capsule.TargetTreeNodeType == desc.ItemType && capsule.Name == desc.OldName) {
            capsuleName = desc.NewName;
            modified = true;
            break;
          }
        }
        if (UpdateExpression(expressionPart, descriptors, model, capsule, parseCall, out expressionPart)) {
          modified = true;
        }
        // The result is rebuilt even when only one half changed; modified reports whether either
        // half did.
        newExpression = capsuleName + "." + expressionPart;
      }
      return modified;
    }

    /// <summary>
    /// Updates typed (non-expression) references. Any capsule first has its component inclusions
    /// renamed, then the node's own type picks one handler. This means a capsule node such as an
    /// entity type can receive both updates.
    /// </summary>
    private static void RenameInUsages(IModelTreeNode node, IEnumerable<RenameDescriptor> descriptors) {
      if (node is Capsule) {
        RenameInCapsuleUsages(node as Capsule, descriptors);
      }
      switch (node.TargetTreeNodeType) {
        case ModelTreeNodeType.Action:
          RenameInActionUsages(node as VAction, descriptors);
          break;
        case ModelTreeNodeType.EntityAttribute:
          RenameInAttributeUsages(node as VAttribute, descriptors);
          break;
        case ModelTreeNodeType.Collection:
          RenameInCollectionUsages(node as VCollection, descriptors);
          break;
        case ModelTreeNodeType.Diagram:
          RenameInDiagramUsages(node as Diagram, descriptors);
          break;
        case ModelTreeNodeType.EntityType:
          RenameInEntityTypeUsages(node as EntityType, descriptors);
          break;
        case ModelTreeNodeType.Model:
          RenameInDataSets(node as Model, descriptors);
          break;
        case ModelTreeNodeType.Reference:
          RenameInReferenceUsages(node as VReference, descriptors);
          break;
        case ModelTreeNodeType.Chart:
          RenameInChartUsages(node as VChartDefinition, descriptors);
          break;
        case ModelTreeNodeType.UserMacro:
          RenameInMacroUsages(node as VUserMacro, descriptors);
          break;
        case ModelTreeNodeType.ModelMap:
          RenameInModelMapUsages(node as ModelMap, descriptors);
          break;
        case ModelTreeNodeType.MultiSlider:
          RenameInMultiSliderUsages(node as VMultiSlider, descriptors);
          break;
        case ModelTreeNodeType.AggregateVariable:
          RenameInAggregateUsages(node as AggregateVariable, descriptors);
          break;
        default:
          break;
      }
    }

    private static void RenameInActionUsages(VAction vaction, IEnumerable<RenameDescriptor> descriptors) {
      // ParentTag is updated before the loop; it is not compared against descriptors inside the
      // loop.
      vaction.ParentTag = UpdateCapsuleTag(vaction.ParentTag, descriptors);
      foreach (RenameDescriptor desc in descriptors) {
        if (!string.IsNullOrWhiteSpace(vaction.EntityTypeToCreate)) {
          bool match = desc.ItemType == ModelTreeNodeType.EntityType && desc.OldName == vaction.EntityTypeToCreate;
          if (match) {
            vaction.EntityTypeToCreate = desc.NewName;
          }
        }
        // A process-list entity type is renamed by exact match on the old name.
        if (desc.ItemType == ModelTreeNodeType.EntityType && vaction.EntityTypeForProcessList == desc.OldName) {
          vaction.EntityTypeForProcessList = desc.NewName;
        }
        if (desc.ItemType == ModelTreeNodeType.EntityType) {
          for (int i = 0; i < vaction.AllocationConfigCount; i++) {
            AllocationConfig allocConfig = vaction.GetAllocationConfig(i);
            if (allocConfig.CollectionBaseType == desc.OldName) {
              allocConfig.CollectionBaseType = desc.NewName;
            }
          }
        }

        // Key-attribute values are keyed by attribute name, so a renamed attribute of the entity
        // type being fetched is re-keyed, keeping its expression value.
        if (desc.ItemType == ModelTreeNodeType.EntityAttribute && desc.ParentTag == vaction.EntityTagToGet) {
          if (vaction.EntityKeyAttributeValues.ContainsKey(desc.OldName)) {
            VExpressionText usedVal = vaction.EntityKeyAttributeValues[desc.OldName];
            vaction.EntityKeyAttributeValues.Remove(desc.OldName);
            vaction.EntityKeyAttributeValues.Add(desc.NewName, usedVal);
          }
        }
      }
      // EntityTagToGet is updated only after the loop, so the desc.ParentTag comparison above runs
      // against its unrenamed value.
      vaction.EntityTagToGet = UpdateCapsuleTag(vaction.EntityTagToGet, descriptors);
    }

    /// <summary>
    /// Updates names an attribute stores directly: its base entity type name and, for mapping
    /// attributes, the collection and attribute names it maps between.
    /// </summary>
    private static void RenameInAttributeUsages(VAttribute attribute, IEnumerable<RenameDescriptor> descriptors) {
      if (!string.IsNullOrWhiteSpace(attribute.BaseTypeName)) {
        foreach (RenameDescriptor desc in descriptors) {
          bool match = desc.ItemType == ModelTreeNodeType.EntityType && desc.OldName == attribute.BaseTypeName;
          if (match) {
            attribute.BaseTypeName = desc.NewName;
            // Only the first matching entity-type descriptor is applied to BaseTypeName.
            break;
          }
        }
      }
      // Update collection type here as well...
      if (attribute.IsMappingAttribute) {
        // Both entity types are resolved before the loop because MapSubcollection may be rewritten
        // inside it. The map-from type is found through the collection's current (old) name, so it
        // must be looked up before that name changes.
        var oldEntityType = attribute.ParentEntityType() as EntityType;
        var oldMapFromEntityType = (attribute.ParentModel() as Model)?.EntityTypeOrCollection(attribute.MapSubcollection.UserText)?.ParentEntityType() as EntityType;
        foreach (RenameDescriptor desc in descriptors) {
          if (desc.ItemType == ModelTreeNodeType.Collection) {
            if (attribute.MapSubcollection.UserText == desc.OldName) {
              attribute.MapSubcollection = new VExpressionText(desc.NewName);
            }
          }
          // MapFromKeyAttributeName is matched against attributes of the attribute's own entity
          // type.
          if (desc.ItemType == ModelTreeNodeType.EntityAttribute && desc.ParentTag == oldEntityType?.MyTag) {
            if (attribute.MapFromKeyAttributeName.UserText == desc.OldName) {
              attribute.MapFromKeyAttributeName = new VExpressionText(desc.NewName);
            }
          }
          // MapToAttributeName is matched against attributes of the entity type behind the mapped
          // subcollection.
          if (desc.ItemType == ModelTreeNodeType.EntityAttribute && desc.ParentTag == oldMapFromEntityType?.MyTag) {
            if (attribute.MapToAttributeName.UserText == desc.OldName) {
              attribute.MapToAttributeName = new VExpressionText(desc.NewName);
            }
          }
        }
      }
    }

    /// <summary>
    /// An aggregate names a target variable inside its parent entity type; when that variable is
    /// renamed, the stored name follows. An aggregate with no parent entity type is skipped.
    /// </summary>
    private static void RenameInAggregateUsages(AggregateVariable aggregate, IEnumerable<RenameDescriptor> descriptors) {
      var parentEntType = aggregate.ParentEntityType() as EntityType;
      if (parentEntType == null) {
        return;
      }
      var parentTag = parentEntType.MyTag;
      foreach (RenameDescriptor desc in descriptors) {
        // IsAVariableType covers every variable kind, and the parent-tag test limits matches to
        // variables of the aggregate's own entity type.
        if (desc.ItemType.IsAVariableType() && desc.ParentTag == parentTag && aggregate.TargetVariableName == desc.OldName) {
          aggregate.TargetVariableName = desc.NewName;
          break;
        }
      }
    }

    private static void RenameInReferenceUsages(VReference reference, IEnumerable<RenameDescriptor> descriptors) {
      foreach (RenameDescriptor desc in descriptors) {
        // Reference conditions are keyed by attribute names of the base type, so a renamed
        // attribute of that type has its condition moved to the new key.
        if (desc.ItemType == ModelTreeNodeType.EntityAttribute && desc.ParentTag == reference.BaseTypeTag && reference.Conditions.ContainsKey(desc.OldName)) {
          VExpressionText condX = reference.Conditions[desc.OldName];
          reference.Conditions.Remove(desc.OldName);
          reference.Conditions.Add(desc.NewName, condX);
        }
      }
      // BaseTypeTag is updated after the loop so the comparison above uses the pre-rename tag.
      reference.BaseTypeTag = UpdateCapsuleTag(reference.BaseTypeTag, descriptors);
    }

    private static void RenameInCollectionUsages(VCollection collection, IEnumerable<RenameDescriptor> descriptors) {
      // The collection's own parent tag, its base type name and its companion type name are each
      // updated independently.
      collection.ParentTag = UpdateCapsuleTag(collection.ParentTag, descriptors);
      foreach (RenameDescriptor desc in descriptors) {
        if (desc.ItemType == ModelTreeNodeType.EntityType && collection.BaseType == desc.OldName) {
          collection.BaseType = desc.NewName;
        }
        if (desc.ItemType == ModelTreeNodeType.EntityType && collection.CompanionEntityType == desc.OldName) {
          collection.CompanionEntityType = desc.NewName;
        }
      }
    }

    /// <summary>
    /// Any capsule can include components by name, so each component rename updates every matching
    /// inclusion in this capsule.
    /// </summary>
    private static void RenameInCapsuleUsages(Capsule capsule, IEnumerable<RenameDescriptor> descriptors) {
      foreach (RenameDescriptor desc in descriptors) {
        if (desc.ItemType == ModelTreeNodeType.Component) {
          foreach (ComponentInclusion ci in capsule.AllComponentInclusions.Where(ci => desc.OldName == ci.ComponentName)) {
            ci.ComponentName = desc.NewName;
          }
        }
      }
    }

    private static void RenameInDiagramUsages(Diagram diagram, IEnumerable<RenameDescriptor> descriptors) {
      foreach (RenameDescriptor desc in descriptors) {
        // Only item types that have a diagram node type are passed to RenameItemNode; other
        // descriptors are ignored for node renaming.
        if (NodeTypesUtils.HasValueForModelItemType(desc.ItemType)) {
          diagram.RenameItemNode(NodeTypesUtils.FromModelItemType(desc.ItemType), desc.ParentTag, desc.OldName, desc.NewName, desc.NewName);
        }
      }
      // A second pass rewrites node owner tags. A node is written back only when UpdateCapsuleTag
      // returned a different tag.
      foreach (Node n in diagram.AllNodes.ToArray()) {
        CapsuleTag newTag = UpdateCapsuleTag(n.OwnerTag, descriptors);
        if (newTag != n.OwnerTag) {
          Node redefinedNode = n;
          redefinedNode.OwnerTag = newTag;
          diagram.UpdateNode(redefinedNode);
        }
      }
    }

    private static void RenameInEntityTypeUsages(EntityType entityType, IEnumerable<RenameDescriptor> descriptors) {
      foreach (RenameDescriptor desc in descriptors) {
        // Entity types can name a data entity type, and that name follows an entity-type rename.
        if (desc.ItemType == ModelTreeNodeType.EntityType && entityType.DataEntityTypeName == desc.OldName) {
          entityType.DataEntityTypeName = desc.NewName;
        }
      }
    }

    /// <summary>
    /// Each charted item stores a variable name plus an owner tag and a display parent name, and
    /// all three are kept consistent.
    /// </summary>
    private static void RenameInChartUsages(VChartDefinition chartDef, IEnumerable<RenameDescriptor> descriptors) {
      foreach (var chartedVar in chartDef.ChartedItems) {
        foreach (RenameDescriptor desc in descriptors) {
          // The variable-name check runs before OwnerTag is updated, so it compares the
          // descriptor's ParentTag with the unrenamed owner tag.
          if (desc.ItemType.IsAVariableType() && chartedVar.OwnerTag == desc.ParentTag && chartedVar.VariableName == desc.OldName) {
            chartedVar.VariableName = desc.NewName;
          }
        }
        chartedVar.OwnerTag = UpdateCapsuleTag(chartedVar.OwnerTag, descriptors);
        // ParentName is re-derived from the possibly new tag rather than from a descriptor.
        chartedVar.ParentName = chartedVar.OwnerTag.TargetName;
      }
    }

    private static void RenameInMultiSliderUsages(VMultiSlider multiSlider, IEnumerable<RenameDescriptor> descriptors) {
      foreach (RenameDescriptor desc in descriptors) {
        if (desc.ItemType == ModelTreeNodeType.EntityType && VarNameNormalizer.FromUserInputForm(multiSlider.EntityTypeName, false) == VarNameNormalizer.FromUserInputForm(desc.OldName, false)) {
          multiSlider.EntityTypeName = desc.NewName;
        }
      }
    }

    /// <summary>
    /// Model-map nodes and links are identified by capsule tags. Any entry whose tag changes is
    /// removed under its old key and added again under the new one. The node filter receives only
    /// descriptors that carry an OldTag.
    /// </summary>
    private static void RenameInModelMapUsages(ModelMap modelMap, IEnumerable<RenameDescriptor> descriptors) {
      // Both loops iterate array copies because RemoveNode/AddNode and RemoveLink/AddLink modify
      // the collections being walked.
      foreach (ModelMapNodeDef mapNodeDef in modelMap.AllNodes.ToArray()) {
        ModelMapNodeDef newNodeDef = mapNodeDef;
        newNodeDef.TargetTag = UpdateCapsuleTag(mapNodeDef.TargetTag, descriptors);
        if (newNodeDef.TargetTag != mapNodeDef.TargetTag) {
          modelMap.RemoveNode(mapNodeDef.TargetTag);
          modelMap.AddNode(newNodeDef);
        }
      }
      foreach (ModelMapLinkDef oldLinkDef in modelMap.AllLinks.ToArray()) {
        ModelMapLinkDef newLinkDef = oldLinkDef;
        newLinkDef.FromTag = UpdateCapsuleTag(oldLinkDef.FromTag, descriptors);
        newLinkDef.ToTag = UpdateCapsuleTag(oldLinkDef.ToTag, descriptors);
        // A link is re-added if either end's tag changed; removal uses the original pair of tags
        // as the key.
        if (newLinkDef.FromTag != oldLinkDef.FromTag || newLinkDef.ToTag != oldLinkDef.ToTag) {
          modelMap.RemoveLink(oldLinkDef.FromTag, oldLinkDef.ToTag);
          modelMap.AddLink(newLinkDef);
        }
      }
      modelMap.NodeFilter?.UpdateRenamedCapsules(descriptors.Where(desc => desc.OldTag != null));
    }

    private static void RenameInMacroUsages(VUserMacro macro, IEnumerable<RenameDescriptor> descriptors) {
      foreach (RenameDescriptor desc in descriptors) {
        // Only variables owned by this macro are considered; a renamed variable is updated in
        // ValueVarName and in every position of InputVarNames.
        if (desc.ItemType.IsAVariableType() && desc.ParentTag == macro.MyTag) {
          if (macro.ValueVarName == desc.OldName) {
            macro.ValueVarName = desc.NewName;
          }
          for (int i = 0; i < macro.InputVarNames.Count; i++) {
            if (macro.InputVarNames[i] == desc.OldName) {
              macro.InputVarNames[i] = desc.NewName;
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs once for the Model node and updates data outside the capsule tree: built-in dataset
    /// files for renamed entity types, and data source mappings for renamed data entities and their
    /// attributes.
    /// </summary>
    private static void RenameInDataSets(Model model, IEnumerable<RenameDescriptor> descriptors) {
      foreach (RenameDescriptor desc in descriptors) {
        // Renaming EntityTypeNames in builtin datasets
        if (desc.ItemType == ModelTreeNodeType.EntityType) {
          // Only BuiltinDataSetFile entries across all input data sets are visited.
          foreach (BuiltinDataSetFile ds in model.InputDataSets.SelectMany(ds => ds.Files).Where(sh => sh is BuiltinDataSetFile)) {
            if (ds != null) {
              if (ds.Data.EntityTypeNames.Contains(desc.OldName)) {
                // updating EntityNames in BuiltInEntityData
                foreach (BuiltinEntityData builtEntity in ds.Data[desc.OldName].Where(k => k.EntityTypeName == desc.OldName)) {
                  // This is a substring replace on every occurrence: an entity named "Truck1" of
                  // type "Truck" renamed to "Lorry" becomes "Lorry1".
                  if (builtEntity.EntityName.Contains(desc.OldName)) {
                    builtEntity.EntityName = builtEntity.EntityName.Replace(desc.OldName, desc.NewName);
                  }
                }
                // updaing EntityTypeNames in BuiltinData
                ds.Data[desc.OldName].EntityTypeName = desc.NewName;
              }
            }
          }
        }

        // Updating EntityTypes(DataEntity)-Mapping and Attributes-DataSourceMapping
        if (desc.ItemType == ModelTreeNodeType.EntityAttribute) {
          // Attribute renames affect data source mappings only when the attribute's parent
          // capsule, found by ParentTag, is an entity type marked as a data entity.
          bool dataEntityWithAttributesMatch = model.CapsuleByTag(desc.ParentTag) is EntityType vEnt && vEnt.IsDataEntity;
          if (dataEntityWithAttributesMatch) {
            model.UpdateDataSourceMappings(Model.DataSourceMappingUpdateType.RenameAttribute, desc);
          }
        }
        if (desc.ItemType == ModelTreeNodeType.EntityType) {
          // Entity types are found by OldTag here, which still resolves because item renaming
          // happens after this pass.
          bool dataEntityMatch = model.CapsuleByTag(desc.OldTag) is EntityType vEntType && vEntType.IsDataEntity;
          if (dataEntityMatch) {
            model.UpdateDataSourceMappings(Model.DataSourceMappingUpdateType.RenameDataEntityType, desc);
          }
        }
      }
    }

    #endregion Private Methods

    /// <summary>
    /// Holds one token's position range and the replacement name; UpdateExpression collects these
    /// and applies them from the highest StartIndex down.
    /// </summary>
    private class TextReplacement {

      #region Public Properties

      public int StartIndex { get; private set; }
      public int StopIndex { get; private set; }
      public string NewText { get; private set; }

      #endregion Public Properties

      #region Public Constructors

      public TextReplacement(ITokenInfo token, RenameDescriptor descriptor) {
        StartIndex = token.StartIndex;
        StopIndex = token.StopIndex;
        NewText = descriptor.NewName;
      }

      #endregion Public Constructors
    }

    #region Public Methods

    /// <summary>
    /// Returns the tag a capsule will have after the renames. Null input gives null. An exact
    /// OldTag match gives that descriptor's NewTag. Otherwise the tag's ancestors are walked from
    /// the nearest upward, and the first renamed ancestor is swapped through ReplaceAncestor. A tag
    /// with no renamed self or ancestor comes back unchanged.
    /// </summary>
    public static CapsuleTag UpdateCapsuleTag(CapsuleTag origTag, IEnumerable<RenameDescriptor> descriptors) {
      if (origTag == null) {
        return null;
      }
      // Only capsule-type descriptors can change a tag, so non-capsule renames are filtered out.
      IEnumerable<RenameDescriptor> capsuleTypeDescs = descriptors.Where(d => d.ItemType.IsACapsuleType());
      if (!capsuleTypeDescs.Any()) {
        return origTag; // no capsule types to rename...
      }
      foreach (RenameDescriptor desc in capsuleTypeDescs) {
        if (desc.OldTag == origTag) {
          return desc.NewTag;
        }
      }
      // otherwise descend ancestors
      CapsuleTag ancestorTag = origTag;
      // Example: a tag whose parent is a renamed entity type has no direct match, but the walk
      // finds the parent and rebuilds the tag with the parent's new tag while keeping its own
      // part.
      while (ancestorTag.HasParentTag) {
        ancestorTag = ancestorTag.ParentTag;
        foreach (RenameDescriptor desc in capsuleTypeDescs) {
          if (desc.OldTag == ancestorTag) {
            return origTag.ReplaceAncestor(desc.OldTag, desc.NewTag);
          }
        }
      }
      // Reached when neither the tag nor any ancestor matches a renamed capsule.
      return origTag;
    }

    #endregion Public Methods

  }
}
