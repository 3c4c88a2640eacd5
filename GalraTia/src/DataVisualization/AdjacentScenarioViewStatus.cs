using System.Data;
using SynoLio.Attributes;
using static SynoLio.Attributes.ValueLog;
using SynoLio.Results;
using SynoLio.Naming;
using SynoLio.Variables;

namespace GalraTia.DataVisualization
{
    public class AdjacentScenarioViewStatus
    {
        public int ColumnNumber;
        public string ColumnName;
        public PM_EntityTypeData EntityTypeData;
        public PM_EntityData CurrentEntityData;
        public AdjacentViewerStatus ViewerStatus;
        public double[] ResultsValues;
        int resultoffset;
        public int VariableIndex;
        private SingleDataGridScenarioViewControl myParentControl;
        public bool DataIsMissing;

        #region new key attribute
        public int StartTimeOffset;
        public int EntityStartTime;
        public string[] KeyAttributeNames = new string[4];
        public int[] KeyAttributeIndexes = new int[4];
        int NumberOfKeyAttributes;
        #endregion

        bool VariableIsConstant;
        // The last time slice of the adjacent timeline, whose slices the rows are.
        int LastSlice;

        //Constructor
        public AdjacentScenarioViewStatus(int columnNumber, ScenarioResult scenarioResult, string entityTypeName, string variableName, int numberOfKeyAttributes, string[] keyAttributeNames, SingleDataGridScenarioViewControl parentControl)
        {
            myParentControl = parentControl;
            ColumnNumber = columnNumber;

            //get essential data: the entity type data, the location of the variable to be pulled, whether any key attributes need to be written, and where they are.
            EntityTypeData = scenarioResult.ModelData.GetEntityTypeData(entityTypeName);
            NumberOfKeyAttributes = numberOfKeyAttributes;
            if (EntityTypeData == null)
            {
                DataIsMissing = true;
            }
            else
            {
                int? entVarIndex = EntityTypeData.GetVariableIndex(variableName);

                if (entVarIndex != null)
                {
                    VariableIndex = (int)entVarIndex;
                    //get the history type (i.e. if we'll need to check it on the fly)

                    EntityTypeData?.GetSavedDataHistoryTypes();
                    // A constant-in-time variable keeps one stored value, so UpdateRow must not
                    // advance the read position for it.
                    if (EntityTypeData.SavedDataHistoryTypes[VariableIndex] == ValueHistoryType.ConstantInTime)
                        VariableIsConstant = true;
                }
                else
                {
                    DataIsMissing = true;
                }
            }

            //now calculate a time offset which will move the data to the correct time.
            if (!DataIsMissing)
            {
                // Positive when this scenario starts after the adjacent timeline. The gap is
                // turned into a count of steps, e.g. a 3-unit gap at step 0.5 gives an offset of 6.
                double startOffsetSteps = scenarioResult.RelativeStartTime - myParentControl.Adjacent_StartTime;
                if (myParentControl.Adjacent_TimeStep > 0)
                    startOffsetSteps = startOffsetSteps / myParentControl.Adjacent_TimeStep;                
                // Truncated toward zero, so a fractional remainder of a step is dropped.
                StartTimeOffset = (int)startOffsetSteps;
                LastSlice = (int)Math.Round((myParentControl.Adjacent_EndTime - myParentControl.Adjacent_StartTime) / myParentControl.Adjacent_TimeStep);
            }
            // get key attributes (if they exist)
            KeyAttributeNames = keyAttributeNames;
                // Only four key attribute slots exist, so more than four would overrun
                // KeyAttributeIndexes.
                if (numberOfKeyAttributes > 0)
            {                
                for (int i = 0; i < numberOfKeyAttributes; i++)
                {
                    // Names are normalized before lookup; an unresolved name leaves that slot at
                    // index 0 rather than failing.
                    int? attribute = EntityTypeData?.GetAttributeIndex(VarNameNormalizer.FromUserInputForm(keyAttributeNames[i], false));
                    if (attribute != null)
                    {
                        KeyAttributeIndexes[i] = (int)attribute;
                    }
                }
            }            
        } // AdjacentScenarioViewStatus constructor

