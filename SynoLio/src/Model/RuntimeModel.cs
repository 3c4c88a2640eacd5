using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using SynoLio.Entity;
using SynoLio.ModelInput;
using SynoLio.Naming;

namespace SynoLio.Model
{
    /// <summary>
    /// Base of the runtime model generated for each model. It keeps the clock and the entities,
    /// applies the run's input data and runs the time slices; the generated class supplies the
    /// entity classes and the calculation order.
    /// </summary>
    public abstract class RuntimeModel : IRuntimeModel
    {
        private volatile bool m_abortRequested;
        private readonly Dictionary<uint, VE_EntityTypeBase>[] m_entitiesByUID;
        private List<ModelTimeAlignedInputData> m_alignedInput;

        protected RuntimeModel(RuntimeContext runtimeContext, string modelName, string userName, int? randomSeed, VentityRuntimeGlobalsBase globals)
        {
            MyRuntimeContext = runtimeContext;
            ModelName = modelName;
            UserName = userName;
            RandomSeed = randomSeed;
            MyVentityRandomServer = VentityRandomServer.GetRandomServer(randomSeed);
            Globals = globals;
            EntitiesByType = globals.EntityTypes.Select(t => new List<VE_EntityTypeBase>()).ToArray();
            m_entitiesByUID = globals.EntityTypes.Select(t => new Dictionary<uint, VE_EntityTypeBase>()).ToArray();
        }

        public RuntimeContext MyRuntimeContext { get; }
        public string ModelName { get; }
        public string UserName { get; }
        public VentityRuntimeGlobalsBase Globals { get; }

        /// <summary>
        /// Every entity made in the run, by entity type index, deleted ones included.
        /// </summary>
        public List<VE_EntityTypeBase>[] EntitiesByType { get; }

        public bool ActionLoggingEnabled { get; set; }
        public IModelRunConfig ActiveRunConfig { get; set; }
        public int TimeSeriesDataChangeCount { get; set; }

        #region Clock

        public int RTModel_NumberOfTimeSlices { get; private set; }
        public int RTModel_CurrentTimeSlice { get; private set; }
        public double RTModel_CurrentTimeStamp { get; private set; }
        public DateTime RTModel_CurrentSimDateTime { get; private set; }
        public double RTModel_InitialTime => RelativeStartTime;
        public double RTModel_FinalTime { get; private set; }
        public double RTModel_RelativeTimeStep { get; private set; }
        public double RTModel_RelativeSaveTimeStep { get; private set; }

