using System;
using System.Linq;
using SynoLio;
using SynoLio.ModelInput;
using GarveRo.Adapter;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SynoLio.Model;
using GarveRo;
using GarveRo.DataSetFiles;
using IModelStructure = GarveRo.Adapter.IModelStructure;

namespace VE_RuntimeManager.ModelInput
{
    public class ModelInputDataManager : IModelInputDataManager
    {
        private Model DefinedModel;
        #region Fields (2)
        public Dictionary<string, FastInitializationDataSource> FastInitializationDataSources { get; set; } = new Dictionary<string, FastInitializationDataSource>();
        #endregion Fields 

        #region Collections (4) 
        private readonly Dictionary<string, SingleScenarioDataSource> _scenarioDataSources =
           new Dictionary<string, SingleScenarioDataSource>();

        private readonly Dictionary<string, ModelInputData> _modelInputDataList =
            new Dictionary<string, ModelInputData>();
        #endregion Collections

        #region Constructors (1) 
        public ModelInputDataManager( Model model)
        {
            DefinedModel = model;
            MyInputDataFromGuiManager = new InputDataFromGuiManager(model);
        }
        #endregion Constructors

        #region Properties (2) 

        public string StorageDirPath { get; set; }

        #endregion Properties

        #region Methods (6) 
        public InputDataFromGuiManager MyInputDataFromGuiManager;
        // Public Methods (6) 

        public void AddData( SingleScenarioDataSource scenarioDataSource)
        {
            // Drops any cached built input so the next GetModelInputData rebuilds it from the new
            // source.
            _modelInputDataList.Remove(scenarioDataSource.ModelDataSetUniqueID);
            _scenarioDataSources[scenarioDataSource.ModelDataSetUniqueID] = scenarioDataSource;
        }

        /// <summary>
        /// Uses a scenario data source image to build what is needed for runtime excution.
        /// Creates a ModelInputData object from the ScenarioDataSource file image (which is the
        /// in-memory simlet (what gets persisted as a file) used to create the actual DataSet file
        /// in memory .  This happens when the user adds or modifies data sets in a
        /// scenario (or performes certain actions in the UI).
        /// </summary>
        /// <param name="runtimeContext">The parent RuntimeContext.parent</param>
        /// <param name="uid">unique id.</param>
        /// <param name="runtimeAdapter">adapter of the model</param>
        /// <returns></returns>
        public IModelInputData GetModelInputData(RuntimeContext runtimeContext, string uid, IRuntimeAdapter runtimeAdapter)
        {
            // Built input is cached per UID until AddData or ClearData removes it.
            if (_modelInputDataList.ContainsKey(uid))
                return _modelInputDataList[uid];

            if (!_scenarioDataSources.ContainsKey(uid))
                throw new ApplicationException("Model " + ((IHasName)runtimeAdapter).Name + ": No input data source with UID '" + uid + "' is defined");

            var ret = FromScenarioDataSource(runtimeContext, _scenarioDataSources[uid], runtimeAdapter);
            _modelInputDataList.Add( uid,  ret);
        
            return ret;
        }

        public static ModelInputData FromScenarioDataSource(
            RuntimeContext runtimeContext,
            IScenariosDataSource scenariosDataSource,
            IRuntimeAdapter runtimeAdapter )
        {
            // The index maps are stored on both the runtime context and the result, so loaders and
            // later merged inputs use the same indexes.
            var ret = new ModelInputData(runtimeContext)
                {
                    //duplicate indexes here from modelparameters in the runtimecontext.
                    //why?  Because data loaders operating off of inputdata (derived from ini files)
                    //use the indexes to create runtime inputs.
                    // but, since those modelinputdata derived runtime objects can be combined
                    // with other sources of inputs (multislider objects)
                    
                    //EntityType does not provide an index.
                    EntityTypeIndexes = runtimeContext.EntityTypeIndexes=((IModelStructure)runtimeAdapter).EntityTypeIndexes,
                    AttributeIndexesByEntityType = runtimeContext.AttributeIndexesByEntityType=((IModelStructure)runtimeAdapter).AttributeIndexesByEntityType,
                    VariableIndexesByEntityType = runtimeContext.VariableIndexesByEntityType = ((IModelStructure)runtimeAdapter).VariableIndexesByEntityType,
                    TableFunctionsByEntityType =  runtimeContext.TableFunctionsByEntityType = ((IModelStructure)runtimeAdapter).TableFunctionIndexesByEntityType
                    
            };
            runtimeContext.KeyAttributesByEntityType = ((IModelStructure)runtimeAdapter).KeyAttributeNamesByEntityType;
                
            // Each data source is loaded in turn into the same result.
            foreach (var i in scenariosDataSource.DataSources)
                SingleScenarioDataSource.GetDataLoader(i).Run(runtimeContext, ret, i, runtimeAdapter, null);

            ret.SortedKeysOfMapEntitiesByTime = ret.MapEntitiesByTime.Keys.ToArray();
            Array.Sort(ret.SortedKeysOfMapEntitiesByTime);
            ret.SortedKeysOfMapEntitiesByCalendarTime = ret.MapEntitiesByCalendarTime.Keys.ToArray();
            Array.Sort(ret.SortedKeysOfMapEntitiesByCalendarTime);
            ret.SingularEntityTypes.UnionWith(((IModelStructure)runtimeAdapter).SingularEntityTypeIndexes.Keys);

            // Replaced with a new set on each build, not added to the previous one.
            runtimeContext.SingularEntityHashSet = new HashSet<string>();
            runtimeContext.SingularEntityHashSet.UnionWith(((IModelStructure)runtimeAdapter).SingularEntityTypeIndexes.Keys);
            return ret;
        }

