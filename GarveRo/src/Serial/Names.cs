/*
 * Holds the XML element and attribute names that the serializers use when writing and reading
 * model files, so the writer and the reader of each item refer to the same text. Each string
 * becomes an XName in no namespace when it is passed to XElement, XAttribute or Element, and
 * matching is case-sensitive. Several fields share one value, which works only while those names
 * are looked up under different parents, because Element(name) returns the first direct child with
 * that name. Changing a value changes both what is written and what is searched for, so XML
 * holding the old text is no longer found.
 */
namespace GarveRo.Serial
{
	/// <summary>
	/// The fields are static readonly rather than const, so their values are read from this class
	/// at run time and are not copied into callers at compile time.
	/// </summary>
	internal static class Names
	{
		// common names (used across model file types)
		public readonly static string Model_El = "Model";
		public readonly static string Model_UniqueID = "UniqueID";
		/// <summary>
		/// ModelUnits_El and Units_El both hold "Units". They can be told apart only by the element
		/// they sit under.
		/// </summary>
		public readonly static string ModelUnits_El = "Units";
		public readonly static string ModelUnit_El = "Unit";
		public readonly static string ModelUnitsCheckingConfig_El = "UnitsCheckingConfig";
		public readonly static string ModelUnitsCheckingEnabled_El = "CheckingEnabled";
		public readonly static string ModelMissingUnitsStatus_El = "MissingUnitsStatus";
		public readonly static string ModelDmnlConstsStatus_El = "DmnlConstsStatus";
		public readonly static string ActiveEntityTypes_El = "ActiveEntityTypes";
		public readonly static string Properties_El = "Properties";
		public readonly static string Property_El = "Property";
		public readonly static string EntitySet_El = "EntitySet";
		public readonly static string Entities_El = "Entities";
		public readonly static string EntityType_El = "EntityType";
		public readonly static string Component_El = "Component";
		public readonly static string Attributes_El = "Attributes";
		public readonly static string Attribute_El = "Attribute";
		public readonly static string AttrIsKey_El = "IsKey";
		/// <summary>
		/// AttrBaseType_El, CollBaseType_El and RefBaseType_El all hold "BaseType".
		/// </summary>
		public readonly static string AttrBaseType_El = "BaseType";
		public readonly static string AttrExpression_El = "Expression";
		public readonly static string AttrAutoIncrement_El = "AutoIncrement";
		public readonly static string AttrIsMappingAttribute_El = "IsMappingAttribute";
		public readonly static string AttrMapSubcollection_El = "MapSubcollection";
		public readonly static string AttrMapFromKeyAttribute_El = "MapFromKeyAttribute";
		public readonly static string AttrMapToAttribute_El = "MapToAttribute";
		public readonly static string Auxiliaries_El = "Auxiliaries";
		public readonly static string Auxiliary_El = "Auxiliary";
		/// <summary>
		/// AuxiliaryIsTriggerVariable and TriggerHasVariable carry neither an _El nor an _At
		/// suffix, so their field names do not say whether they name an element or an attribute.
		/// </summary>
		public readonly static string AuxiliaryIsTriggerVariable = "IsTriggerVariable";
		public readonly static string Aggregates_El = "Aggregates";
		public readonly static string Aggregate_El = "Aggregate";
		public readonly static string AggregateFunction_El = "AggregateFunction";
		public readonly static string AggregateMethodName_El = "AggregateMethodName";
		public readonly static string AggregateTargetVariable_El = "AggregateTargetVariable";
		public readonly static string AggregateNumRequired_El = "NumberRequired";
		public readonly static string AggregateStartOfRange_El = "StartOfRange";
		public readonly static string AggregateEndOfRange_El = "EndOfRange";
		public readonly static string AggregateIfEmptyExpr_El = "IfEmptyExpression";
		public readonly static string TableFunctions_El = "TableFunctions";
		public readonly static string TableFunction_El = "TableFunction";
		public readonly static string DataVars_El = "DataVariables";
		public readonly static string DataVar_El = "DataVariable";
		public readonly static string InputVarName_El = "InputVariableName";
		public readonly static string Interpolation_El = "Interpolation";
		public readonly static string Stocks_El = "Stocks";
		public readonly static string Stock_El = "Stock";
		public readonly static string Flows_El = "Flows";
		public readonly static string Flow_El = "Flow";
		public readonly static string From_El = "From";
		public readonly static string To_El = "To";
		public readonly static string Units_El = "Units";
		public readonly static string Equation_El = "Equation";
		public readonly static string Description_El = "Description";
		public readonly static string UnitsIn_El = "UnitsIn";
		public readonly static string UnitsOut_El = "UnitsOut";
		public readonly static string IsConstant_El = "IsConstant";
		/// <summary>
		/// In MultichartSerializer, a plural and singular pair like this is a wrapper element that
		/// holds one item element per entry.
		/// </summary>
		public readonly static string Causes_El = "Causes";
		public readonly static string Uses_El = "Uses";
		public readonly static string Cause_El = "Cause";
		public readonly static string Use_El = "Use";
		public readonly static string Diagrams_El = "Diagrams";
		public readonly static string Diagram_El = "Diagram";
		public readonly static string Charts_El = "Charts";
		public readonly static string Chart_El = "Chart";
		public readonly static string ModelMaps_El = "ModelMaps";
		public readonly static string ModelMap_El = "ModelMap";

