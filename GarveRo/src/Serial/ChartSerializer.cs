using System;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using SynoLio;
using VenUtils.ExtensionMethods;

using GarveRo.Charting;
using GarveRo;

namespace GarveRo.Serial
{
    internal static class ChartSerializer
    {
        //######################################################################################
        //# Chart serialization
        //######################################################################################
        public static XElement ChartToElement( VChartDefinition chart )
        {
            XElement r = new XElement( Names.Chart_El );
            r.Add( new XAttribute( Names.Name_At , chart.Name ) );

            XElement plottedItems = new XElement(Names.PlottedItems_El);
            // Each charted variable becomes one PlottedItem element with its variable name and its
            // owner tag in storable-string form, which the reader turns back into a tag with
            // CapsuleTag.NewFromStorableString.
            foreach(VChartVariable plottedItem in chart.ChartedItems){
                plottedItems.Add(new XElement(Names.PlottedItem_El, 
                    new XAttribute(Names.VariableName_At, plottedItem.VariableName),
                    new XAttribute(Names.OwnerTag_At, plottedItem.OwnerTag.ToStorableString())));
            }
            // IsEmpty is true while the element has no child content, so a chart with no charted
            // items writes no plotted-items element; the reader treats a missing element as no
            // items.
            if(!plottedItems.IsEmpty){
                r.Add(plottedItems);
            }
            // The attribute has the same name as its element, and the reader takes LastAttribute,
            // which here is the only one; a null title is stored as an empty string.
            r.Add(new XElement(Names.Chart_TitleText, new XAttribute(Names.Chart_TitleText, chart.MainTitleText??"")));
            // The view type is stored as the enum member name so the reader can get it back with
            // Enum.Parse.
            r.Add(new XElement(Names.Chart_ViewType, 
                new XAttribute(Names.Chart_ViewType, chart.ChartType.ToString()??"Line")));
            if (chart.TitleCollection.VChartTitles.Count > 0)
            {
                // SerialUtils works with System.Xml XmlElement, so its OuterXml is re-parsed into
                // an XElement before it is added; the title collection is written only when it
                // holds at least one title.
                XElement titleCollection = System.Xml.Linq.XElement.Parse(SerialUtils.SerializeToXmlElement(chart.TitleCollection).OuterXml);
                r.Add(titleCollection);
            }
            // The legend is written only when its visibility is DefaultBoolean.True; otherwise the
            // reader keeps the legend that VChartDefinition starts with.
            if (chart.Legend.General.Visibility == DevExpress.Utils.DefaultBoolean.True)
            {
                XElement legend = System.Xml.Linq.XElement.Parse(SerialUtils.SerializeToXmlElement(chart.Legend).OuterXml);
                r.Add(legend);
            }
            // Area and diagram are written unconditionally, unlike the other serialized parts.
            XElement Area = System.Xml.Linq.XElement.Parse(SerialUtils.SerializeToXmlElement(chart.ChartArea).OuterXml);
            r.Add(Area);
            XElement Diagram = System.Xml.Linq.XElement.Parse(SerialUtils.SerializeToXmlElement(chart.ChartDiagram).OuterXml);
            r.Add(Diagram);
            if (chart.ScenarioCollection.ScenarioNameList.Count > 0)
            {
                XElement scenarios = System.Xml.Linq.XElement.Parse(SerialUtils.SerializeToXmlElement(chart.ScenarioCollection).OuterXml);
                r.Add(scenarios);
            }
            if (chart.DataStyleCollection.DataStyles.Count > 0)
            {
                // The data styles are given the current charted variables and scenario roster
                // before serialization.
                SetModelObjectsToChartDataStyles(chart);
                XElement dataStyle = System.Xml.Linq.XElement.Parse(SerialUtils.SerializeToXmlElement(chart.DataStyleCollection).OuterXml);
                r.Add(dataStyle);
            }

            return r;
        }

        //---------------------------------------------------------------------
        //    Import
        //---------------------------------------------------------------------