        /// <summary>
        /// The key to the ModelTimeAlignedInputData is the timeControl time property, which corresponds to the time in model time when the
        /// subset of model input data should be used.
        /// Here the map aligned entities need not share time keys with the timeControl instance.
        /// </summary>
        /// <param name="timeControl"></param>
        /// <param name="modelInputData"></param>
        /// <returns></returns>
        public ModelTimeAlignedInputData GetModelTimeAlignedInputData(
            IModelInputData modelInputData, TimeControl timeControl)
        {
            var ret = ModelTimeAlignedInputData.AlignInputData(modelInputData, timeControl);
            return ret;
        }
        public void ClearData()
        {
            _scenarioDataSources.Clear();
            _modelInputDataList.Clear();
        }

        public void InitData(RuntimeContext runtimeContext,
            IEnumerable<IModelDataNode> inputDataSets, string storageDirPath,
            bool clearFirst = true)
        {

            if (clearFirst)
            {
                _modelInputDataList.Clear();
                _scenarioDataSources.Clear();
            }

            // Without an entity type change, only cached fast sources whose file or entity types
            // were modified are dropped. Otherwise all of them are discarded.
            if (!DefinedModel.EntityTypeChangeMade)
            {
                var fid = FastInitializationDataSources.Values.ToList();
                var fids = FastInitializationDataSources.Keys.ToArray();

                // i indexes fids in step with fid. Both are snapshots taken before the loop, so
                // removing from the dictionary inside it is allowed.
                var i = 0;
                foreach (var item in fid)
                {
                    if (DefinedModel.ModifiedBuiltInData.Count > 0)
                    {
                        foreach (var name in DefinedModel.ModifiedBuiltInData)
                        {
                            if (name == ((IModelDataNode)item.InitializationDataFile).Name)
                            {
                                var key = fids[i];
                                _modelInputDataList.Remove(key);
                                if (FastInitializationDataSources.ContainsKey(key))
                                {
                                    FastInitializationDataSources.Remove(key);
                                }

                                break;
                            }
                        }
                    }

                    if (DefinedModel.ModifiedEntities.Count > 0)
                    {
                        foreach (var key in item.EntityInitializationData.MapEntitiesByEntityTypeName.Keys)
                        {
                            if (DefinedModel.ModifiedEntities.Contains(key))
                            {
                                var key1 = fids[i];
                                _modelInputDataList.Remove(key1);
                                if (FastInitializationDataSources.ContainsKey(key1))
                                {
                                    FastInitializationDataSources.Remove(key1);
                                }

                                break;
                            }
                        }
                    }

                    i++;
                }

            }
            else
            {
                FastInitializationDataSources =
                    new Dictionary<string, FastInitializationDataSource>();
            }

            // The change markers are reset only after they have been used above.
            DefinedModel.EntityTypeChangeMade = false;
            DefinedModel.ModifiedEntities = new HashSet<string>();
            DefinedModel.ModifiedBuiltInData = new HashSet<string>();
            foreach (var ds in inputDataSets.Select(ds => new SingleScenarioDataSource(runtimeContext, ds, storageDirPath)))
            {
                AddData( ds);
            }

            //add a default
            if(!inputDataSets.OfType<DefaultModelDataSet>().Any())
                AddData(SingleScenarioDataSource.CreateDefault());
        }
        #endregion Methods
    }
}
