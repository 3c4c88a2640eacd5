/*
 * Saves a VMultiChart as its name, its CapsuleTag in storable text form and the names of the
 * charts it holds, then rebuilds one from that XML. Only chart names are kept, and FromElement
 * hands them to AddCharts. A tag whose parsing throws ArgumentException is dropped without
 * stopping the load.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;


namespace GarveRo.Serial
{
	internal static class MultichartSerializer
	{
		public static XElement ToElement(VMultiChart multichart)
		{
			XElement retval = new XElement(Names.Multichart_El);
			retval.Add(new XAttribute(Names.Name_At, multichart.Name));
            retval.Add(new XElement(Names.Multichart_Tag,
                        new XAttribute(Names.Multichart_Tag, multichart.OwnTag?.ToStorableString() ?? string.Empty)));
            XElement contained = new XElement(Names.Multichart_ContainedControls_El);
            foreach (var chartdef in multichart.Chartlist)
            {
                contained.Add(new XElement(Names.Multichart_ContainedControl_El,
                    new XAttribute(Names.Multichart_ContainedControl_Name, chartdef.Name)));
            }
            // IsEmpty stays true while no item was added, so a multichart without charts gets no
            // wrapper element, and FromElement then leaves its chart list untouched.
            if (!contained.IsEmpty)
            {
                retval.Add(contained);
            } 
			return retval;
		}

		public static VMultiChart FromElement(XElement elem)
		{
            VMultiChart multichart = new VMultiChart(elem.Attribute(Names.Name_At).Value);

            XElement CapsuleTagElm = elem.Element(Names.Multichart_Tag);
            if (CapsuleTagElm is not null)
            {
                // The value is read through LastAttribute rather than by name; ToElement writes
                // exactly one attribute on this element, so it is that one.
                string taglit = CapsuleTagElm.LastAttribute.Value;
                try
                {
                    multichart.OwnTag = CapsuleTag.NewFromStorableString(taglit);
                }
                catch (ArgumentException)
                {
                    // suppress the exception, but leave OwnTag = null
                }
            }
            XElement containedcharts = elem.Element(Names.Multichart_ContainedControls_El);
            if (containedcharts is not null)
            {
                List<string> chartnames = new List<string>();
                foreach (var chartelm in containedcharts.Elements(Names.Multichart_ContainedControl_El))
                {
                    chartnames.Add(chartelm.Attribute(Names.Multichart_ContainedControl_Name).Value);
                }
                // Names keep document order, and AddCharts gets the whole list in one call and is
                // never called with an empty one.
                if (chartnames.Count > 0)
                {
                    multichart.AddCharts(chartnames);
                }
            }
            return multichart;
		}
	}
}