        public static VChartDefinition MakeChartFromElement( XElement elem, CapsuleTag parentTag = null)
        {
            // The name attribute is required; a missing attribute makes Value throw
            // NullReferenceException.
            VChartDefinition chart = new VChartDefinition( elem.Attribute( Names.Name_At ).Value );

            XElement plottedItems = elem.Element(Names.PlottedItems_El);
            if( plottedItems != null)//for import from older XML versions
            {
                // Elements named "PlotedItems" carry the variable name in an attribute of the same
                // name and no owner tag, so parentTag (null by default) is used as their owner.
                foreach (XElement v in plottedItems.Elements("PlotedItems"))
                {
                    chart.AddChartedItem(parentTag, v.Attribute("PlotedItems").Value);
                }
                // Only ArgumentException, as thrown while parsing the owner tag, skips an entry; a
                // missing attribute throws NullReferenceException and is not caught here.
                foreach (XElement item in plottedItems.Elements(Names.PlottedItem_El))
                {
                    try
                    {
                        CapsuleTag aTag = CapsuleTag.NewFromStorableString(item.Attribute(Names.OwnerTag_At).Value);
                        string v = item.Attribute(Names.VariableName_At).Value;

                        chart.AddChartedItem(aTag, v);
                    } catch (ArgumentException)
                    {
                        continue;
                    }
                }
            }

            XElement viewType0Check = elem.Element(Names.Chart_ViewType);
            if (viewType0Check != null)
            {
                // Enum.Parse throws ArgumentException when the stored text is not a ViewType
                // member name, and that exception propagates out of this method.
                chart.ChartType = (ViewType)Enum.Parse(typeof(ViewType), viewType0Check.LastAttribute.Value);
            }
            // Each serialized part is converted back through SerialUtils.ToXmlElement and
            // deserialized; a part that is absent keeps the value VChartDefinition was constructed
            // with.
            XElement item1 = elem.Element(Names.Chart_TitleCollection);
            if (item1 != null)
            {
                chart.TitleCollection = SerialUtils.DeserializeFromXmlElement<VChartTitleCollection>(SerialUtils.ToXmlElement(item1));
            }

            XElement item2 = elem.Element(Names.Chart_Area);
            if (item2 != null)
            {
                chart.ChartArea = SerialUtils.DeserializeFromXmlElement<VChartArea>(SerialUtils.ToXmlElement(item2));
            }

            XElement item3 = elem.Element(Names.Chart_Diagram);
            if (item3 != null)
            {
                chart.ChartDiagram = SerialUtils.DeserializeFromXmlElement<VChartDiagram>(SerialUtils.ToXmlElement(item3));
            }

            XElement item4 = elem.Element(Names.Chart_Legend);
            if (item4 != null)
            {
                chart.Legend = SerialUtils.DeserializeFromXmlElement<VChartLegend>(SerialUtils.ToXmlElement(item4));
            }

            XElement item5 = elem.Element(Names.Chart_ScenarioCollection);
            if (item5 != null)
            {
                chart.ScenarioCollection = SerialUtils.DeserializeFromXmlElement<VChartScenarioCollection>(SerialUtils.ToXmlElement(item5));
            }

            XElement item6 = elem.Element(Names.Chart_DataStyleCollection);
            if (item6 != null)
            {
                chart.DataStyleCollection = SerialUtils.DeserializeFromXmlElement<VChartDataStyleCollection>(SerialUtils.ToXmlElement(item6));
                // Data styles are linked to the charted items after deserialization, which is why
                // the plotted items are read first.
                SetModelObjectsToChartDataStyles(chart);
            }

            XElement bckclr = elem.Element(Names.Chart_BackColor);
            if (bckclr != null)
            {
                // The back color is applied after the area is read, so when both are present this
                // value overrides the area's own back color.
                chart.ChartArea.BackColor = bckclr.LastAttribute.Value;
            }
            XElement title = elem.Element(Names.Chart_TitleText);
            if(title != null){
                chart.MainTitleText = title.LastAttribute.Value;
            }
            // When the title collection has titles, the first title's text replaces MainTitleText;
            // for example a title element holding "Sales" and a first title "Revenue" leave
            // MainTitleText as "Revenue". When TitleCollection is null, neither branch runs.
            VChartTitle vTitle = new VChartTitle();
            if(chart.TitleCollection?.VChartTitles != null && chart.TitleCollection.VChartTitles.Count > 0)
            {
                vTitle = chart.TitleCollection.VChartTitles[0];
                chart.MainTitleText = vTitle.Text;
            }
            else if(chart.TitleCollection?.VChartTitles != null && chart.TitleCollection.VChartTitles.Count == 0)
            {
                // With an empty collection, a new title built from MainTitleText is added, and the
                // separate color, size and visibility elements are applied to that title.
                vTitle.Text = chart.MainTitleText;

                chart.TitleCollection.VChartTitles.Add(vTitle);

                XElement titleClr = elem.Element(Names.Chart_TitleColor);
                if (titleClr != null)
                {
                    vTitle.TextColor = titleClr.LastAttribute.Value;
                }

                XElement titleSize = elem.Element(Names.Chart_TitleSize);
                if (titleSize != null)
                {
                    // Convert.ToSingle parses with the current culture; the rebuilt font is always
                    // Tahoma Regular at that size.
                    var fsize = System.Convert.ToSingle(titleSize.LastAttribute.Value);
                    vTitle.Font = new XmlFont(new System.Drawing.Font("Tahoma", fsize, System.Drawing.FontStyle.Regular));
                }

                XElement titleVisible = elem.Element(Names.Chart_ShowTitle);
                if (titleVisible != null)
                {
                    // Convert.ToBoolean accepts "True" or "False" in any letter case; any other
                    // text throws FormatException, which is not caught.
                    var visible = System.Convert.ToBoolean(titleVisible.LastAttribute.Value);
                    vTitle.Visibility = visible ? DefaultBoolean.True : DefaultBoolean.False;
                }
            }
            XElement legendVisible = elem.Element(Names.Chart_ShowLegend);
            // item4 == null limits these legend settings to files without a serialized legend
            // element, so a deserialized legend is never overwritten.
            if (legendVisible != null && item4 == null)
            {
                var visible = System.Convert.ToBoolean(legendVisible.LastAttribute.Value);
                chart.Legend.General.Visibility = visible ? DefaultBoolean.True : DefaultBoolean.False; 
            }
            XElement legendDefaultPos = elem.Element(Names.Chart_LegendDefaultPos);
            // A true default-position flag places the legend centered horizontally and below the
            // chart area, outside it.
            if (legendDefaultPos != null && item4 == null && System.Convert.ToBoolean(legendDefaultPos.LastAttribute.Value))
            {
                chart.Legend.General.AlignmentHorizontal = LegendAlignmentHorizontal.Center;
                chart.Legend.General.AlignmentVertical = LegendAlignmentVertical.BottomOutside;
            }
            XElement logScaleY = elem.Element(Names.Chart_LogScale);
            // Checking item3 == null means the log-scale and axis settings apply only when no
            // serialized diagram was read.
            if( logScaleY != null && item3 == null )
            {
                chart.ChartDiagram.PrimaryAxisY.Logarithmic = System.Convert.ToBoolean(logScaleY.LastAttribute.Value);
            }
            XElement titlesVisible = elem.Element(Names.Chart_TitlesVisible);
            if( titlesVisible != null && item3 == null )
            {
                var visible = System.Convert.ToBoolean(titlesVisible.LastAttribute.Value);
                // One flag sets the visibility of both primary axes at once.
                chart.ChartDiagram.PrimaryAxisX.Visibility = visible ? DefaultBoolean.True : DefaultBoolean.False;
                chart.ChartDiagram.PrimaryAxisY.Visibility = visible ? DefaultBoolean.True : DefaultBoolean.False;
            }

            return chart;
        }

        /// <summary>
        /// Fetches the scenario roster from ModelSerializer, copies ChartedItems into a list, and
        /// passes both to every data style; a null DataStyles list is skipped.
        /// </summary>
        private static void SetModelObjectsToChartDataStyles(VChartDefinition chart)
        {
            ModelScenarioRoster aScenarioRoster = ModelSerializer.GetScenarioRoster();

            var chartedVariables = chart.ChartedItems.ToList();
            if (chart.DataStyleCollection.DataStyles != null) {
                foreach (VChartDataStyle dataStyle in chart.DataStyleCollection.DataStyles) {
                    dataStyle.SetVariable(chartedVariables);
                    dataStyle.SetResult(aScenarioRoster);
                }
            }
        }
    }
}