        //	diagram stuff
        public readonly static string ItemTag_At = "ItemTag";
		/// <summary>
		/// The _El and _At suffixes do not decide how a name is used. MultiSliderSerializer uses
		/// Caption_At as both an element and an attribute name, and it uses MultiSlider_Val, which
		/// has no suffix, as both as well.
		/// </summary>
		public readonly static string FromTag_At = "FromTag";
		public readonly static string ToTag_At = "ToTag";
		public readonly static string Nodes_El = "Nodes";
		public readonly static string Node_El = "Node";
		public readonly static string Position_El = "Position";
		public readonly static string Label_El = "Label";
		public readonly static string RtfText_El = "RtfText";
		public readonly static string Button_El = "Button";
		public readonly static string Image_El = "Image";
		public readonly static string Slider_El = "Slider";
		/// <summary>
		/// MultiSlider_El holds "Container". MultiSliderSerializer uses it both for the outer
		/// element of a multi-slider and for the child that holds its bound variable.
		/// </summary>
		public readonly static string MultiSlider_El = "Container";
		public readonly static string Multichart_El = "MultiChart";
		public readonly static string Owner_El = "Owner";
		public readonly static string Links_El = "Links";
		public readonly static string Link_El = "Link";
		public readonly static string IsSingular_El = "IsSingular";
		public readonly static string IsDataEntityType_El = "IsDataEntityType";
		public readonly static string DataEntityTypeName_El = "DataEntityTypeName";
		public readonly static string Collections_El = "Collections";
		public readonly static string Collection_El = "Collection";
		public readonly static string CollBaseType_El = "BaseType";
		public readonly static string CollCompanion_El = "CompanionEntityType";
		public readonly static string Macro_El = "Macro";
		public readonly static string MacroValueVar_El = "ValueVar";
		public readonly static string MacroInputVars_El = "InputVars";
		public readonly static string Actions_El = "Actions";
		public readonly static string Action_El = "Action";
		public readonly static string ActType_El = "Type";
		/// <summary>
		/// ActSchedule_El and TrigSchedule_El both hold "Schedule".
		/// </summary>
		public readonly static string ActSchedule_El = "Schedule";
		public readonly static string ActCreatedEntityType_El = "CreatedEntityType";
		public readonly static string ActDeletedEntity_El = "DeletedEntity";
		public readonly static string ActQuantity_El = "Quantity";
		public readonly static string ActInvokedAction_El = "InvokedAction";
		public readonly static string ActGetEntityType_El = "GetEntityType";
		public readonly static string ActEntityKeyAttributes_El = "EntityKeyAttributes";
		public readonly static string ActProcessedCollection_El = "ProcessedCollection";
		public readonly static string ActCollectionFilter_El = "CollectionFilter";
		public readonly static string ActProcessListEntityType_El = "ProcessListEntityType";
		public readonly static string ActProcessWhile_El = "ProcessWhile";
		public readonly static string ActSortOrder_El = "SortOrder";
		public readonly static string ActSortBy_El = "SortBy";
		public readonly static string ActMaximumToSelect_El = "MaximumToSelect";
		/// <summary>
		/// ActCondition_El, RefCondition_El and TrigCondition_El all hold "Condition".
		/// </summary>
		public readonly static string ActCondition_El = "Condition";
		public readonly static string ActAllocationConfigs_El = "AllocationConfigs";
		public readonly static string ActAllocationConfig_El = "AllocationConfig";
		public readonly static string ActAllocationCollection_El = "AllocationCollection";
		public readonly static string ActCollectionBaseType_El = "CollectionBaseType";
		public readonly static string ActAllocationQuantity_El = "AllocationQuantity";
		public readonly static string ActMarketPrice_El = "MarketPrice";
		public readonly static string ActRequestedAmount_El = "RequestedAmount";
		public readonly static string ActRequestPriority_El = "RequestPriority";
		/// <summary>
		/// ActStandardDeviation_El is stored as "RequestWidth"; files hold that text, not the field
		/// name.
		/// </summary>
		public readonly static string ActStandardDeviation_El = "RequestWidth";
		public readonly static string ActDemandCurve_El = "DemandCurve";
		public readonly static string ActResultVariable_El = "ResultVariable";
		public readonly static string ActIsInteger_El = "IsInteger";
		public readonly static string References_El = "References";
		public readonly static string Reference_El = "Reference";
		public readonly static string RefBaseType_El = "BaseType";
		public readonly static string RefConditions_El = "Conditions";
		public readonly static string RefCondition_El = "Condition";
		public readonly static string Triggers_El = "Triggers";
		public readonly static string Trigger_El = "Trigger";
		public readonly static string TrigSeqNumber_El = "SequenceNumber";
		public readonly static string TrigCondition_El = "Condition";
		public readonly static string TrigTime_El = "TriggerTime";
		public readonly static string TrigSchedule_El = "Schedule";
		public readonly static string TrigActionRef_El = "ActionReference";
		public readonly static string TriggerHasVariable = "TriggerHasVariable";
		public readonly static string Mappings_El = "Mappings";
		public readonly static string Mapping_El = "Mapping";
		public readonly static string Viewers_El = "Viewers";
		public readonly static string Viewer_El = "Viewer";
		public readonly static string ViewerName_El = "ViewerName";
		public readonly static string MappingType_El = "MappingType";
		public readonly static string VariableMappings_El = "VariableMappings";
		public readonly static string VariableMapping_El = "VariableMapping";
		/// <summary>
		/// The inclusion names are stored as "ComponentIncludes" and "ComponentInclude".
		/// </summary>
		public readonly static string ComponentInclusions_El = "ComponentIncludes";
		public readonly static string ComponentInclusion_El = "ComponentInclude";

