/*
 * Collects slider and multislider values set in the GUI and, when any exist, turns them into one
 * extra ModelInputData appended to the caller's input list. Add methods create or reset entries
 * keyed by SliderKey, and Update methods overwrite a value by that key. CheckForInputDataFromGui
 * snapshots the incoming list first, builds an entity per entry, sorts the time keys, and records
 * a multislider data set on the runtime context unless it matches the previous one.
 * RemoveInputDataFromMultiSlider drops matching multislider entries and rebuilds input data from
 * the rest onto a copy of that snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarveRo;
using SynoLio.ModelInput;
using SynoLio.Naming;

namespace VE_RuntimeManager.ModelInput
{
    public class InputDataFromGuiManager
    {
        /// <summary>
        /// Entries from plain sliders; each key appears once because AddInputDataFromSlider updates
        /// an existing entry instead of adding another.
        /// </summary>
        public List<InputDataFromGui> InputDataFromSlider = new List<InputDataFromGui>();
        /// <summary>
        /// Entries from multisliders, keyed by internal name plus slider name; the key text up to
        /// its last "_tBar_" is parsed for the field name.
        /// </summary>
        public List<InputDataFromGui> InputDataFromMultiSlider = new List<InputDataFromGui>();
        List<SynoLio.Model.IModelInputData> _currentModelInputDataList;
        /// <summary>
        /// Copy of the caller's list taken before GUI data is appended, so it holds only the inputs
        /// that were passed in; it is refreshed even when the method returns early.
        /// </summary>
        List<SynoLio.Model.IModelInputData> _initialModelInputDataList;
        private readonly Model _modelObj;

        public InputDataFromGuiManager(Model modelobj)
        {
            _modelObj = modelobj;
        }
        // ReSharper disable once InconsistentNaming
        public void CheckForInputDataFromGui(SynoLio.RuntimeContext myRuntimeContext, List<SynoLio.Model.IModelInputData> data, GarveRo.Adapter.IRuntimeAdapter runtimeAdapter, bool IsBaseRun,string runname)
        {
            bool firstTime = false;
            if (string.IsNullOrEmpty(runname))
                runname = "";

            _initialModelInputDataList = data.ToList();
            
            _currentModelInputDataList = data;

            if (InputDataFromSlider.Count == 0 && InputDataFromMultiSlider.Count == 0)
                return;

            var myModelInputData = new ModelInputData(myRuntimeContext);

            BuiltinDataSetFile myDataSet = BuiltinDataSetFile.makeNew(_modelObj);
            // The name joins a millisecond timestamp and the run name, which becomes empty when
            // null, so two calls in the same millisecond with one run name give equal names.
            myDataSet.Name = "FromGUI" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + runname;

            foreach (var dr in InputDataFromSlider)
            {
                var tSlider = _modelObj.CapsuleByTag(dr.Tag).GetSlider(dr.SliderKey);
                // Field name is the bound variable's text after its last dot, lower-cased:
                // "Agent.Speed" gives "speed"; with no dot LastIndexOf returns -1, nameStart is 0
                // and the whole name is used.
                var nameStart = tSlider.BoundVar.LastIndexOf(".")+1;
                var fieldName = tSlider.BoundVar.Substring(nameStart, tSlider.BoundVar.Length - nameStart).ToLower();
                // Plain slider values are recorded at time 0 with no calendar time, and the entity
                // is identified by its name under an empty key.
                var fastInputEntity = myModelInputData.CreateNewFastEntityRecord( myRuntimeContext, 0,null, new Dictionary<string, string> { { "", dr.EntityName}}, dr.EntityType, 0);
                myModelInputData.AssignFieldValueToFastEntity(myRuntimeContext, fastInputEntity, dr.EntityType, dr.EntityName);

                myModelInputData.AssignFieldValueToFastEntity(myRuntimeContext, fastInputEntity, fieldName, dr.Value);
                
            }
            foreach (var dr in InputDataFromMultiSlider)
            {
                // An entry is skipped only when it is flagged to ignore base runs and this is a
                // base run.
                if (!dr.IgnoreBaseRun || !IsBaseRun)
                {
                    var tSlider = _modelObj.CapsuleByTag(dr.Tag);
                    var nameStart = dr.SliderKey.IndexOf(".")+1;
                    // Field name lies between the key's first dot and its last "_tBar_":
                    // "Agent.Speed_tBar_2" gives "speed"; a key without "_tBar_" gives a negative
                    // length and Substring throws.
                    var fieldName = dr.SliderKey.Substring(nameStart, dr.SliderKey.LastIndexOf("_tBar_", StringComparison.Ordinal)-nameStart).ToLower();
                    var fastInputEntity = myModelInputData.CreateNewFastEntityRecord(myRuntimeContext, dr.Time, dr.CalendarTime,
                        new Dictionary<string, string> { { "", dr.EntityName } }, dr.EntityType, 0);
                    myModelInputData.AssignFieldValueToFastEntity(myRuntimeContext, fastInputEntity, dr.EntityType, dr.EntityName);
                    myModelInputData.AssignFieldValueToFastEntity(myRuntimeContext, fastInputEntity, fieldName, dr.Value);
                    
                    
                    double z;
                    // A value that does not parse leaves z at 0, and parsing uses the current
                    // culture.
                    double.TryParse(dr.Value, out z);
                    var ctag = _modelObj.GetCapsuleTag(dr.EntityType);
                    firstTime = true;

                  
                    // The data set stores the target name from the entity type's capsule tag, not
                    // the entity type itself.
                    myDataSet.AddGuiInputItem(ctag.TargetName, dr.EntityName, fieldName, z);
                }
            }

            // Sorted key arrays are rebuilt from the maps after all entities are added, as
            // FromScenarioDataSource does for loaded data.
            myModelInputData.SortedKeysOfMapEntitiesByTime = myModelInputData.MapEntitiesByTime.Keys.ToArray();
            Array.Sort(myModelInputData.SortedKeysOfMapEntitiesByTime);
            myModelInputData.SortedKeysOfMapEntitiesByCalendarTime = myModelInputData.MapEntitiesByCalendarTime.Keys.ToArray();
            Array.Sort(myModelInputData.SortedKeysOfMapEntitiesByCalendarTime);
            // Appending changes the caller's list, which _currentModelInputDataList also refers
            // to.
            data.Add(myModelInputData);
            myModelInputData.SingularEntityTypes.UnionWith(myRuntimeContext.SingularEntityHashSet);

            // firstTime is set only when at least one multislider entry was used. If the data
            // equals the previous GUI data set, that set is kept.
            if (firstTime)
            {
                var result = myRuntimeContext.MostRecentGuiDataSet as GarveRo.BuiltinDataSetFile;
                if (result != null )
                {
                    if (result.Data.HasSameData(myDataSet.Data))
                        return;
                }
                
                myRuntimeContext.MostRecentGuiDataSet = myDataSet;
            }
        }
        public bool UpdateInputDataFromSlider(string nodename, string value)
        {
            
            // Only the first matching entry is changed, by ordinal case-sensitive comparison;
            // false means no slider with that key was added.
            foreach (var m in InputDataFromSlider.Where(m =>  m.SliderKey.Equals(nodename)))
            {
                m.Value = value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// add new value
        /// </summary>
        /// <param name="nodename"></param>
        public void AddInputDataFromSlider(GarveRo.CapsuleTag tag,string nodename, string entType, string entName)
        {
            var tslider = this._modelObj.CapsuleByTag(tag).GetSlider(nodename);
            // Re-adding an existing key points it at the new entity and resets its value to the
            // slider's initial value, discarding any updated value.
            if(InputDataFromSlider.Any(m => m.SliderKey == nodename))
            {
                foreach (var m in InputDataFromSlider.Where(m => m.SliderKey == nodename))
                {

                    m.EntityName = entName;
                    m.EntityType = entType;
                    m.Tag = tag;
                    m.Value = tslider.InitialValue;
                
                }
            }
            else
            {
                var md = new InputDataFromGui(tag, nodename,  tslider.InitialValue, entType, entName, false);
                this.InputDataFromSlider.Add(md);
            }
        }

        /// <summary>
        ///  update the value for multislider (based on slider name, this will come from the timeline)
        /// </summary>
        public bool UpdateInputDataFromMultiSlider(string internalname,  string slidername, string value)
        {
            if (InputDataFromMultiSlider.Count > 0)
            {
                // The key is matched by plain concatenation, so internal name "A" with slider "B"
                // matches the key "AB".
                foreach (var m in InputDataFromMultiSlider.Where(m => m.SliderKey.Equals(internalname + slidername)))
                {
                    m.Value = value;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// add new value for multislider
        /// </summary>
        public void AddInputDataFromMultiSlider(GarveRo.CapsuleTag tag, string internalname, string slidername, string entType, string entName, string multiSliderName, double? time, DateTime ? calendarTime)
        {
            var tslider = this._modelObj.CapsuleByTag(tag).GetMultiSlider(multiSliderName);
            // When the given capsule has no multislider of that name, the first capsule in
            // AllCapsules holding one is used.
            if(tslider == null)
            {
                foreach (var c in this._modelObj.AllCapsules)
                {
                    tslider = c.GetMultiSlider(multiSliderName);
                    if (tslider != null) break;
                }
            }

            if(InputDataFromMultiSlider.Any(m => m.SliderKey == internalname + slidername))
            {
                // Time, CalendarTime and IgnoreBaseRun are get-only, so an existing entry keeps
                // the values it was created with; only entity, tag and value change.
                foreach (var m in InputDataFromMultiSlider.Where(m => m.SliderKey == internalname + slidername))
                {
                    //the input sliderKey is unique here, no need to update slider key
                    m.EntityName = entName;
                    m.EntityType = entType;
                    m.Tag = tag;
                    m.Value = tslider.InitialValue;
                }
            }
            else
            {
                var md = new InputDataFromGui(tag, internalname + slidername, tslider.InitialValue, entType, entName, tslider.IgnoreBaseRun, time, calendarTime );
                this.InputDataFromMultiSlider.Add(md);
            }
        }
        /// <summary>
        /// clear the input data from multislider
        /// </summary>
        public void ClearInputDataFromMultiSlider(string internalname)
        {
            
            if (InputDataFromMultiSlider.Count > 0)
            {
                // Removal is by prefix, so every entry whose key starts with internalname goes,
                // including keys of other internal names that share that prefix.
                InputDataFromMultiSlider.RemoveAll(m => m.SliderKey.StartsWith(internalname));
            }
        }
        public List<SynoLio.Model.IModelInputData> GetInitialModelInputDataForSlider()
        {
            // Returns the snapshot from the last CheckForInputDataFromGui call, or null before any
            // call.
            return _initialModelInputDataList;
        }

        public void RemoveInputDataFromMultiSlider(string boundVariable, SynoLio.RuntimeContext runtimeContext)
        {
            if (boundVariable == null)
            {
                // A null bound variable resets to the snapshot and drops every multislider entry.
                _currentModelInputDataList = _initialModelInputDataList?.ToList();
                InputDataFromMultiSlider.Clear();
                return;
            }
            
            _currentModelInputDataList = _initialModelInputDataList?.ToList();
            // The entity type is the normalized text before the first dot of the bound variable.
            var entType = VarNameNormalizer.FromUserInputForm(boundVariable.Split('.')[0], false);

            var myModelInputData = new ModelInputData(runtimeContext);
            List<int> lis = new List<int>();
            int i = 0;
            foreach (var dr in InputDataFromMultiSlider)
            {
                // Entries for this entity type whose key up to its last "_tBar_" equals the bound
                // variable are marked for removal; all others are rebuilt into fresh input data.
                if(dr.EntityType.Equals(entType) &&
                   (dr.SliderKey.Substring(0, dr.SliderKey.LastIndexOf("_tBar_", StringComparison.Ordinal)).Equals(boundVariable)))
                {
                    lis.Add(i);
                }
                else
                {
                    var nameStart = dr.SliderKey.IndexOf(".", StringComparison.Ordinal) + 1;
                    var varname = dr.SliderKey.Substring(nameStart, dr.SliderKey.LastIndexOf("_tBar_", StringComparison.Ordinal) - nameStart).ToLower();
                    var fastInputEntity = myModelInputData.CreateNewFastEntityRecord(runtimeContext, dr.Time, dr.CalendarTime,
                        new Dictionary<string, string> { { "", dr.EntityName } }, dr.EntityType, 0);
                    myModelInputData.AssignFieldValueToFastEntity(runtimeContext, fastInputEntity, dr.EntityType, dr.EntityName);
                    myModelInputData.AssignFieldValueToFastEntity(runtimeContext, fastInputEntity, varname, dr.Value);
                }

                i++;
            }

            // Removing from the highest index down keeps the lower indexes valid: for marked
            // indexes 1 and 3, index 3 goes first, then 1.
            lis.Reverse();
            foreach (var l in lis)
            {
                InputDataFromMultiSlider.RemoveAt(l);
            }

            // Rebuilt data is added only when entries remain, and it goes to the copy, so the
            // caller's list and the snapshot stay as they were.
            if (InputDataFromMultiSlider.Count > 0)
            {
                myModelInputData.SortedKeysOfMapEntitiesByTime = myModelInputData.MapEntitiesByTime.Keys.ToArray();
                Array.Sort(myModelInputData.SortedKeysOfMapEntitiesByTime);
                myModelInputData.SortedKeysOfMapEntitiesByCalendarTime = myModelInputData.MapEntitiesByCalendarTime.Keys.ToArray();
                Array.Sort(myModelInputData.SortedKeysOfMapEntitiesByCalendarTime);
                _currentModelInputDataList.Add(myModelInputData);
            }
        }
    }
}