        public TimeControl TimeControl { get; private set; }
        public bool IsRelativeTime { get; private set; }
        public double[] TimeStamps { get; private set; }
        public double RelativeStartTime { get; private set; }
        public double RelativeEndTime { get; private set; }
        public double RelativeSaveStartTime { get; private set; }
        public double RelativeSaveEndTime { get; private set; }
        public double[] SaveTimeStamps { get; private set; }
        public int[] HasSaveTimes { get; private set; }
        public DateTime[] TimeSliceDates { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public TimeSpan TimeStep { get; private set; }
        public DateTime[] SaveTimeSliceDates { get; private set; }
        public DateTime SaveStartTime { get; private set; }
        public DateTime SaveEndTime { get; private set; }
        public TimeSpan SaveTimeStep { get; private set; }

        public void ApplyTimeControlToModel(TimeControl timeControl)
        {
            TimeControl = timeControl;
            IsRelativeTime = timeControl.IsRelativeTime;
            // The time control counts both ends (0 to 4 is five slices); the run's slices are numbered 0 to the
            // final time's, which is this number.
            RTModel_NumberOfTimeSlices = timeControl.NumberOfTimeSlices - 1;
            TimeStamps = timeControl.TimeStamps;
            RelativeStartTime = timeControl.RelativeStartTime;
            RelativeEndTime = timeControl.RelativeEndTime;
            // The grid's last slice lies one step past the final time (TimeControl).
            RTModel_FinalTime = timeControl.TimeStamps[timeControl.NumberOfTimeSlices - 1];
            RTModel_RelativeTimeStep = timeControl.RelativeTimeStep;
            RelativeSaveStartTime = timeControl.RelativeSaveStartTime;
            RelativeSaveEndTime = timeControl.RelativeSaveEndTime;
            RTModel_RelativeSaveTimeStep = timeControl.RelativeSaveTimeStep;
            SaveTimeStamps = timeControl.SaveTimeStamps;
            HasSaveTimes = timeControl.HasSaveTimes;
            TimeSliceDates = timeControl.TimeSliceDates;
            StartTime = timeControl.CalendarStartTime;
            EndTime = timeControl.CalendarEndTime;
            TimeStep = timeControl.CalendarTimeStep;
            SaveTimeSliceDates = timeControl.SaveTimeSliceDates;
            SaveStartTime = timeControl.CalendarSaveStartTime;
            SaveEndTime = timeControl.CalendarSaveEndTime;
            SaveTimeStep = timeControl.CalendarSaveTimeStep;
        }

        private void SetClock(int timeSlice)
        {
            RTModel_CurrentTimeSlice = timeSlice;
            RTModel_CurrentTimeStamp = TimeStamps[timeSlice];
            RTModel_CurrentSimDateTime = TimeSliceDates[timeSlice];
            VE_PrimitiveBase.RTModel_NumberOfTimeSlices = RTModel_NumberOfTimeSlices;
            VE_PrimitiveBase.RTModel_CurrentTimeSlice = timeSlice;
            VE_PrimitiveBase.RTModel_CurrentTimeStamp = RTModel_CurrentTimeStamp;
            VE_PrimitiveBase.RTModel_CurrentSimDateTime = RTModel_CurrentSimDateTime;
        }

        #endregion

        #region State and errors

        public bool Aborted { get; private set; }
        public bool CompletedSuccessfully { get; private set; }
        public int Iteration { get; set; }
        public VentityRandomServer MyVentityRandomServer { get; set; }
        public int? RandomSeed { get; set; }
        public List<VModelRuntimeError> ModelErrors { get; } = new List<VModelRuntimeError>();
        public List<VModelRuntimeError> ModelWarnings { get; } = new List<VModelRuntimeError>();

        public void AddError(VModelRuntimeError error)
        {
            if (error.Severity == VErrorStatus.Warning)
                ModelWarnings.Add(error);
            else
                ModelErrors.Add(error);
        }

        public void Abort()
        {
            m_abortRequested = true;
        }

        public void NotifyTaskAborted()
        {
            Abort();
        }

        #endregion

        #region Input data

        public List<IModelInputData> RuntimeInputData { get; set; } = new List<IModelInputData>();
        public List<IModelTimeSeriesData> TimeSeriesData { get; set; } = new List<IModelTimeSeriesData>();
        public List<int> DataTimeSlices { get; set; }
        public List<Dictionary<int, List<DateTime>>> MapDataTimeSlicesToCalendarTimeKeys { get; set; }
        public List<Dictionary<int, List<double>>> MapDataTimeSlicesToRelativeTimeKeys { get; set; }

        /// <summary>
        /// The time slices at which input records apply, and per input the record times that
        /// fall on each of them.
        /// </summary>
        public void FindDataTimeSlices()
        {
            m_alignedInput = RuntimeInputData.Select(d => ModelTimeAlignedInputData.AlignInputData(d, TimeControl)).ToList();
            DataTimeSlices = m_alignedInput.SelectMany(a => a.EntitiesByTimeSlice.Keys).Distinct().OrderBy(s => s).ToList();
            MapDataTimeSlicesToRelativeTimeKeys = m_alignedInput.Select(a => a.EntitiesByTimeSlice.ToDictionary(e => e.Key,
                e => e.Value.Where(r => r.Time.HasValue).Select(r => r.Time.Value).Distinct().ToList())).ToList();
            MapDataTimeSlicesToCalendarTimeKeys = m_alignedInput.Select(a => a.EntitiesByTimeSlice.ToDictionary(e => e.Key,
                e => e.Value.Where(r => r.CalendarTime.HasValue).Select(r => r.CalendarTime.Value).Distinct().ToList())).ToList();
        }

        /// <summary>
        /// Applies the input records of a time slice: each finds its entity by type and key, or
        /// makes it, and sets the attributes, variables and table functions it names.
        /// </summary>
        private bool ApplyInputData(int timeSlice)
        {
            var created = false;
            foreach (var aligned in m_alignedInput)
            {
                if (!aligned.EntitiesByTimeSlice.TryGetValue(timeSlice, out var records))
                    continue;
                foreach (var record in records)
                {
                    if (!Globals.EntityTypeIndices.TryGetValue(VarNameNormalizer.FromUserInputForm(record.EntityTypeName), out var typeIndex))
                        continue;
                    var info = Globals.EntityTypes[typeIndex];
                    var entity = info.IsSingular ? EntitiesByType[typeIndex].FirstOrDefault() : null;
                    if (entity == null && !m_entitiesByUID[typeIndex].TryGetValue(record.EntityKey.UId, out entity))
                    {
                        entity = CreateEntity(typeIndex, record.EntityKey.UId);
                        created = true;
                    }
                    foreach (var value in record.AttributeValues)
                        entity.SetAttribute(value.Key, value.Value);
                    foreach (var value in record.VariableValues)
                        entity.SetVariable(value.Item1, value.Item2);
                    foreach (var value in record.TableFunctionValues)
                        SetTableFunction(entity, value.Key, value.Value);
                }
            }
            return created;
        }

        /// <summary>
        /// A table function from input, in the form of its equation text: "xmin,xmax,ymin,ymax,x1,y1,x2,y2,...".
        /// </summary>
        private static void SetTableFunction(VE_EntityTypeBase entity, int index, string text)
        {
            var numbers = text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => double.Parse(t, CultureInfo.InvariantCulture)).Skip(4).ToArray();
            entity.SetTableFunction(index, numbers.Where((n, i) => i % 2 == 0).ToArray(), numbers.Where((n, i) => i % 2 == 1).ToArray());
        }

