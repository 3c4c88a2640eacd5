/*
 * Converts VAction objects to and from XML elements. Writing builds an Action element that holds a
 * Properties child, then lets CapsuleSerializer add the capsule's own data to the same element.
 * Reading reverses this: it creates an action under the parent tag, lets CapsuleSerializer fill it
 * from the element, then applies the Properties child if there is one. Most optional string
 * properties are written only when non-empty and read back as null when their element is missing.
 * Allocation configs are nested inside Properties only for Allocate and Market actions, and are
 * read back into numbered slots in document order.
 */
using System;
using System.Xml.Linq;
using SynoLio;
using VenUtils;
using System.Collections.Generic;

namespace GarveRo.Serial
{
	internal static class ActionSerializer
	{

		public static XElement ActionToElement(VAction action)
		{
			XElement elem = new XElement(Names.Action_El);
			elem.Add(ActionToPropertiesElem(action));

			CapsuleSerializer.StoreCapsuleInElement(action, elem);
			return elem;
		}

		public static VAction MakeActionFromElement(XElement elem, CapsuleTag parentTag)
		{
			// The constructor needs a name, so "temp" is passed here; the element's capsule data
			// is applied by the next call, before any properties are read.
			VAction action = new VAction("temp", parentTag);

			CapsuleSerializer.InitCapsuleFromElement(elem, action);

			XElement propsEl = elem.Element(Names.Properties_El);
			// An element with no Properties child yields an action whose properties keep the
			// values the constructor gave them.
			if (propsEl != null) InitActionFromPropertiesElem(propsEl, action);


			return action;
		}

		private static XElement ActionToPropertiesElem(VAction action)
		{
			XElement elem = new XElement(Names.Properties_El);
			// Type and sort order are always written; the read side parses them back and falls
			// back to None when parsing throws ArgumentException.
			elem.Add(new XElement(Names.ActType_El, action.ActionType));
			elem.Add(new XElement(Names.ActSortOrder_El, action.SortOrder));


			if (!string.IsNullOrEmpty(action.EntityTypeToCreate))
			{
				elem.Add(new XElement(Names.ActCreatedEntityType_El, action.EntityTypeToCreate));
			}

			if (!string.IsNullOrEmpty(action.EntityRefToDelete))
			{
				elem.Add(new XElement(Names.ActDeletedEntity_El, action.EntityRefToDelete));
			}

			if (!string.IsNullOrEmpty(action.NumberToCreate))
			{
				elem.Add(new XElement(Names.ActQuantity_El, action.NumberToCreate));
			}

			if (action.EntityTagToGet != null)
			{
				// The tag is written in its storable string form so the read side can rebuild it
				// with CapsuleTag.NewFromStorableString.
				elem.Add(new XElement(Names.ActGetEntityType_El, action.EntityTagToGet.ToStorableString()));
			}


			// The container is written only when there is at least one entry; each entry becomes
			// an Attribute element whose value attribute holds the expression's user text.
			if (action.EntityKeyAttributeValues != null && action.EntityKeyAttributeValues.Count > 0)
			{
				XElement keyValueEl = new XElement(Names.ActEntityKeyAttributes_El);
				foreach (KeyValuePair<string, VExpressionText> kv in action.EntityKeyAttributeValues)
				{
					keyValueEl.Add(new XElement(Names.Attribute_El,
						new XAttribute(Names.Name_At, kv.Key),
						new XAttribute(Names.Value_At, kv.Value.UserText)));
				}

				elem.Add(keyValueEl);
			}

			if (!string.IsNullOrEmpty(action.CollectionRefToProcess))
			{
				elem.Add(new XElement(Names.ActProcessedCollection_El, action.CollectionRefToProcess));
			}

			if (!string.IsNullOrEmpty(action.CollectionFilter))
			{
				elem.Add(new XElement(Names.ActCollectionFilter_El, action.CollectionFilter));
			}

			if (!string.IsNullOrEmpty(action.SortBy))
			{
				elem.Add(new XElement(Names.ActSortBy_El, action.SortBy));
			}

			if (!string.IsNullOrEmpty(action.MaximumToSelect))
			{
				elem.Add(new XElement(Names.ActMaximumToSelect_El, action.MaximumToSelect));
			}

			if (!string.IsNullOrEmpty(action.ProcessWhileCondition))
			{
				elem.Add(new XElement(Names.ActProcessWhile_El, action.ProcessWhileCondition));
			}

			if (!string.IsNullOrEmpty(action.EntityTypeForProcessList))
			{
				elem.Add(new XElement(Names.ActProcessListEntityType_El, action.EntityTypeForProcessList));
			}

			// Market price and allocation configs are written only for these two action types;
			// other types never produce these elements.
			if (action.ActionType == ActionTypes.Allocate || action.ActionType == ActionTypes.Market)
			{
				if (!string.IsNullOrEmpty(action.MarketPrice.UserText))
				{
					elem.Add(new XElement(Names.ActMarketPrice_El, action.MarketPrice.UserText));
				}

				// A Market action writes slots 0 and 1, and an Allocate action writes only slot 0;
				// the read side relies on this order to choose the reference prefix for each slot.
				int numAllocCfgs = action.ActionType == ActionTypes.Market ? 2 : 1;
				XElement cfgsEl = new XElement(Names.ActAllocationConfigs_El);
				for (int i = 0; i < numAllocCfgs; i++)
				{
					cfgsEl.Add(AllocationConfigToElement(action.GetAllocationConfig(i)));
				}

				elem.Add(cfgsEl);
			}

			return elem;
		}

