/*
 * Keeps per-model user state, such as open diagrams, expanded overview folders, the run
 * configuration and warning toggles, in a StorableProperties store saved as one XML file per model
 * name. The constructor loads the store right away. Every Set method and property setter, apart
 * from SetModelName, writes its value into the in-memory store and then rewrites the whole file,
 * so no separate save call is needed. Getters read from memory and return a fixed default when a
 * key was never stored. Diagram locators are flattened into small maps of capsule tag and name,
 * with a sentinel string standing in for a missing capsule tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using SynoLio;

using VentityGlobals;

using VenUtils;
using VenUtils.Storable;

using GarveRo;

namespace GalraTia
{
    // mutable state associated with a GarveRo
    // (whereas Model object is conceptually immutable)
    public class ModelUserState
    {
        /// <summary>
        /// Folder for all per-model state files; Save creates it when it is missing.
        /// </summary>
        private static readonly string MODELSTATES_DIRPATH = 
            AppInfo.AppDataDirPath + @"\ModelStates";

        /// <summary>
        /// Stored instead of a capsule tag when a locator has no parent tag, and turned back into
        /// null on read; any real tag whose storable string equals this would also be read back as
        /// null.
        /// </summary>
        private const string NULL_CAPSULETAG_ENCODING = ":null:";

        /// <summary>
        /// Keys of entries in the state file; renaming one leaves entries already saved under the
        /// old key unread.
        /// </summary>
        private const string EXPANDED_OVIEW_FOLDERS_KEY = "ExpandedModelOverviewFolders";
        private const string OPEN_DIAGRAMS_KEY = "OpenDiagrams";
        private const string ACTIVE_DIAGRAM_KEY = "ActiveDiagram";
        private const string DIAG_CAPSULE_TAG_KEY = "CapsuleTag";
        private const string DIAG_NAME_KEY = "Name";

        /// <summary>
        /// The run configuration is stored as a nested map under this key, holding the two keys
        /// below.
        /// </summary>
        private const string MODEL_RUN_CONFIG_KEY = "ModelRunConfig";
        private const string RUNCFG_NAME_KEY = "RunName";
        private const string RUNCFG_OVERWRITE_KEY = "Overwrite";

        private const string MACRO_VARS_INSPECT_KEY = "MacroVarsInInspector";

        private const string INIT_LINK_WARNINGS_KEY = "InitialLinkMismatchWarnings";
        private const string CIRCULARITY_WARNINGS_KEY = "CircularityWarnings";
        private const string MODEL_CHECK_ENABLED_KEY = "ModelCheckingEnabled";

        // Fields ============================================================================================

        private string _modelName;
        /// <summary>
        /// In-memory copy of the whole state; Load may replace it and Save writes all of it.
        /// </summary>
        private StorableProperties _modelState;


        // Private Properties ================================================================================

        private string ModelStateFilePath
        {
            // Built from the current sanitized model name, so for a model named "Pump" it ends in
            // ModelStates\Pump_State.xml; it changes whenever SetModelName changes the name.
            get { return ModelUserState.MODELSTATES_DIRPATH + @"\" + FileUtils.StringToValidFileName(_modelName) + "_State.xml"; }
        }

        private string ModelStateOldFilePath // for backwards compatibility
        {
            // Same file name placed directly in the app data folder, without the ModelStates
            // subfolder.
            get { return AppInfo.AppDataDirPath + @"\" + FileUtils.StringToValidFileName(_modelName) + "_State.xml"; }
        }


        // Public Methods ======================================================================================

        public ModelUserState(string modelName)
        {
            _modelName = modelName;

            // Starts with an empty store, so a model with no saved file still has a usable store.
            _modelState = new StorableProperties();

            this.Load();
        }

        public void SetModelName(string modelName)
        {
            // Does not reload or move anything; the next Save writes under the new name and any
            // file under the old name stays where it is.
            _modelName = modelName;
        }

        // private Methods ========================================================================================

        private void Load()
        {
            // A file at the old location wins and is deleted after reading, so it is migrated only
            // once; its contents reach the new location only when a later setter calls Save.
            if (File.Exists(ModelStateOldFilePath))
            {
                _modelState = StorableProperties.NewFromXmlFile(ModelStateOldFilePath);
                File.Delete(ModelStateOldFilePath);

                return;
            }

            if (File.Exists(ModelStateFilePath))
                _modelState = StorableProperties.NewFromXmlFile(ModelStateFilePath);
        }

        private void Save()
        {
            Directory.CreateDirectory(MODELSTATES_DIRPATH);

             // Rewrites the entire file on every change, not just the changed key.
             _modelState.WriteToXmlFile(ModelStateFilePath);
        }

        private StorableMap ViewLocToStorableMap(ModelItemLocator viewLoc)
        {
            StorableMap diagMap = new StorableMap();

            // A null parent tag is written as the sentinel, so the map always holds a capsule tag
            // string.
            diagMap.PutString(DIAG_CAPSULE_TAG_KEY, viewLoc.ParentTag?.ToStorableString() ?? NULL_CAPSULETAG_ENCODING);

            diagMap.PutString(DIAG_NAME_KEY, viewLoc.ItemName);

            return diagMap;
        }

        private ModelItemLocator ViewLocFromStorableMap(StorableMap map)
        {
            string capsuleTagStr = map.GetString(DIAG_CAPSULE_TAG_KEY);
            
            CapsuleTag parentTag = (capsuleTagStr == NULL_CAPSULETAG_ENCODING)
                ? null
                : CapsuleTag.NewFromStorableString(capsuleTagStr);

            // The node type is not stored; it is inferred from the tag, giving Diagram when there
            // is no capsule and DiagramInCapsule otherwise.
            ModelTreeNodeType viewNodeType = (parentTag == null)
                                                        ? ModelTreeNodeType.Diagram
                                                        : ModelTreeNodeType.DiagramInCapsule;

            return new ModelItemLocator(parentTag, viewNodeType, map.GetString(DIAG_NAME_KEY));
        }

        public void SetOpenViewInfo(IEnumerable<ModelItemLocator> viewLocList)
        {
            List<StorableMap> listOfViewInfoMaps = new List<StorableMap>();

            foreach (ModelItemLocator viewLoc in viewLocList)
            {
                listOfViewInfoMaps.Add(ViewLocToStorableMap(viewLoc));
            }

            // Replaces any earlier list as a whole; an empty input stores an empty list.
            _modelState.PutMapList(OPEN_DIAGRAMS_KEY, listOfViewInfoMaps);

            this.Save();
        }

        public IEnumerable<ModelItemLocator> GetOpenViewInfo()
        {
            // A model that never stored open diagrams yields an empty sequence rather than null.
            if (!_modelState.KeyExists(OPEN_DIAGRAMS_KEY))
                return Enumerable.Empty<ModelItemLocator>();

            List<ModelItemLocator> viewLocs = new List<ModelItemLocator>();

            foreach (StorableMap diagMap in _modelState.GetMapList(OPEN_DIAGRAMS_KEY))
            {
                // Only ArgumentException is caught, so a bad entry is dropped while the others are
                // kept; other exception types still propagate.
                try
                {
                    viewLocs.Add(ViewLocFromStorableMap(diagMap));
                }
                catch (ArgumentException) // diagram name is null
                { /* skip this diagram info */ }
            }

            return viewLocs;
        }

        public void SetActiveViewInfo(ModelItemLocator viewItemLoc)
        {
            // Passing null removes the entry, so GetActiveViewInfo then returns null.
            if (viewItemLoc == null)
            {
                _modelState.RemoveItem(ACTIVE_DIAGRAM_KEY);
            }
            else
            {
                _modelState.PutMap(ACTIVE_DIAGRAM_KEY, ViewLocToStorableMap(viewItemLoc));
            }

            this.Save();
        }

        public ModelItemLocator GetActiveViewInfo()
        {
            if (!_modelState.KeyExists(ACTIVE_DIAGRAM_KEY))
                return null;

            StorableMap diagMap = _modelState.GetMap(ACTIVE_DIAGRAM_KEY);

            // Unlike GetOpenViewInfo, this catches every exception type and treats it as no active
            // diagram.
            try
            {
                return ViewLocFromStorableMap(diagMap);
            }
            // invalid diagram info, return as null diagram
            catch { return null; }
        }


        public void SetExpandedOverviewFolders(IEnumerable<string> folderPaths)
        {
            _modelState.PutStringList(EXPANDED_OVIEW_FOLDERS_KEY, folderPaths);

            this.Save();
        }

        public IEnumerable<string> GetExpandedOverviewFolders()
        {
            if (!_modelState.KeyExists(EXPANDED_OVIEW_FOLDERS_KEY))
                return Enumerable.Empty<string>();

            return _modelState.GetStringList(EXPANDED_OVIEW_FOLDERS_KEY);
        }

        /// <summary>
        /// Read-only pair of a run name and an overwrite flag, used both to store and to return the
        /// run configuration.
        /// </summary>
        public class ModelRunConfig
        {
            public string RunName { get; }
            public bool Overwrite { get; }

            public ModelRunConfig(string runName, bool overwrite)
            {
                this.RunName = runName;
                this.Overwrite = overwrite;
            }
        }

        public void SetModelRunConfig(ModelRunConfig runConfig)
        {
            StorableMap runCfgMap = new StorableMap();

            runCfgMap.PutString(RUNCFG_NAME_KEY, runConfig.RunName);
            // Both values go into a fresh map that fully replaces any previously stored
            // configuration.
            runCfgMap.PutBool(RUNCFG_OVERWRITE_KEY, runConfig.Overwrite);

            _modelState.PutMap(MODEL_RUN_CONFIG_KEY, runCfgMap);

            this.Save();
        }

        public ModelRunConfig GetModelRunConfig()
        {
            // sensible defaults when run config has not been stored yet
            if (!_modelState.KeyExists(MODEL_RUN_CONFIG_KEY))
                return new ModelRunConfig(String.Empty, true);

            // Expects the stored map to contain both the name key and the overwrite key written by
            // SetModelRunConfig.
            StorableMap runCfgMap = _modelState.GetMap(MODEL_RUN_CONFIG_KEY);

            return new ModelRunConfig(runCfgMap.GetString(RUNCFG_NAME_KEY),
                                      runCfgMap.GetBool(RUNCFG_OVERWRITE_KEY));
        }

        /// <summary>
        /// Boolean settings share one pattern: the getter returns a default when the key is absent,
        /// and the setter stores the value and saves at once. This one defaults to false.
        /// </summary>
        public bool MacroVarsInInspectors
        {
            get
            {
                // default to false when property not specified

                if (!_modelState.KeyExists(MACRO_VARS_INSPECT_KEY))
                    return false;

                return _modelState.GetBool(MACRO_VARS_INSPECT_KEY);
            }
            set
            {
                _modelState.PutBool(MACRO_VARS_INSPECT_KEY, value);

                this.Save();
            }
        }

        /// <summary>
        /// Defaults to true until a value is stored; setting it saves at once.
        /// </summary>
        public bool InitialLinkMismatchWarnings
        {
            get
            {
                // default to true when property not specified
                if (!_modelState.KeyExists(INIT_LINK_WARNINGS_KEY))
                    return true;

                return _modelState.GetBool(INIT_LINK_WARNINGS_KEY);
            }
            set
            {
                _modelState.PutBool(INIT_LINK_WARNINGS_KEY, value);
                this.Save();
            }
        }

        /// <summary>
        /// Defaults to true until a value is stored; setting it saves at once.
        /// </summary>
        public bool CircularityWarnings
        {
            get
            {
                // default to true when property not specified
                if (!_modelState.KeyExists(CIRCULARITY_WARNINGS_KEY))
                    return true;

                return _modelState.GetBool(CIRCULARITY_WARNINGS_KEY);
            }
            set
            {
                _modelState.PutBool(CIRCULARITY_WARNINGS_KEY, value);
                this.Save();
            }
        }

        /// <summary>
        /// Defaults to true until a value is stored; setting it saves at once.
        /// </summary>
        public bool ModelCheckingEnabled
        {
            get
            {
                // default to true when property not specified
                if (!_modelState.KeyExists(MODEL_CHECK_ENABLED_KEY))
                    return true;

                return _modelState.GetBool(MODEL_CHECK_ENABLED_KEY);
            }
            set
            {
                _modelState.PutBool(MODEL_CHECK_ENABLED_KEY, value);
                this.Save();
            }
        }
    }
}