        #endregion

        #region Entities

        /// <summary>
        /// The generated class makes an entity of the type with that index.
        /// </summary>
        protected abstract VE_EntityTypeBase NewEntity(int entityTypeIndex);

        /// <summary>
        /// Initial values of all variables of all entities that have none yet.
        /// </summary>
        protected abstract void Initialize();

        /// <summary>
        /// The calculation groups of one time slice in their sequence order.
        /// </summary>
        protected abstract void Calculate();

        public VE_EntityTypeBase CreateEntity(int entityTypeIndex, uint uid)
        {
            var entity = NewEntity(entityTypeIndex);
            entity.EntityUID = uid;
            entity.MyRuntimeModel = this;
            entity.TypeInformation = Globals.EntityTypes[entityTypeIndex];
            entity.ActiveStartIndex = RTModel_CurrentTimeSlice;
            entity.ActiveEndIndex = RTModel_CurrentTimeSlice;
            EntitiesByType[entityTypeIndex].Add(entity);
            m_entitiesByUID[entityTypeIndex][uid] = entity;
            BindDataSeries(entity);
            OnEntityCreated(entity);
            entity.InitLocal();
            return entity;
        }

        /// <summary>
        /// Gives an entity the time series of its data variables, interpolated onto the time
        /// slices, from the data entity of its type with its id.
        /// </summary>
        private void BindDataSeries(VE_EntityTypeBase entity)
        {
            foreach (var data in TimeSeriesData.OfType<ModelTimeSeriesData>())
            {
                if (!data.MapDataEntitiesByEntityTypeName.TryGetValue(entity.TypeInformation.RuntimeName, out var dataEntities))
                    continue;
                var dataEntity = dataEntities.Values.FirstOrDefault(d => d.EntityKey.UId == entity.EntityUID || entity.TypeInformation.IsSingular);
                if (dataEntity == null)
                    continue;
                foreach (var series in dataEntity.Variables.Where(v => v.Value.InterpolatedValues != null))
                    entity.SetDataValues(series.Key, series.Value.InterpolatedValues);
            }
        }