		private static void InitActionFromPropertiesElem(XElement propsEl, VAction action)
		{
			try
			{
				action.ActionType = EnumUtils.Parse<ActionTypes>((string)propsEl.Element(Names.ActType_El));
			}
			catch (ArgumentException)
			{
				action.ActionType = ActionTypes.None;
			}

			try
			{
				action.SortOrder = EnumUtils.Parse<ActionSortTypes>((string)propsEl.Element(Names.ActSortOrder_El));
			}
			catch (ArgumentException)
			{
				action.SortOrder = ActionSortTypes.None;
			}


			// Casting a missing element to string gives null, so every absent optional property is
			// read back as null rather than as an empty string.
			action.EntityTypeToCreate = (string)propsEl.Element(Names.ActCreatedEntityType_El);
			action.EntityRefToDelete = (string)propsEl.Element(Names.ActDeletedEntity_El);
			action.NumberToCreate = (string)propsEl.Element(Names.ActQuantity_El);

			// With ?.Value a missing element gives null, the block is skipped, and EntityTagToGet
			// keeps its constructed value.
			string entityTagString = propsEl.Element(Names.ActGetEntityType_El)?.Value;
			if (!string.IsNullOrEmpty(entityTagString))
			{
				try
				{
					CapsuleTag entityTag = CapsuleTag.NewFromStorableString(entityTagString);
					action.EntityTagToGet = entityTag;
				}
				catch { } //old Ventity4 file - nothing we can do here
			}


			XElement keyAttsEl = propsEl.Element(Names.ActEntityKeyAttributes_El);
			if (keyAttsEl != null)
			{
				// Each child must carry both the name and value attributes; if either is missing,
				// .Value on the null attribute throws and the load fails.
				foreach (XElement kvEl in keyAttsEl.Elements())
				{
					action.EntityKeyAttributeValues.Add(
						kvEl.Attribute(Names.Name_At).Value,   //key
						new VExpressionText(kvEl.Attribute(Names.Value_At).Value)); //value
				}
			}

			action.CollectionRefToProcess = (string)propsEl.Element(Names.ActProcessedCollection_El);
			action.CollectionFilter = (string)propsEl.Element(Names.ActCollectionFilter_El);

			action.SortBy = (string)propsEl.Element(Names.ActSortBy_El);
			action.MaximumToSelect = (string)propsEl.Element(Names.ActMaximumToSelect_El);
			action.ProcessWhileCondition = (string)propsEl.Element(Names.ActProcessWhile_El);

			action.EntityTypeForProcessList = (string)propsEl.Element(Names.ActProcessListEntityType_El);
			// MarketPrice is always assigned, even for action types that never write it; when the
			// element is missing, the expression is built from null.
			action.MarketPrice = new VExpressionText((string)propsEl.Element(Names.ActMarketPrice_El));

			XElement cfgsEl = propsEl.Element(Names.ActAllocationConfigs_El);
			if (cfgsEl != null)
			{
				int numAllocCfgs = 0;
				// numAllocCfgs is the slot index, so configs are stored in the order they appear
				// in the file.
				foreach(XElement oneCfgEl in cfgsEl.Elements(Names.ActAllocationConfig_El))
				{
					AllocationConfig allocCfg = MakeAllocationConfigFromElement(oneCfgEl);
					// The built-in reference name is not stored: it is the prefix of the slot
					// (ref, or dem and sup of a Market) before the collection's base type.
					if (!string.IsNullOrEmpty(allocCfg.CollectionBaseType))
						allocCfg.CollectionReferenceName = (action.ActionType != ActionTypes.Market ? VReference.BI_REF_PREFIX
							: numAllocCfgs == 0 ? VReference.BI_DEM_PREFIX : VReference.BI_SUP_PREFIX) + allocCfg.CollectionBaseType;
					// Example: a Market action whose two configs both have base type "X" gets
					// BI_DEM_PREFIX + "X" in slot 0 and BI_SUP_PREFIX + "X" in slot 1; for an
					// Allocate action, slot 0 gets BI_REF_PREFIX + "X".
					action.PutAllocationConfig(numAllocCfgs, allocCfg);
					numAllocCfgs++;
				}
			}
		}

		