		//	diagram item attributes
		public readonly static string Name_At = "name";
		/// <summary>
		/// Name_At is lowercase "name" and Id_At is "ID", and both match case-sensitively. Each
		/// serializer shown reads the name attribute with Attribute(...).Value right at
		/// construction, so every item element must carry it.
		/// </summary>
		public readonly static string Id_At = "ID";
		public readonly static string Guid_At = "guid";
		public readonly static string FileName_At = "FileName";
		public readonly static string FromInclusion_At = "FromInclusion";
		public readonly static string UnitSynonymFor_At = "SynonymFor";
		public readonly static string UnitCompoundExpr_At = "CompoundExpr";
		public readonly static string NodeType_At = "NodeType";
		public readonly static string PartID_At = "PartID";
		public readonly static string MemberName_At = "MemberName";
		public readonly static string IsMidLabel_At = "IsMidLabel";
		/// <summary>
		/// CaptionHidden_AT, IsEditable_AT, IsGhost_AT, IsPrimary_AT and IsRtf_AT use an upper-case
		/// _AT suffix in the field name; the XML text is unaffected.
		/// </summary>
		public readonly static string CaptionHidden_AT = "CaptionHidden";
		public readonly static string Warning_At = "Warning";
		public readonly static string IsEditable_AT = "IsEditable";
		public readonly static string IsGhost_AT = "IsGhost";
		public readonly static string IsPrimary_AT = "IsPrimary";
		public readonly static string IsRtf_AT = "IsRtf";
		public readonly static string LocationX_At = "LocationX";
		public readonly static string LocationY_At = "LocationY";
		public readonly static string Height_At = "Height";
		public readonly static string Width_At = "Width";
		public readonly static string HomeDiagram_At = "HomeDiagram";

