/*
 * Converts an EntityType to an XML element and back. Writing adds a Properties child with the
 * singular flag, the data-entity flag and an optional data entity type name, then lets
 * CapsuleSerializer store its own content in the same element. Reading applies whichever property
 * elements are present to a new EntityType before CapsuleSerializer initializes it from the same
 * element.
 */
using System.Xml.Linq;
using System;

namespace GarveRo.Serial;

internal static class EntityTypeSerializer {
  public static XElement EntityTypeToElement(EntityType entityType) {
    XElement entityTypeElem = new XElement(Names.EntityType_El);
    entityTypeElem.Add(EntityTypeToPropertiesElem(entityType));

    CapsuleSerializer.StoreCapsuleInElement(entityType, entityTypeElem);

    return entityTypeElem;
  }

  public static EntityType MakeEntityTypeFromElement(XElement elem) {
    EntityType entityType = new EntityType("temp");

    // The Properties child is optional; when it is absent, the new entity type keeps the values
    // its constructor set.
    XElement propsEl = elem.Element(Names.Properties_El);
    if (propsEl != null) {
      InitEntityTypeFromPropertiesElem(propsEl, entityType);
    }

    CapsuleSerializer.InitCapsuleFromElement(elem, entityType);

    return entityType;
  }

  /// <summary>
  /// create an XML element containing entity type properties,
  /// </summary>
  private static XElement EntityTypeToPropertiesElem(EntityType entityType) {
    XElement propsEl = new XElement(Names.Properties_El);

    propsEl.Add(new XElement(Names.IsSingular_El, entityType.IsSingular));
    propsEl.Add(new XElement(Names.IsDataEntityType_El, entityType.IsDataEntity));

    // A null or empty name writes no element, so reading it back leaves the constructor's value in
    // place.
    if (!String.IsNullOrEmpty(entityType.DataEntityTypeName)) {
      propsEl.Add(new XElement(Names.DataEntityTypeName_El, entityType.DataEntityTypeName));
    }

    return propsEl;
  }

  /// <summary>
  /// load entity type's properties from a PropertiesEl element
  /// </summary>
  private static void InitEntityTypeFromPropertiesElem(XElement propsEl, EntityType entityType) {
    if (propsEl.Element(Names.IsSingular_El) != null) {
      // The explicit bool cast accepts "true", "false", "1" or "0"; any other text throws
      // FormatException.
      entityType.IsSingular = (bool)propsEl.Element(Names.IsSingular_El);
    }

    if (propsEl.Element(Names.IsDataEntityType_El) != null) {
      entityType.IsDataEntity = (bool)propsEl.Element(Names.IsDataEntityType_El);
    }

    if (propsEl.Element(Names.DataEntityTypeName_El) != null) {
      entityType.DataEntityTypeName = (string)propsEl.Element(Names.DataEntityTypeName_El);
    }
  }
}