        /// <summary>
        /// Makes at the start an entity for each data entity of the time series whose type has
        /// none with its id.
        /// </summary>
        private void CreateDataEntities()
        {
            foreach (var data in TimeSeriesData.OfType<ModelTimeSeriesData>())
            {
                foreach (var dataEntity in data.MapDataEntitiesByEntityTypeName.Values.SelectMany(e => e.Values))
                {
                    if (Globals.EntityTypeIndices.TryGetValue(dataEntity.EntityTypeName, out var typeIndex)
                        && !Globals.EntityTypes[typeIndex].IsSingular && FindEntity(typeIndex, dataEntity.EntityKey.UId) == null)
                        CreateEntity(typeIndex, dataEntity.EntityKey.UId);
                }
            }
        }

        /// <summary>
        /// The generated class keeps singletons and collections up to date.
        /// </summary>
        protected virtual void OnEntityCreated(VE_EntityTypeBase entity)
        {
        }

        /// <summary>
        /// Runs an action over the entities of a type that exist now.
        /// </summary>
        protected void ForEach<T>(int entityTypeIndex, Action<T> action) where T : VE_EntityTypeBase
        {
            var entities = EntitiesByType[entityTypeIndex];
            // those an action makes meanwhile are left out
            for (int i = 0, count = entities.Count; i < count; i++)
            {
                if (!entities[i].IsDeleted)
                    action((T)entities[i]);
            }
        }

        private IEnumerable<VE_EntityTypeBase> LiveEntities => EntitiesByType.SelectMany(e => e).Where(e => !e.IsDeleted).ToList();

        /// <summary>
        /// An instance of an action's class, which runs once for the entity that invokes it.
        /// </summary>
        protected VE_EntityTypeBase NewActionInstance(int entityTypeIndex)
        {
            var action = NewEntity(entityTypeIndex);
            action.MyRuntimeModel = this;
            action.TypeInformation = Globals.EntityTypes[entityTypeIndex];
            return action;
        }

        /// <summary>
        /// A new id for an entity that an action makes: its type's name and a running number.
        /// </summary>
        public uint NewEntityUID(int entityTypeIndex)
        {
            var info = Globals.EntityTypes[entityTypeIndex];
            uint uid;
            var number = 0;
            do
            {
                uid = MyRuntimeContext.RuntimeUIDManager.GetUID(info.EntityTypeName + "_" + ++number);
            }
            while (m_entitiesByUID[entityTypeIndex].ContainsKey(uid));
            return uid;
        }

        /// <summary>
        /// The entity stops: it keeps its results up to the time slice before this one.
        /// </summary>
        public void DeleteEntity(VE_EntityTypeBase entity)
        {
            entity.IsDeleted = true;
        }

        /// <summary>
        /// What actions did, when ActionLoggingEnabled: the time, the action, the entity that ran
        /// it, the entity it made or changed, and the clock time it was logged at.
        /// </summary>
        public DataTable ActionLog { get; } = NewActionLog();

        private static DataTable NewActionLog()
        {
            var log = new DataTable("ActionLog");
            log.Columns.Add("Time", typeof(double));
            log.Columns.Add("Date", typeof(DateTime));
            log.Columns.Add("Action", typeof(string));
            log.Columns.Add("Entity Type", typeof(string));
            log.Columns.Add("Entity", typeof(string));
            log.Columns.Add("Affected Entity", typeof(string));
            log.Columns.Add("ClockTime", typeof(DateTime));
            return log;
        }

        public void LogAction(string actionName, VE_EntityTypeBase invoker, VE_EntityTypeBase affected)
        {
            if (!ActionLoggingEnabled)
                return;
            var uids = MyRuntimeContext.RuntimeUIDManager;
            ActionLog.Rows.Add(RTModel_CurrentTimeStamp, RTModel_CurrentSimDateTime, actionName, invoker?.TypeInformation.EntityTypeName,
                invoker == null ? null : uids.UIDName(invoker.EntityUID), affected == null ? null : uids.UIDName(affected.EntityUID), DateTime.Now);
        }