		//	Control Attributes
		public readonly static string OwnerTag_At = "OwnerTag";
		public readonly static string ReferenceName_At = "ReferenceName";
		public readonly static string LabelText_At = "LabelText";
		public readonly static string RtfText_At = "RtfText";

		/// <summary>
		/// Button_At shares "Button" with Button_El, and Button_Caption shares "CaptionHidden" with
		/// CaptionHidden_AT and Chart_CaptionHidden.
		/// </summary>
		public readonly static string Button_At = "Button";
		public readonly static string Button_Tag = "NaviCapsuleTag";
		public readonly static string Button_Name = "NaviDiagName";
		/// <summary>
		/// Button_BackColor and Slider_BackColor both hold "ControlBackColor", and both fore colors
		/// hold "ControlForeColor". The multi-slider colors use the plain "BackColor" and
		/// "ForeColor" instead.
		/// </summary>
		public readonly static string Button_BackColor = "ControlBackColor";
		public readonly static string Button_ForeColor = "ControlForeColor";
		public readonly static string Button_Caption = "CaptionHidden";
		/// <summary>
		/// MultiSliderSerializer uses "Caption" as the element name for the slider caption and
		/// again as the name of that element's attribute.
		/// </summary>
		public readonly static string Caption_At = "Caption";

		public readonly static string Image_At = "ImageSource";
		/// <summary>
		/// This attribute, on the inner Container child, holds the bound variable of a
		/// multi-slider.
		/// </summary>
		public readonly static string MultiSlider_At = "ContainerSource";

		/// <summary>
		/// MultiSliderSerializer writes each of these names as a child element whose single
		/// attribute has the same name, so each value names both.
		/// </summary>
		public readonly static string MultiSlider_Val = "InitialValue";
		/// <summary>
		/// "EntityType" is also the text of EntityType_El and Slider_Type.
		/// </summary>
		public readonly static string MultiSlider_EntType = "EntityType";
		public readonly static string MultiSlider_BackColor = "BackColor";
		public readonly static string MultiSlider_ForeColor = "ForeColor";
		public readonly static string MultiSlider_IgnoreBase = "IgnoreBase";
		/// <summary>
		/// Slider_Precision holds the same "Precision".
		/// </summary>
		public readonly static string MultiSlider_Precision = "Precision";
		public readonly static string MultiSlider_AutoSetMinMax = "AutoSetMinMax";
		/// <summary>
		/// GlobalMin and GlobalMax are stored here as text in the current culture's format, so
		/// "Minimum" may hold "0,5". MultiSliderSerializer.ParseDouble reads it back.
		/// </summary>
		public readonly static string MultiSlider_Min = "Minimum";
		public readonly static string MultiSlider_Max = "Maximum";

		/// <summary>
		/// Slider_At shares "Slider" with Slider_El. Slider_Name is stored as "EntityName" and
		/// Slider_Val as "IntValue".
		/// </summary>
		public readonly static string Slider_At = "Slider";
		public readonly static string Slider_Val = "IntValue";
		public readonly static string Slider_Name = "EntityName";
		public readonly static string Slider_Type = "EntityType";
		public readonly static string Slider_BackColor = "ControlBackColor";
		public readonly static string Slider_ForeColor = "ControlForeColor";
		public readonly static string Slider_Precision = "Precision";

		/// <summary>
		/// Multichart_Tag names both the tag element and its only attribute. MultichartSerializer
		/// reads the value back through LastAttribute and not by this name, so that attribute must
		/// stay the last one on the element.
		/// </summary>
		public readonly static string Multichart_Tag = "CapsuleTag";
		/// <summary>
		/// MultichartSerializer writes Multichart_Controls only when at least one chart exists.
		/// Inside it, each chart gets one Multichart_Control whose Multichart_Control_Name
		/// attribute holds the chart's name.
		/// </summary>
		public readonly static string Multichart_ContainedControls_El = "Multichart_Controls";
		public readonly static string Multichart_ContainedControl_El = "Multichart_Control";
		public readonly static string Multichart_ContainedControl_Name = "Multichart_Control_Name";

		//	link attributes
		public readonly static string LinkType_At = "LinkType";
		public readonly static string FromNode_At = "FromNode";
		public readonly static string FromPort_At = "FromPort";
		public readonly static string ToNode_At = "ToNode";
		public readonly static string ToPort_At = "ToPort";
		public readonly static string Points_At = "Points";
		public readonly static string LabelNodeID_At = "LabelNodeID";
		public readonly static string PointCount_At = "PointCount";
		public readonly static string ManualStroke_At = "ManualStroke";