        /// <summary>
        /// Get the next entity from the entity list
        /// </summary>
        /// <param name="entityName"></param>
        public void GetNextEntity(string entityName)
        {
            // Must be called before UpdateRow for each entity, since it resets the status and the
            // read position that UpdateRow consumes.
            CurrentEntityData = EntityTypeData.GetEntityData(entityName);

            if (CurrentEntityData == null)
            {
                //if the entity isn't there, then the whole column is null. Nothing else needs to be done here
                ViewerStatus = AdjacentViewerStatus.Missing;

            }
            else
            {
                //if the entity is there, we need to set its status, which tells the viewer how to update rows.
                //are we in the entity's lifespan?
                if (CurrentEntityData.ActiveStart + StartTimeOffset > 0)
                {
                    ViewerStatus = AdjacentViewerStatus.LateStart;
                }
                else if (CurrentEntityData.ActiveEnd + StartTimeOffset < LastSlice)
                {
                    ViewerStatus = AdjacentViewerStatus.EarlyDemise;
                }
                else
                {
                    ViewerStatus = AdjacentViewerStatus.Perfect;
                }

                //now fill the ResultsValues and resultoffset, which pulls the entity's results for us to use
                resultoffset = CurrentEntityData.VariableOffset(VariableIndex);
                ResultsValues = CurrentEntityData.ResultValues;
                EntityStartTime = CurrentEntityData.ActiveStart + StartTimeOffset;

            }

        }//AdjacentScenarioViewStatus.GetNextEntity() - fill the Current Entity Data based on the entity name. 

        /// <summary>
        /// Returns true only when a value was written into ColumnNumber of the row. The time is
        /// the row's time slice on the adjacent timeline (0 at Adjacent_StartTime).
        /// </summary>
        public bool UpdateRow(DataRow dataRow, double time)
        {
            //handle the status, to know whether to return a value
            switch (ViewerStatus)
            {
                case AdjacentViewerStatus.Missing:
                    return false;

                // Once the entity's start time is reached, the status is re-evaluated and the row
                // falls through to the normal write below.
                case AdjacentViewerStatus.LateStart:
                    //STATUS_LATESTART - the entity shows up late - so we must only write values if the timestamps match
                    if (time < EntityStartTime) { return false; }

                    //since this entity now has values, it has moved either to the EarlyDemise or Perfect status.
                    if (StartTimeOffset + CurrentEntityData.ActiveEnd < LastSlice)
                    {
                        ViewerStatus = AdjacentViewerStatus.EarlyDemise;
                    }
                    else
                    {
                        ViewerStatus = AdjacentViewerStatus.Perfect;
                    }
                    //after this, send through a normal update based on the new status
                    break;
                case AdjacentViewerStatus.EarlyDemise:
                    //STATUS_EARLYDEMISE - the entity times out early - so we must only write values if the timestamps match
                    if (time > (StartTimeOffset + CurrentEntityData.ActiveEnd))
                    {
                        ViewerStatus = AdjacentViewerStatus.Missing;
                        return false;
                    }
                    break;
            }//end switch

            if (time >= EntityStartTime)
            {
                //only write values if the time stamps match.
                if (!VariableIsConstant)
                {
                    // Each written row consumes one stored value, so rows must be passed in time
                    // order with no gaps.
                    dataRow[ColumnNumber] = ResultsValues[resultoffset++];
                }
                else
                {
                    dataRow[ColumnNumber] = ResultsValues[resultoffset];
                }
                return true;
            }

            return false;

        }//AdjacentScenarioViewStatusupdate row

        public string[] GetKeyAttributeValues()
        {

            // Fixed at four entries; slots past NumberOfKeyAttributes, or with no non-empty logged
            // value, stay null.
            string[] theseValues = new string[4];

            for (int i = 0; i < NumberOfKeyAttributes; i++)
            {
                CurrentEntityData.AttributeValues(KeyAttributeIndexes[i]);
                // Takes the first non-empty value in the attribute's run-length log, not the value
                // at any particular time.
                foreach (RLLValue value in CurrentEntityData.AttrValueLogs[KeyAttributeIndexes[i]].RLLValues)
                {
                    if (value.attributeValue != "")
                    {
                        theseValues[i] = value.attributeValue;
                        break;
                    }
                }

            }

            return theseValues;
        }
    }
}