        /// <summary>
        /// The generated class runs the triggers of a phase of the time slice: 0 at its start,
        /// 1 after its calculations (Occurs, ATTIME), 2 at its end.
        /// </summary>
        protected virtual void RunTriggers(int phase)
        {
        }

        /// <summary>
        /// Runs the triggers of a phase; entities their actions made take part from then on.
        /// </summary>
        private void RunTriggerPhase(int phase)
        {
            var count = EntitiesByType.Sum(e => e.Count);
            RunTriggers(phase);
            if (EntitiesByType.Sum(e => e.Count) == count)
                return;
            UpdateMembershipAndReferences();
            foreach (var entity in LiveEntities)
                entity.ReadDataValues(RTModel_CurrentTimeSlice);
            Initialize();
        }

        public VE_EntityTypeBase FindEntity(int entityTypeIndex, uint uid)
        {
            m_entitiesByUID[entityTypeIndex].TryGetValue(uid, out var entity);
            return entity;
        }

        /// <summary>
        /// The generated class fills its collections with their members and lets each entity find
        /// the entities its references point to.
        /// </summary>
        protected virtual void UpdateMembershipAndReferences()
        {
        }

        public VE_EntityTypeBase GetEntity(string entityType, string key)
        {
            if (!Globals.EntityTypeIndices.TryGetValue(VarNameNormalizer.FromUserInputForm(entityType), out var typeIndex))
                return null;
            if (Globals.EntityTypes[typeIndex].IsSingular)
                return EntitiesByType[typeIndex].FirstOrDefault();
            m_entitiesByUID[typeIndex].TryGetValue(MyRuntimeContext.RuntimeUIDManager.GetUID(key), out var entity);
            return entity;
        }

        #endregion

        /// <summary>
        /// Runs the model from its first time slice to its last: entities from the input data,
        /// initial values, then per slice the calculations, the save and Euler's integration of
        /// the stocks. An abort or an error stops it; errors go to ModelErrors.
        /// </summary>
        public void RunTheModel()
        {
            try
            {
                if (m_alignedInput == null)
                    FindDataTimeSlices();
                SetClock(0);
                foreach (var info in Globals.EntityTypes.Where(t => t.IsSingular && EntitiesByType[t.Index].Count == 0))
                    CreateEntity(info.Index, MyRuntimeContext.RuntimeUIDManager.GetUID(info.EntityTypeName));
                ApplyInputData(0);
                CreateDataEntities();
                UpdateMembershipAndReferences();
                foreach (var entity in EntitiesByType.SelectMany(e => e))
                    entity.ReadDataValues(0);
                Initialize();
                for (var timeSlice = 0; timeSlice <= RTModel_NumberOfTimeSlices; timeSlice++)
                {
                    if (m_abortRequested)
                        throw new RuntimeAbortException();
                    SetClock(timeSlice);
                    var created = timeSlice > 0 && ApplyInputData(timeSlice);
                    UpdateMembershipAndReferences();
                    foreach (var entity in LiveEntities)
                        entity.ReadDataValues(timeSlice);
                    if (created)
                        Initialize();
                    RunTriggerPhase(0);
                    Calculate();
                    RunTriggerPhase(1);
                    foreach (var entity in LiveEntities)
                    {
                        entity.ActiveEndIndex = timeSlice;
                        entity.SaveValues();
                    }
                    RunTriggerPhase(2);
                    if (timeSlice < RTModel_NumberOfTimeSlices)
                    {
                        foreach (var entity in LiveEntities)
                            entity.Integrate();
                    }
                }
                CompletedSuccessfully = true;
            }
            catch (RuntimeAbortException)
            {
                Aborted = true;
            }
            catch (Exception e)
            {
                AddError(new VModelRuntimeError(VErrorStatus.Error, $"At time {RTModel_CurrentTimeStamp}: {(e.InnerException ?? e).Message}", ModelName));
            }
            finally
            {
                foreach (var entity in EntitiesByType.SelectMany(e => e))
                    entity.CloseResults();
            }
        }
    }
}