		//	misc attributes
		public readonly static string Key_At = "Key";
		public readonly static string Value_At = "Value";
		public readonly static string ComponentName_At = "ComponentName";
		public readonly static string Prefix_At = "Prefix";
		public readonly static string CausalType_At = "CausalType";
		public readonly static string Reference_At = "Reference";

		//	key and value stuff
		public readonly static string VariableName_At = "VariableName";
		public readonly static string VariableColor_At = "Color";
		public readonly static string VariableThickness_At = "Thickness";
		public readonly static string VariableDashStyle_At = "DashStyle";

		
		//	Chart
		public readonly static string PlottedItems_El = "PlotedItems";
		/// <summary>
		/// The list name PlottedItems_El is stored as "PlotedItems", while this item name is
		/// "PlottedItem". Files hold the stored text, not the field names.
		/// </summary>
		public readonly static string PlottedItem_El = "PlottedItem";


		/// <summary>
		/// These chart settings are stored under text that differs from the field names. For
		/// example, Chart_TitleColor is "MainTitleFontColor", and Chart_BackColor is
		/// "BackgroundColor", the same text as Names_Styles.BackgroundColor_El.
		/// </summary>
		public readonly static string Chart_BackColor = "BackgroundColor";
		public readonly static string Chart_TitleText = "MainTitleText";
		public readonly static string Chart_TitleColor = "MainTitleFontColor";
		public readonly static string Chart_TitleSize = "MainTitleFontSize";
		public readonly static string Chart_ShowTitle = "ShowMainTitle";
		public readonly static string Chart_ShowLegend = "ShowLegend";
		public readonly static string Chart_LogScale = "LogScale";
		public readonly static string Chart_TitlesVisible = "TitlesVisibility";
		public readonly static string Chart_CaptionHidden = "CaptionHidden";
		public readonly static string Chart_LegendDefaultPos = "LegendAtDefaultPosition";
		public readonly static string Chart_ViewType = "ViewType";


		/// <summary>
		/// Rtf_El and RtfAt_El both hold "Rtf". RichTextSerializer writes each rich text as an Rtf
		/// element with an RtfText child whose attribute, also named "RtfText", holds the text.
		/// </summary>
		public readonly static string Rtf_El = "Rtf";
		public readonly static string RtfAt_El = "Rtf";
		public readonly static string Rtfs_El = "RichTexts";
		public readonly static string Buttons_El = "Buttons";
		public readonly static string Images_El = "Images";
		public readonly static string Sliders_El = "Sliders";
		/// <summary>
		/// MultiSliders_El holds "Containers", which matches the "Container" text of
		/// MultiSlider_El.
		/// </summary>
		public readonly static string MultiSliders_El = "Containers";
		public readonly static string Multicharts_El = "MultiCharts";

		//	chart manager stuff
		public readonly static string ChartManagers_El = "ChartManagers";
		public readonly static string ChartManager_El = "ChartManager";
		public readonly static string ChartMgrFolderItem_El = "Folder";
		public readonly static string ChartMgrChartItem_El = "Chart";
		public readonly static string ChartSpecChartName_At = "ChartName";

		/// <summary>
		/// These chart-part names are stored with a V prefix; for example, Chart_Legend is
		/// "VChartLegend".
		/// </summary>
		public readonly static string Chart_TitleCollection = "VChartTitleCollection";
		public readonly static string Chart_Legend = "VChartLegend";
		public readonly static string Chart_Area = "VChartArea";
		public readonly static string Chart_Diagram = "VChartDiagram";
		public readonly static string Chart_ScenarioCollection = "VChartScenarioCollection";
		public readonly static string Chart_DataStyleCollection = "VChartDataStyleCollection";

		//	 Visualizer stuff
		public readonly static string Visualizer_El = "Visualizer";
		/// <summary>
		/// Visualizers_El and Visualizer_El form a list and item pair, and VisualizerType_At is
		/// stored as "VisualizerType".
		/// </summary>
		public readonly static string Visualizers_El = "Visualizers";
		public readonly static string VisualizerType_At = "VisualizerType";

	}
}
