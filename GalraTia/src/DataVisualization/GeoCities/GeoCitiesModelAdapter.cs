/*
 * Turns a scenario result into entity wrappers for the map layers and maps time slice indices to
 * times. The constructor reads the start time, step and slice count from the result. Each
 * GetEntities overload looks up the entity type named in its settings and reads each entity's id
 * and color, plus size and position for items. It collects tooltip values through ParseTooltip and
 * brings each new wrapper to slice 0. With no result, both overloads return an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SynoLio.Naming;
using SynoLio.Results;
using GarveRo;

namespace GalraTia.DataVisualization.GeoCities
{
    public class GeoCitiesModelAdapter
    {
	    private DateTime _startTime;
	    private TimeSpan _deltaT;

        public ScenarioResult Result { get; }
	    public IEnumerable<VisualizationMappingDefinition> VisualizationMappings { get; set; }

	    private readonly List<GeoCitiesEntityWrapper> _entities;

	    public IEnumerable<GeoCitiesEntityWrapper> Entities
        {
            get { return _entities; }
        }

	    public int Timeslices { get; private set; }

        public GeoCitiesModelAdapter(ScenarioResult isr, IEnumerable<VisualizationMappingDefinition> mappings)
        {
            VisualizationMappings = mappings;
            Result = isr;

            if (isr != null)
            {
				// Relative runs count days from DateTime.MinValue, so a RelativeStartTime of 2
				// starts two days after it; otherwise the calendar start time is used.
				_startTime = isr.IsRelativeTime
                ? DateTime.MinValue + TimeSpan.FromDays(isr.RelativeStartTime)
                : isr.CalendarStartTime;
				_deltaT = isr.CalendarTimeStep;
				// the grid's last slice lies one step past the final time
				Timeslices = isr.ModelData.TimeSlices.Length - 1;
            }
        }

	    /// <summary>
	    /// Adds whole steps to the start: with a one hour step, index 3 is three hours after the
	    /// start. Without a result the start and step keep their defaults, so every index gives
	    /// DateTime.MinValue.
	    /// </summary>
	    public DateTime GetTimeFromIndex(int index)
	    {
		    return _startTime.AddMilliseconds(index * _deltaT.TotalMilliseconds);
        }

	    internal GeoCitiesEntityWrapper[] GetEntities(AreaEntitySettings setting)
        {
            var entities = Result?.ModelData.GetEntityTypeData(setting.EntityName);
            var list = new List<GeoCitiesEntityWrapper>();
	        if (entities?.Entities != null)
            {
	            // An exception here ends the loop, but the entities built before it are still
	            // returned.
	            try
	            {
		            foreach (var e in entities.Entities)
		            {
			            int? UniqueIdNameIdx = e.EntityTypeData.GetAttributeIndex(VarNameNormalizer.FromUserInputForm(setting.UniqueIdName, false));

			            var idStr = string.Empty;
			            if (UniqueIdNameIdx != null)
			            {
				            var sArray = e.AttrValueLogs[UniqueIdNameIdx.Value].Values?.ToArray();
				            // The id is the attribute's value at the entity's first active slice;
				            // when that attribute is missing or its log is too short, the id stays
				            // empty.
				            if (sArray != null && sArray.Length > e.ActiveStart)
				            {
					            idStr = sArray[e.ActiveStart];
				            }
			            }

                        // Without a color variable an area gets null color values, unlike items,
                        // which get a fixed color.
                        var color = !string.IsNullOrEmpty(setting.ColorValues) ? e.GetVariableValues(setting.ColorValues) : null;
                        
                        var infoValues = ParseTooltip(e, setting.TooltipPattern);

                        var entity = new GeoCitiesEntityWrapper
                        {
                            UniqueName = e.UniqueName,
                            UniqueAreaID = idStr,
                            ColorValues = color?.ToArray(),
                            InfoValues = infoValues,
                            NumberOfTimeSlices = e.NumberOfTimeSlices,
                            EntityTypeName = e.EntityTypeData.EntityTypeName,
                            ActiveStart= e.ActiveStart,
                            ActiveEnd  =e.ActiveEnd,
                            TextPattern = setting.TooltipPattern,
                            ColorVar  = setting.ColorValues,
				        };
				        entity.Update(0);
                        list.Add(entity);
		            }
	            }
	            catch (Exception ex)
	            {
		            Console.WriteLine(ex.Message);
                }
            }
		    return list.ToArray();
	    }

        internal GeoCitiesEntityWrapper[] GetEntities(ItemEntitySettings setting)
        {
            var entities = Result?.ModelData.GetEntityTypeData(setting.EntityName);
            var list = new List<GeoCitiesEntityWrapper>();
            if (entities != null)
            {
                foreach (var e in entities.Entities)
                {
                    int? UniqueIdNameIdx = e.EntityTypeData.GetAttributeIndex(VarNameNormalizer.FromUserInputForm(setting.UniqueIdName, false));

                    // Items take the first value of the id attribute, or null when that attribute
                    // is not found.
                    var idStr = UniqueIdNameIdx != null ? e.AttributeValues(UniqueIdNameIdx.Value).First() : null;

                    // A fixed color or size is stored as a one-element array; size falls back to
                    // FixedSize when Fixed is set and to ItemMinSize otherwise.
                    var color = string.IsNullOrEmpty(setting.ColorValues)
                        ? new double[] { setting.ColorSettings.FixedColor }
                        : e.GetVariableValues(setting.ColorValues);
                    
                    var size = string.IsNullOrEmpty(setting.SizeValues)
                        ? new double[] { setting.SizeSettings.Fixed ? setting.SizeSettings.FixedSize : setting.SizeSettings.ItemMinSize }
                        : e.GetVariableValues(setting.SizeValues);
                    
                    var lat = e.GetVariableValues(setting.LatitudeValues);
                    var lon = e.GetVariableValues(setting.LongitudeValues);
                    
                    var infoValues = ParseTooltip(e, setting.TooltipPattern);

                    var entity = new GeoCitiesEntityWrapper
                    {
                        UniqueName = e.UniqueName,
                        UniqueAreaID = idStr,
                        ColorValues = color?.ToArray(),
                        SizeValues = size?.ToArray(),
                        LatitudeValues = lat?.ToArray(),
                        LongitudeValues = lon?.ToArray(),
                        InfoValues = infoValues,
                        NumberOfTimeSlices = e.NumberOfTimeSlices,
                        EntityTypeName = e.EntityTypeData.EntityTypeName,
                        ActiveStart = e.ActiveStart,
                        ActiveEnd = e.ActiveEnd,
                        TextPattern = setting.TooltipPattern,
                        ColorVar = setting.ColorValues,
                        SizeVar = setting.SizeValues,
                        LatVar = setting.LatitudeValues,
                        LonVar = setting.LongitudeValues
                    };
                    entity.Update(0);
                    list.Add(entity);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Collects each distinct placeholder name in the pattern together with the entity's values
        /// for it. For "Pop: {Pop} in { City } {Pop}", splitting at '{' gives "Pop: ", "Pop} in ",
        /// " City } " and "Pop}". The trimmed text before each '}' yields the keys Pop and City. A
        /// null or blank pattern returns null rather than an empty dictionary.
        /// </summary>
        private Dictionary<string, object[]> ParseTooltip(PM_EntityData entity, string s)
        {
            if (string.IsNullOrWhiteSpace(s)) return null;
            HashSet<string> set = new HashSet<string>();
            var strArr = s.Split('{');
            foreach (var str in strArr)
            {
                var trailing = str.IndexOf('}');
                if (trailing > -1)
                {
                    var sub = str.Substring(0, trailing).Trim();
                    set.Add(sub);
                }
            }
            Dictionary<string, object[]> rval = new Dictionary<string, object[]>();
            foreach (var str in set)
            {
                // Variable values are tried first; only when there are none is the name looked up,
                // lower-cased, as an attribute. Names found as neither are left out, so their
                // braces stay unreplaced in the callout.
                var vals = (entity.GetVariableValues(str)?.Cast<object>().ToArray())
                           ?? (entity.EntityTypeData?.GetAttributeIndex(str.ToLower()) is int i
						       ? entity.AttributeValues(i)?.Cast<object>().ToArray()
						       : null);
                if (vals != null)
                {
                    rval[str] = vals;
                }
            }
            return rval;
        }
    }
}