		private static XElement AllocationConfigToElement(AllocationConfig allocCfg)
		{
			XElement elem = new XElement(Names.ActAllocationConfig_El);

			// Each expression is written only when its user text is non-empty, and the read side
			// rebuilds a missing one from null.
			if (!string.IsNullOrEmpty(allocCfg.CollectionExpression.UserText))
				elem.Add(new XElement(Names.ActAllocationCollection_El, allocCfg.CollectionExpression.UserText));

			if (!string.IsNullOrEmpty(allocCfg.CollectionBaseType))
				elem.Add(new XElement(Names.ActCollectionBaseType_El, allocCfg.CollectionBaseType));

			if (!string.IsNullOrEmpty(allocCfg.Quantity.UserText))
				elem.Add(new XElement(Names.ActAllocationQuantity_El, allocCfg.Quantity.UserText));

			if (!string.IsNullOrEmpty(allocCfg.RequestedAmount.UserText))
				elem.Add(new XElement(Names.ActRequestedAmount_El, allocCfg.RequestedAmount.UserText));

			if (!string.IsNullOrEmpty(allocCfg.RequestPriority.UserText))
				elem.Add(new XElement(Names.ActRequestPriority_El, allocCfg.RequestPriority.UserText));

			if (!string.IsNullOrEmpty(allocCfg.StandardDeviation.UserText))
				elem.Add(new XElement(Names.ActStandardDeviation_El, allocCfg.StandardDeviation.UserText));

			if (!string.IsNullOrEmpty(allocCfg.ResultVariable.UserText))
				elem.Add(new XElement(Names.ActResultVariable_El, allocCfg.ResultVariable.UserText));

			if (!string.IsNullOrEmpty(allocCfg.DemandCurve.UserText))
				elem.Add(new XElement(Names.ActDemandCurve_El, allocCfg.DemandCurve.UserText));


			// IntegerAllocation is always written, but the read side sets it only when the element
			// exists; otherwise it keeps the AllocationConfig default.
			elem.Add(new XElement(Names.ActIsInteger_El, allocCfg.IntegerAllocation));

			return elem;
		}

		private static AllocationConfig MakeAllocationConfigFromElement(XElement elem)
		{
			AllocationConfig allocCfg = new AllocationConfig();

			allocCfg.CollectionExpression = new VExpressionText((string)elem.Element(Names.ActAllocationCollection_El));
			allocCfg.CollectionBaseType = (string)elem.Element(Names.ActCollectionBaseType_El);
			allocCfg.Quantity = new VExpressionText((string)elem.Element(Names.ActAllocationQuantity_El));
			allocCfg.RequestedAmount = new VExpressionText((string)elem.Element(Names.ActRequestedAmount_El));
			allocCfg.RequestPriority = new VExpressionText((string)elem.Element(Names.ActRequestPriority_El));
			allocCfg.StandardDeviation = new VExpressionText((string)elem.Element(Names.ActStandardDeviation_El));
			allocCfg.ResultVariable = new VExpressionText((string)elem.Element(Names.ActResultVariable_El));
			allocCfg.DemandCurve = new VExpressionText((string)elem.Element(Names.ActDemandCurve_El));

			if (elem.Element(Names.ActIsInteger_El) != null)
			{
				// The explicit bool conversion accepts the XML boolean forms that the write side
				// produces, and throws FormatException on any other text.
				allocCfg.IntegerAllocation = (bool)elem.Element(Names.ActIsInteger_El);
			}


			return allocCfg;
		}
	}
}
