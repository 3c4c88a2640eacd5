/*
 * Writes a VImage as an Image element with a Name attribute and a nested Image child whose
 * attribute holds the source, and reads that shape back.
 */
using System.Xml.Linq;
using System;

namespace GarveRo.Serial;

internal static class ImageSerializer {
  public static XElement ToElement(VImage image) {
    XElement Image_El = new XElement(Names.Image_El);
    Image_El.Add(new XAttribute(Names.Name_At, image.Name));
    // A null source is written as an empty string, so it reads back as empty rather than null.
    XElement Sim = new XElement(Names.Image_El, new XAttribute(Names.Image_At, image.ImageSource ?? String.Empty));
    Image_El.Add(Sim);
    return Image_El;
  }

  public static VImage FromElement(XElement elem) {
    VImage vimg =  new VImage(elem.Attribute(Names.Name_At).Value);
    XElement Sim = elem.Element(Names.Image_El);
    if (Sim != null && Sim.Attribute(Names.Image_At).Value != null) {
      vimg.ImageSource = Sim.Attribute(Names.Image_At).Value;
    }
    return vimg;
  }

}
