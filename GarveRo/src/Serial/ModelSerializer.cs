/*
 * Reads and writes a model that is stored as a directory: one model XML file plus subdirectories
 * for entity types, components, macros, style sheets, visualizers and data files. LoadModel parses
 * the model file and each subdirectory in a fixed order. It then rebuilds data sets, the run
 * roster, configurations, units and charts, and finally repairs reference conditions, surrogate
 * properties and diagram node names against the loaded items. SaveModel builds a fresh model
 * element, writes the side files, deletes stale ones, and writes the model file last. The static
 * ScenarioRoster is shared by every model in the process: loading and saving both set it, and
 * data-style result binding reads it, so in both directions the roster is handled before the data
 * styles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SynoLio;
using SynoLio.Results;
using SynoLio.Utils;
using VenUtils;
using VenUtils.ExtensionMethods;
using GarveRo.Charting;
using GarveRo.Charting.Management;
using GarveRo.DataSetFiles;
using GarveRo.DiagramStyles;
using GarveRo.TimeSeriesData;
using static VenUtils.FileUtils;

namespace GarveRo.Serial
{
	/// <summary>
	/// All state here is static, so every load and save in the process goes through the same
	/// members and shares the one ScenarioRoster.
	/// </summary>
	public static class ModelSerializer
	{
        /// <summary>
        /// Holds the roster from the most recent load that found a RunRoster element, or from the
        /// most recent save of a model with scenarios. It stays null until one of those happens,
        /// and a later call for any model replaces it.
        /// </summary>
        private static ModelScenarioRoster ScenarioRoster { get; set; } // dirty hack. save run with a nested results queue...

        /// <summary>
        /// Gives each data style the shared roster through SetResult. It uses the static roster
        /// rather than the model's own, so callers must set ScenarioRoster first; the loader and
        /// saver both do this one step earlier.
        /// </summary>
        private static void SetResultsToModelDataStyles(Model model)
        {
            var roster = GetScenarioRoster();
            foreach (var dataStyle in model.DataStyleCollection.DataStyles)
            {
                dataStyle.SetResult(roster);
            }
        }

		/// <summary>
		/// Public read access to the shared roster. It returns whatever instance the last
		/// qualifying load or save stored, which may belong to a model other than the caller's.
		/// </summary>
		public static ModelScenarioRoster GetScenarioRoster()
		{
			return ScenarioRoster;
		}

		/// <summary>
		/// Fallback list for models whose file has no ActiveEntityTypes element. It returns the
		/// full path of every file with the entity type extension in the EntityTypes subdirectory,
		/// in enumeration order, or an empty list when that subdirectory does not exist.
		/// </summary>
		private static IEnumerable<string> AllEntityTypeFilePaths(string modelDirPath)
		{
			var filepaths = new List<string>();
			var entityTypesDirPath = modelDirPath + "\\" + ENTITY_TYPES_DIRNAME;
			
			if (Directory.Exists(entityTypesDirPath))
			{
				var dirInfo = new DirectoryInfo(entityTypesDirPath);
				foreach (var fileInfo in dirInfo.EnumerateFiles("*." + ENTITY_TYPE_EXT))
				{
					filepaths.Add(fileInfo.FullName);
				}
			}

			return filepaths;
		}

		/// <summary>
		/// Reads only the name attribute of the first model-extension file in the directory,
		/// without building a Model. First throws InvalidOperationException when the directory
		/// holds no such file, and a missing name attribute fails on Value.
		/// </summary>
		public static string GetNameFromModel(string modelDirPath)
		{
			var modelDI = new DirectoryInfo(modelDirPath);
			var curModelFP = modelDI.EnumerateFiles("*." + MODEL_EXT).First().FullName;
			var modelElement = XElement.Load(curModelFP);
			var name = modelElement.Attribute(Names.Name_At).Value;
			return name;
		}

		/// <summary>
		/// Brings diagram node member names in line with the names of the model items they point
		/// to. Only nodes whose type has a matching model item type take part. A node is rewritten
		/// only when the lookup by owner tag, item type and stored member name finds an item whose
		/// Name differs.
		/// </summary>
		private static void SynchronizeNodeMemberNames(Model model)
		{
			foreach (var capsule in model.AllCapsules)
			{
				foreach (var diagram in capsule.AllDiagrams)
				{
					// ToArray takes a snapshot of the nodes so that UpdateNode can change the
					// diagram's node set while the loop is still running.
					foreach (var node in diagram.AllNodes.Where(nd => nd.NodeType.HasCorrespondingModelItemType()).ToArray())
					{
						var modItem = model.GetModelItem(node.OwnerTag, node.NodeType.ToModelItemType(), node.MemberName);
						// A null result means no item matches, and the node is left as stored.
						if (modItem != null && node.MemberName != modItem.Name)
						{
							var updNode = node;
							updNode.MemberName = modItem.Name;
							diagram.UpdateNode(updNode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Makes the condition keys of every capsule reference match exactly the key attributes of
		/// the referenced capsule. For example, if the base type has keys A and B and the reference
		/// has conditions A and C, C is removed and B is added with a default expression, leaving A
		/// and B. References whose BaseTypeTag finds no capsule are left untouched.
		/// </summary>
		private static void CorrectReferenceConditions(Model model)
		{
			foreach (var reference in model.AllCapsules.SelectMany(cap => cap.AllReferences))
			{
				var baseType = model.CapsuleByTag(reference.BaseTypeTag);
				if (baseType != null)
				{
					// Remove any conditions from reference that are not keys of referenced capsule
					foreach (var condVarName in reference.Conditions.Keys.ToList())
					{
						var refCapVariable = baseType.GetAttribute(condVarName);
						// A condition survives only if the base type still has an attribute of
						// that name and the attribute is a key.
						if (refCapVariable == null || !refCapVariable.IsKey) 
						{ 
							reference.Conditions.Remove(condVarName); 
						}
					}

					// Ensure that ALL keys of referenced capsule are conditions in reference
					foreach (var refCapKeyAttr in baseType.AllAttributes.Where(a => a.IsKey))
					{
						if (!reference.Conditions.ContainsKey(refCapKeyAttr.Name))
						{
							// A newly required key starts with the default expression value, so
							// the reference keeps a slot for every key even when nothing has been
							// entered yet.
							reference.Conditions.Add(refCapKeyAttr.Name, default(VExpressionText));
						}
					}
				}
			}
		}

		/// <summary>
		/// Works only on VAction capsules. Any variable or attribute whose name contains the '●'
		/// character is treated as a surrogate. Its units (for stock variables) or base type name
		/// (for attributes) are copied from the original item that ModelUtils resolves, but only
		/// when that original is of the same kind and the value differs.
		/// </summary>
		private static void CorrectSurrogateProperties(Model model)
		{
			// correct property prefixes in actions

			foreach (var action in model.AllCapsules.OfType<VAction>())
			{
				// Concat with the shared interface type lets variables and attributes be scanned
				// in one loop, with the exact kind tested per item below.
				var allItems = action.AllVariables.Concat<IModelTreeNode>(action.AllAttributes);
				foreach (var item in allItems)
				{
					if (item.Name.Contains('●'))
					{
						if (item is StockVariable state)
						{
							if ((ModelUtils.GetOriginalItemFromSurrogate(state) is StockVariable original) && (state.Units != original.Units))
							{
								state.Units = original.Units;
							}
						}
						else if (item is VAttribute attr)
						{
							if ((ModelUtils.GetOriginalItemFromSurrogate(attr) is VAttribute original) && (attr.BaseTypeName != original.BaseTypeName))
							{
								attr.BaseTypeName = original.BaseTypeName;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds a Model from the model file and its sibling directories. missingFiles collects
		/// only the file names of listed entity type files that could not be found; any other
		/// failure propagates out of LoadModel. Save lists, optimizations and sensitivities load
		/// before run configs, because run configs look them up by guid. Data sets also load before
		/// run configs, because run configs resolve data node ids. Key, aesKey and aesIV are used
		/// only when isEncryptedModel is true.
		/// </summary>
		public static Model LoadModel(string modelFilePath, out List<string> missingFiles, 
			bool isEncryptedModel = false, byte[] aesKey = null, byte[] aesIV = null)
		{
			missingFiles = new List<string>();
      
			// Every side path is built relative to the directory that holds the model file.
			var modelDirPath = (new FileInfo(modelFilePath)).Directory.FullName;
			var deserializedModel = new Model();
			var rootElement = XElement.Load(modelFilePath);

			// The name attribute is required; Value on a missing attribute throws before anything
			// else is loaded.
			deserializedModel.Name = rootElement.Attribute(Names.Name_At).Value;

			var uniqueIdAttr = rootElement?.Attribute(Names.Model_UniqueID);
			deserializedModel.UniqueID = uniqueIdAttr?.Value;
			// An absent or empty identifier becomes the literal "None", so UniqueID is never null
			// or empty after loading.
			if (string.IsNullOrEmpty(deserializedModel.UniqueID))
			{
				deserializedModel.UniqueID = "None";
			}
			
			// first load EntityTypes
			LoadEntityTypes(deserializedModel, rootElement, modelDirPath, missingFiles,
				isEncryptedModel, aesKey, aesIV);

			// load Components (if any)
			LoadComponents(deserializedModel, modelDirPath, isEncryptedModel, aesKey, aesIV);
      
			// load Macros (if any)
			LoadMacros(deserializedModel, modelDirPath, isEncryptedModel, aesKey, aesIV);

			// load Style Sheets, which describe colors for entity types, capsules, actions, connectors, etc.
			LoadStyleSheets(deserializedModel, rootElement, modelDirPath);

			// load Visualizers
			LoadVisualizers(deserializedModel, modelDirPath);

			// initialize entity attributes to saved values...
			DeserializeEntityInitializationData(deserializedModel, rootElement, modelDirPath);
			// Time series data follows the same set and global-file rules as input data but uses
			// its own elements and collections.
			DeserializeTimeSeriesData(deserializedModel, rootElement, modelDirPath);
			// The roster must be read before data styles, because DeserializeDataStyles binds
			// results through the static roster this call sets.
			DeserializeRunRoster(deserializedModel, rootElement, modelDirPath);
			DeserializeDataStyles(deserializedModel, rootElement);

			// load save lists
			LoadSaveLists(deserializedModel, rootElement);
      
			// load optimization configs
			LoadOptimizationConfigs(deserializedModel, rootElement);

			// load sensitivity configs
			LoadSensitivityConfigs(deserializedModel, rootElement);
			
			// load run configs
			LoadRunConfigs(deserializedModel, rootElement);
			
			// load model unit definitions and error checking prefs
			LoadUnits(deserializedModel, rootElement);
			// Error-check preferences are read after the unit definitions and before the model
			// builds its unit registries below.
			LoadUnitsErrorCheckPrefs(deserializedModel, rootElement);

			// load all (legacy) charts and chart managers
			LoadCharts(deserializedModel, rootElement);
			// Charts are read before chart managers.
			LoadChartManagers(deserializedModel, rootElement);
			
			// load model maps, if any
			LoadModelMaps(deserializedModel, rootElement);

			// the singular model entity type is not serialized, so add it
			deserializedModel.AddSingularModelEntityType();

			// let the model object update its retained list of Unit objects
			deserializedModel.UpdateModelUnits();

			// let the model load system units and subscribe to unit updates
			deserializedModel.LoadDefaultUnits();

			// let the model initialize the active unit system and scale registries per
			// the dimension used by each unit (old models didn't have this information)
			deserializedModel.InitializeUnitsFromModel();

			// correct any capsule conditions against key attributes of their base types
			CorrectReferenceConditions(deserializedModel);

			// correct any properties in Actions that are (probably) surrogates for Actions' parent capsule
			CorrectSurrogateProperties(deserializedModel);

			// Node names are synced last, after every item and correction is in place, so each
			// node's lookup sees the final model items.
			SynchronizeNodeMemberNames(deserializedModel);

			return deserializedModel;
		}

		/// <summary>
		/// Loads one entity type. With encryption, the caller passes the plain-extension path and
		/// the extension text is swapped for the encrypted one; for example "Pump.vent" becomes
		/// "Pump.ventenc". That file is then decrypted into a memory stream and parsed. The file's
		/// root wraps an Entities element that wraps the EntityType element, the layout
		/// SaveEntityTypes writes. A missing file is not caught here.
		/// </summary>
		public static EntityType LoadEntityTypeFromFile(string filePath,
			bool isEncryptedModel = false, byte[] aesKey = null, byte[] aesIV = null)
		{
			XElement entityTypeElem;
			if (isEncryptedModel)
			{
				var decryptedFilepath = filePath.Replace("."+ENTITY_TYPE_EXT, "." + ENCRYPTED_ENTITY_TYPE_EXT);
				var memorystream = EncryptionUtils.DecryptFile(decryptedFilepath, aesKey, aesIV);
				entityTypeElem = XElement.Load(memorystream);
			}
			else
			{
				entityTypeElem = XElement.Load(filePath);
			}

			var rootEl = entityTypeElem.Element(Names.Entities_El);
			var entityType = EntityTypeSerializer.MakeEntityTypeFromElement(rootEl.Element(Names.EntityType_El));
			
			return entityType;
		}

		/// <summary>
		/// Unencrypted overload. A call with only a path binds here, because C# prefers the
		/// candidate that needs no default arguments, so the encrypted overload is reached only
		/// when its extra arguments are passed.
		/// </summary>
		public static EntityType LoadEntityTypeFromFile(string filePath)
		{
			var rootElement = XElement.Load(filePath).Element(Names.Entities_El);
			var entityType = EntityTypeSerializer.MakeEntityTypeFromElement(rootElement.Element(Names.EntityType_El));
			return entityType;
		}

		/// <summary>
		/// Adds entity types to the model. It returns without recording anything when the
		/// EntityTypes directory is absent. When the model file lists active entity types, only
		/// those files are read, in list order; otherwise every entity type file in the directory
		/// is read.
		/// </summary>
		private static void LoadEntityTypes(Model model, XElement modelElem, string modelDirPath, List<string> missingFiles,
			bool isEncryptedModel = false, byte[] aesKey = null, byte[] aesIV = null)
		{
			var entityTypesDirPath = modelDirPath + "\\" + ENTITY_TYPES_DIRNAME;
			if (!Directory.Exists(entityTypesDirPath))	{ return; }
			IEnumerable<string> entityTypeFilePaths;

			var activeEntityTypesEl = modelElem.Element(Names.ActiveEntityTypes_El);
			if (activeEntityTypesEl != null)
			{
				// Paths are built lazily during the foreach below, so a listed entry without a
				// FileName attribute throws there rather than here.
				entityTypeFilePaths = activeEntityTypesEl.Elements(Names.EntityType_El)
					.Select(el => entityTypesDirPath + "\\" + el.Attribute(Names.FileName_At).Value);
			}
			else
			{
				entityTypeFilePaths = AllEntityTypeFilePaths(modelDirPath);
			}
			
			foreach (var entFPath in entityTypeFilePaths)
			{
				// Only FileNotFoundException is absorbed. The file is noted by name in
				// missingFiles and loading continues with the next entity type; any other parse or
				// load error aborts LoadModel.
				try
				{
					var entityType = LoadEntityTypeFromFile(entFPath, isEncryptedModel, aesKey, aesIV);
					model.AddEntityType(entityType);
				} 
				catch (FileNotFoundException)
				{
					missingFiles.Add(Path.GetFileName(entFPath));
				}
			}
		}

		/// <summary>
		/// Loads every style sheet file in the StyleSheets directory into the model, then
		/// re-selects the sheet named in the model file.
		/// </summary>
		private static void LoadStyleSheets(Model model, XElement modelElem, string modelDirPath)
		{
			// load and populate StyleSheet collection in model from StyleSheets dir

			var styleSheetsDirpath = modelDirPath + "\\" + STYLE_SHEETS_DIRNAME;
			if (Directory.Exists(styleSheetsDirpath))
			{
				var dirInfo = new DirectoryInfo(styleSheetsDirpath);
				foreach (var ssFileInfo in dirInfo.EnumerateFiles("*." + StyleSheetSerializer.STYLE_SHEET_EXT))
				{
					var styleSheet = StyleSheetSerializer.MakeStyleSheetFromElement(XElement.Load(ssFileInfo.FullName));
					model.AddDiagramStyle(styleSheet);
				}
			}

			// restore selected stylesheet

			var curSSName = (string)modelElem.Element(Names_Styles.SelectedStyleSheet_El);
			if (curSSName != null)
			{
				model.SelectStyleSheet(curSSName);
			}
		}

		/// <summary>
		/// Parses a single unencrypted component file and returns it without adding it to any
		/// model.
		/// </summary>
		public static VComponent LoadComponentFromFile(string filePath)
		{
			var componentElement = XElement.Load(filePath);
			var component = ComponentSerializer.MakeComponentFromElement(componentElement);
			return component;
		}

		/// <summary>
		/// Adds every component file in the Components directory, if that directory exists.
		/// </summary>
		private static void LoadComponents(Model model, string modelDirPath,
			bool isEncryptedModel = false, byte[] aesKey = null, byte[] aesIV = null)
		{
			var componentsDirPath = Path.Combine(modelDirPath, COMPONENTS_DIRNAME);
			if (!Directory.Exists(componentsDirPath)) { return; }

			var dirInfo = new DirectoryInfo(componentsDirPath);
			// Only files with the extension that matches the encryption mode are enumerated, so
			// plain and encrypted component files are never mixed in one load.
			var compflExt = isEncryptedModel ? ENCRYPTED_COMPONENT_EXT : COMPONENT_EXT;

			foreach (var fileInfo in dirInfo.EnumerateFiles("*." + compflExt))
			{
				XElement componentElement;
				if (isEncryptedModel)
				{
					// Encrypted files are decrypted whole into a stream and parsed from memory.
					componentElement = XElement.Load( EncryptionUtils.DecryptFile(fileInfo.FullName, aesKey, aesIV) );
				}
				else
				{
					componentElement = XElement.Load(fileInfo.FullName);
				}
				var component = ComponentSerializer.MakeComponentFromElement(componentElement);
				model.AddComponent(component);
			}
		}

		/// <summary>
		/// Parses a single unencrypted macro file and returns it without adding it to any model.
		/// </summary>
		public static VUserMacro LoadMacroFromFile(string filePath)
		{
			var macroElement = XElement.Load(filePath);
			var macro = MacroSerializer.MakeMacroFromElement(macroElement);
			return macro;
		}

		/// <summary>
		/// Same pattern as LoadComponents, for the Macros directory and macro extensions.
		/// </summary>
		private static void LoadMacros(Model model, string modelDirPath,
			bool isEncryptedModel = false, byte[] aesKey = null, byte[] aesIV = null)
		{
			var macrosDirPath = Path.Combine(modelDirPath, MACROS_DIRNAME);
			if (!Directory.Exists(macrosDirPath)) { return; }

			var dirInfo = new DirectoryInfo(macrosDirPath);
			var mflExt = isEncryptedModel ? ENCRYPTED_MACRO_EXT : MACRO_EXT;

			foreach (var fileInfo in dirInfo.EnumerateFiles("*." + mflExt))
			{
				XElement macroElement;
				if (isEncryptedModel)
				{
					macroElement = XElement.Load(EncryptionUtils.DecryptFile(fileInfo.FullName, aesKey, aesIV));
				}
				else
				{
					macroElement = XElement.Load(fileInfo.FullName);
				}
				var component = MacroSerializer.MakeMacroFromElement(macroElement);
				model.AddMacro(component);
			}
		}

		/// <summary>
		/// Loads each visualizer file. The model is passed to the serializer, and a null result is
		/// skipped instead of being added.
		/// </summary>
		private static void LoadVisualizers(Model model, string modelDirPath)
		{
			var vizzsDirpath = Path.Combine(modelDirPath, VISUALIZERS_DIRNAME);
			if (Directory.Exists(vizzsDirpath))
			{
				var dirInfo = new DirectoryInfo(vizzsDirpath);
				foreach (var vizzFileInfo in dirInfo.EnumerateFiles("*." + VisualizerSerializer.FileExtension))
				{
					var visualization = VisualizerSerializer.MakeVisualizerFromElement(XElement.Load(vizzFileInfo.FullName), model);
					if (visualization != null)
					{
						model.AddVizualization(visualization);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds input data sets from two element groups that the saver writes side by side.
		/// "InputDataSets" holds the named, non-global sets. "DataSources" is the legacy flat list
		/// and still carries the files of the global set. Files with the same name are merged into
		/// one shared instance across sets, and the global set collects every distinct name it
		/// lacks. The default set becomes active only when nothing else is.
		/// </summary>
		private static void DeserializeEntityInitializationData(Model model, XElement modelElem, string modelDirPath)
		{
			// data sets 

			var dataSetsElem = modelElem.Element("InputDataSets");
			if (dataSetsElem != null)
			{
				var sharableFilesDict = new Dictionary<string, IModelDataSetFile>();

				foreach (var dataSetEl in dataSetsElem.Elements("DataSet"))
				{
					var name = dataSetEl.Attribute("Name").Value;
					// The default set is never written by the saver and is supplied by the model
					// itself, so any element bearing its name is ignored.
					if (name == Model.DEFAULT_DATA_SET_NAME) continue;

					IModelDataSet dataSet;
					if (name == Model.GLOBAL_DATA_SET_NAME)
					{
						// The existing global set is replaced with an empty one whose id is kept
						// when present. A missing UniqueID gets a new GUID, so such a set has a
						// different id on each load.
						model.GlobalDataSet = new GlobalDataSet() {
							UniqueID = dataSetEl.Attribute("UniqueID") is null ? Guid.NewGuid().ToString() : dataSetEl.Attribute("UniqueID").Value,
							Files = new UniqueItemsList<IModelDataSetFile>(),
							};
						dataSet = model.GlobalDataSet;
					}
					else
					{
						// Selected is optional. An absent or unparsable value leaves the set
						// inactive. Boolean.TryParse accepts "True" or "false" in any letter case.
						bool? selected = null;
						if (dataSetEl.Attribute("Selected") != null)
						{
							bool sel = false;
							if (Boolean.TryParse(dataSetEl.Attribute("Selected").Value, out sel)) selected = sel;
						}
						dataSet = new ModelDataSet() {
							UniqueID = dataSetEl.Attribute("UniqueID") is null ? Guid.NewGuid().ToString() : dataSetEl.Attribute("UniqueID").Value, 
							Name = dataSetEl.Attribute("Name").Value, 
							Files = new UniqueItemsList<IModelDataSetFile>(), 
							IsActive = selected ?? false,};
					}

					// Every child element is treated as a file description, whatever its element
					// name.
					foreach (var fileEl in dataSetEl.Elements())
					{
						var file = InputDataSerializer.MakeInputDataFromElement(fileEl, model, modelDirPath);

						// any file that is already in the same dataset based on its name, is replaced with that existing file
						var exists = false;
						// First checks this set. A file whose name matches one already in it is
						// swapped for that existing instance.
						foreach (var existingFile in dataSet.Files)
						{
							if (!exists && existingFile.Name.Equals(file.Name)) { exists = true; file = existingFile; break; }
						}

						// Then checks every set already added to the model. For example, if set A
						// and then set B both list "prices.csv", B ends up holding A's instance,
						// so changes to one are seen through both. There is no break here; the
						// exists guard keeps the first match.
						foreach(var existDataSet in model.InputDataSets)
						{
							foreach (var existingFile in existDataSet.Files)
							{
								if (!exists && existingFile.Name.Equals(file.Name)) { exists = true; file = existingFile; }
							}
						}
						dataSet.Files.Add(file);

						// Each file name is collected once, and only if the current global set has
						// no file with that instance or name. These become candidates to add to
						// the global set after all sets are read.
						if (!sharableFilesDict.Keys.Contains(file.Name) && !model.GlobalDataSet.Files.Any(f => ReferenceEquals(f, file) || f.Name == file.Name))
						{
							sharableFilesDict.Add(file.Name, file);
						}
					}
					
					// The global set is added to InputDataSets as well, so later sets share its
					// files by name through the loop above.
					model.InputDataSets.Add(dataSet);
				}

				// An empty global set takes all candidates. Otherwise only candidates it does not
				// already contain are appended.
				if (!model.GlobalDataSet.Files.Any())
				{
					model.GlobalDataSet.Files.AddRange(sharableFilesDict.Values);
				}
				else
				{
					model.GlobalDataSet.Files.AddRange(sharableFilesDict.Values.Where(sh => !model.GlobalDataSet.Files.Contains(sh)));
				}

				// Guarantees one active input set: when no set was selected, the model's default
				// set is activated and made current.
				if (!model.InputDataSets.Any(ds => ds.IsActive))
				{
					model.DefaultDataSet.IsActive = true;
					model.ActiveDataSet = model.DefaultDataSet;
				}
			}

			// legacy data dources

			var dataSrcElem = modelElem.Element("DataSources");
			if (dataSrcElem != null)
			{
				// Descendants visits every nested element, not only direct children, and each one
				// is parsed as a file.
				foreach (var fileElem in dataSrcElem.Descendants())
				{
					var file = InputDataSerializer.MakeInputDataFromElement(fileElem, model, modelDirPath);
					// Files are deduplicated here by UniqueID, not by name. A duplicate is not
					// added, but its Selected flag is still applied to the instance already
					// present.
					if (!model.GlobalDataSet.Files.Any(fileTmp => fileTmp.UniqueID.Equals(file.UniqueID)))
					{
						model.GlobalDataSet.Files.Add(file);
					}

					if (file.IsActive)
					{
						// Select the proper file and dataset(s) from the specified settings.
						model.GlobalDataSet.Files.Find(fileTmp => fileTmp.UniqueID.Equals(file.UniqueID)).IsActive = true;
						model.GlobalDataSet.IsActive = true;
						model.ActiveDataSet = model.GlobalDataSet;
						// Activating a global file makes the global set current and deactivates
						// the default set if it is active. This undoes the fallback applied above
						// when no named set was selected.
						foreach(var set in model.InputDataSets)
						{
							if(set.IsActive.Equals(true) && set.IsDefaultDataSet)
							{
								((DefaultModelDataSet)set).IsActive = false;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Time series counterpart of DeserializeEntityInitializationData, using the same
		/// merge-by-name rules. It reads "TimeSeriesDataSets" and the legacy
		/// "TimeSeriesDataSources" list, which can also hold Mapping elements nested inside file
		/// elements.
		/// </summary>
		private static void DeserializeTimeSeriesData(Model model, XElement modelElem, string modelDirPath)
		{
			// data sets 

			var dataSetsElem = modelElem.Element("TimeSeriesDataSets");
			if (dataSetsElem != null)
			{
				var sharableFilesDict = new Dictionary<string, IModelDataSetFile>();

				foreach (var dataSetEl in dataSetsElem.Elements("DataSet"))
				{
					var name = dataSetEl.Attribute("Name").Value;
					if (name == Model.DEFAULT_DATA_SET_NAME) continue;

					IModelDataSet dataSet;
					if (name == Model.GLOBAL_DATA_SET_NAME)
					{
						// The existing global time series set is replaced with an empty one,
						// keeping the id when present and otherwise generating a new GUID.
						model.GlobalTimeSeriesDataSet = new GlobalTimeSeriesDataSet()
						{
							UniqueID = dataSetEl.Attribute("UniqueID") is null ? Guid.NewGuid().ToString() : dataSetEl.Attribute("UniqueID").Value,
							Files = new UniqueItemsList<IModelDataSetFile>(),
						};
						dataSet = model.GlobalTimeSeriesDataSet;
					}
					else
					{
						bool? selected = null;
						if (dataSetEl.Attribute("Selected") != null)
						{
							bool sel = false;
							if (Boolean.TryParse(dataSetEl.Attribute("Selected").Value, out sel)) selected = sel;
						}
						dataSet = new TimeSeriesDataSet()
						{
							UniqueID = dataSetEl.Attribute("UniqueID") is null ? Guid.NewGuid().ToString() : dataSetEl.Attribute("UniqueID").Value,
							Name = dataSetEl.Attribute("Name").Value,
							Files = new UniqueItemsList<IModelDataSetFile>(),
							IsActive = selected ?? false,
						};
					}

					// Same deduplication as for input data: a same-named file in this set, or in
					// any time series set already added, is swapped for the existing instance.
					foreach (var fileEl in dataSetEl.Elements())
					{
						var file = InputDataSerializer.MakeInputDataFromElement(fileEl, model, modelDirPath);

						// any file that is already in the same dataset based on its name, is replaced with that existing file
						var exists = false;
						foreach (var existingFile in dataSet.Files)
						{
							if (!exists && existingFile.Name.Equals(file.Name)) { exists = true; file = existingFile; break; }
						}

						foreach (var existDataSet in model.TimeSeriesDataSets)
						{
							foreach (var existingFile in existDataSet.Files)
							{
								if (!exists && existingFile.Name.Equals(file.Name)) { exists = true; file = existingFile; }
							}
						}
						dataSet.Files.Add(file);

						// Candidates for the global time series set are distinct names not already
						// held there by instance or name.
						if (!sharableFilesDict.Keys.Contains(file.Name) && !model.GlobalTimeSeriesDataSet.Files.Any(f => ReferenceEquals(f, file) || f.Name == file.Name))
						{
							sharableFilesDict.Add(file.Name, file);
						}
					}

					model.TimeSeriesDataSets.Add(dataSet);
				}

				if (!model.GlobalTimeSeriesDataSet.Files.Any())
				{
					model.GlobalTimeSeriesDataSet.Files.AddRange(sharableFilesDict.Values);
				}
				else
				{
					model.GlobalTimeSeriesDataSet.Files.AddRange(sharableFilesDict.Values.Where(sh => !model.GlobalTimeSeriesDataSet.Files.Contains(sh)));
				}

				// When no time series set is selected, the default time series set becomes the
				// active one.
				if (!model.TimeSeriesDataSets.Any(ds => ds.IsActive))
				{
					model.DefaultTimeSeriesDataSet.IsActive = true;
					model.ActiveTimeSeriesDataSet = model.DefaultTimeSeriesDataSet;
				}
			}

			// legacy data dources

			var dataSrcElem = modelElem.Element("TimeSeriesDataSources");
			if (dataSrcElem != null)
			{
				// Descendants yields elements in document order, so a file element is processed
				// before the Mapping element nested in it. By the time its mapping is read, the
				// file is already in the global set.
				foreach (var fileElem in dataSrcElem.Descendants())
				{
					IModelDataSetFile file;
					if ("Mapping".Equals(fileElem.Name?.ToString() ?? ""))
					{
						// time series mapping
						var mapping = InputDataSerializer.MakeMappingOfDataSetFile(fileElem, model, modelDirPath);
						if (mapping != null && fileElem.Parent != null)
						{
							// The mapping is attached through the UniqueID of its parent file
							// element, which must be present.
							var fileId = fileElem.Parent.Attribute("UniqueID").Value;

							// A mapping whose file is not in the global set is discarded.
							var forFile = model.GlobalTimeSeriesDataSet.Files
								.FirstOrDefault(fileTmp => fileTmp.UniqueID.Equals(fileId));
							if (forFile != null)
							{
								// The link is set both ways, so the file and the mapping each
								// reach the other.
								forFile.Mapping = mapping;
								mapping.File = forFile;
							}
						}
                    }
					else
                    {
						file = InputDataSerializer.MakeInputDataFromElement(fileElem, model, modelDirPath);
						if (!model.GlobalTimeSeriesDataSet.Files.Any(fileTmp => fileTmp.UniqueID.Equals(file.UniqueID)))
						{
							model.GlobalTimeSeriesDataSet.Files.Add(file);
						}

						// An active legacy file activates the global time series set, makes it
						// current, and deactivates the default time series set if it is active.
						if (file.IsActive)
						{
							// Select the proper file and dataset(s) from the specified settings.
							model.GlobalTimeSeriesDataSet.Files.Find(fileTmp => fileTmp.UniqueID.Equals(file.UniqueID)).IsActive = true;
							model.GlobalTimeSeriesDataSet.IsActive = true;
							model.ActiveTimeSeriesDataSet = model.GlobalTimeSeriesDataSet;
							foreach (var set in model.TimeSeriesDataSets)
							{
								if (set.IsActive.Equals(true) && set.IsDefaultDataSet)
								{
									((DefaultTimeSeriesDataSet)set).IsActive = false;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Restores the run roster through the XML serializer helpers and publishes it to the
		/// static ScenarioRoster as the same instance.
		/// </summary>
		private static void DeserializeRunRoster(Model model, XElement modelElem, string modelDirPath)
		{
			var rosterEl = modelElem.Element("RunRoster");

			if ( rosterEl != null )
			{
				model.ScenarioRoster = SerialUtils.DeserializeFromXmlElement<ModelScenarioRoster>(SerialUtils.ToXmlElement(rosterEl));

				ScenarioRoster = model.ScenarioRoster; // dirty hack. save run with a nested results queue...

				// remove any runs from scenario roster whose file no longer exists, keeping the roster tidy
				foreach (var scenario in model.ScenarioRoster.ModelScenarios.Where(t => !File.Exists(Path.Combine(modelDirPath,t.FilePath))).ToList() )
				{
					model.ScenarioRoster.ModelScenarios.Remove(scenario);
				}
			}
		}

		/// <summary>
		/// Replaces the model's data style collection only when the element exists; otherwise the
		/// collection created with the Model is kept.
		/// </summary>
		private static void DeserializeDataStyles(Model model, XElement modelElem)
		{
			// Deserialize the data style collection.

			var dataStyleCollectionElem = modelElem.Element("DataStyles");

			if (dataStyleCollectionElem != null)
			{
				model.DataStyleCollection = SerialUtils.DeserializeFromXmlElement<ModelDataStyleCollection>(SerialUtils.ToXmlElement(dataStyleCollectionElem));
			}
			
			// Results are bound only when there is at least one style, using the static roster set
			// by DeserializeRunRoster just before.
			if (model.DataStyleCollection != null && model.DataStyleCollection.DataStyles.Count > 0)
			{
				SetResultsToModelDataStyles(model);
			}
		}

		/// <summary>
		/// Reads save lists from "SaveLists"/"SaveList". It falls back to the legacy
		/// "ResultConfigs"/"ResultConfig" elements only when no SaveLists element exists. Lists
		/// missing a name or guid are skipped.
		/// </summary>
		private static void LoadSaveLists(Model model, XElement modelElem)
		{
			var saveListsElem = modelElem.Element("SaveLists");
			bool isLegacyResultConfig = false;
			if (saveListsElem == null)
			{
				// look for old result configs
				saveListsElem = modelElem.Element("ResultConfigs");
				isLegacyResultConfig = true;
			}

			if (saveListsElem != null)
			{
				foreach (var listElem in saveListsElem.Elements(isLegacyResultConfig ? "ResultConfig" : "SaveList"))
				{
					if (listElem.Attribute(Names.Name_At) != null && listElem.Attribute("guid") != null)
					{
						var name = listElem.Attribute(Names.Name_At).Value;
						var guid = listElem.Attribute("guid").Value;
						bool saveMacroParams = false;
						saveMacroParams = listElem.BooleanAttributeDefaultFalse("SaveMacroVariables");
						var items = new List<IModelSaveListItem>();
                        var list = new ModelSaveList() { Name = name, Guid = guid, Items = items, SaveMacroVariables = saveMacroParams };
						// SaveStep is parsed with the invariant culture, which matches how
						// XAttribute writes doubles on save. An absent or invalid value leaves the
						// list's default.
						if (double.TryParse(listElem.Attribute("SaveStep")?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double saveStep))
						{
							list.SaveStep = saveStep;
						}
						foreach (var itemElem in listElem.Elements("Item"))
						{
							if (itemElem.Attribute("fieldName") != null)
							{
								string entityTypeName, fieldName;
								// Without entityName, fieldName carries both parts joined by a
								// dot. For example, "Tank.Level" gives entity "Tank" and field
								// "Level", and "A.B.C" keeps only "B" as the field.
								if (itemElem.Attribute("entityName") == null)
								{
									var parts = itemElem.Attribute("fieldName").Value.Split('.');
									entityTypeName = parts[0];
									fieldName = parts[1];
								}
								else
								{
									entityTypeName = itemElem.Attribute("entityName").Value;
									fieldName = itemElem.Attribute("fieldName").Value;
								}
								var item = new ModelSaveListItem(list) { FieldName = fieldName, EntityName = entityTypeName };
								bool bTmp;
								// Each optional item attribute is applied only when present and
								// parsable; otherwise the item keeps its constructor default.
								if (itemElem.Attribute("enabled") != null && Boolean.TryParse(itemElem.Attribute("enabled").Value, out bTmp))
								{
									item.Enabled = bTmp;
								}
								int iTmp;
								if (itemElem.Attribute("startTime") != null && int.TryParse(itemElem.Attribute("startTime").Value, out iTmp))
								{
									item.StartTime = iTmp;
								}
								if (itemElem.Attribute("endTime") != null && int.TryParse(itemElem.Attribute("endTime").Value, out iTmp))
								{
									item.EndTime = iTmp;
								}
								if (itemElem.Attribute("interval") != null && int.TryParse(itemElem.Attribute("interval").Value, out iTmp))
								{
									item.Interval = iTmp;
								}
								if (itemElem.Attribute("finalTime") != null && Boolean.TryParse(itemElem.Attribute("finalTime").Value, out bTmp))
								{
									item.FinalTime = bTmp;
								}
								items.Add(item);
							}
						}
						model.SaveLists.Add(list);
					}
				}
			}
		}

		/// <summary>
		/// Reads optimization configurations. Each needs a name and guid, plus a "type" attribute
		/// and an Optimizer element, both read without null checks. An unparsable type falls back
		/// to the enum's default.
		/// </summary>
		private static void LoadOptimizationConfigs(Model model, XElement modelElem)
		{
			var configsElem = modelElem.Element("OptimizationConfigs");
			if (configsElem != null)
			{
				foreach (var configElem in configsElem.Elements("OptimizationConfig"))
				{
					if (configElem.Attribute(Names.Name_At) != null && configElem.Attribute("guid") != null)
					{
						var name = configElem.Attribute(Names.Name_At).Value;
						var guid = configElem.Attribute("guid").Value;

						Enum.TryParse(configElem.Attribute("type").Value, out OptimizationType type);

						var config = new ModelOptimizationConfig(name) { Guid = guid, Type = type };

						// Optimizer
						var powellOpt = new PowellOptimizer(); // default optimizer
						var optEl = configElem.Element("Optimizer");
						optEl.Name = optEl.Attribute(Names.Name_At).Value;
						// Each tolerance and limit is applied only when present and parsable, so a
						// missing one keeps the optimizer's own default.
						if (optEl.Attribute("absoluteTolerance") != null && Double.TryParse(optEl.Attribute("absoluteTolerance").Value, out double absoluteTolerance))
						{
							powellOpt.AbsoluteTolerance = absoluteTolerance;
						}
						if (optEl.Attribute("fractionalTolerance") != null && Double.TryParse(optEl.Attribute("fractionalTolerance").Value, out double fractionalTolerance))
						{
							powellOpt.FractionalTolerance = fractionalTolerance;
						}
						if (optEl.Attribute("maxIterations") != null && Int32.TryParse(optEl.Attribute("maxIterations").Value, out int maxIterations))
						{
							powellOpt.MaxIterations = maxIterations;
						}
						if (optEl.Attribute("passLimit") != null && Int32.TryParse(optEl.Attribute("passLimit").Value, out int passLimit))
						{
							powellOpt.PassLimit = passLimit;
						}
						if (optEl.Attribute("scaleAbsolute") != null && Double.TryParse(optEl.Attribute("scaleAbsolute").Value, out double scaleAbsolute))
						{
							powellOpt.ScaleAbsolute = scaleAbsolute;
						}
						if (optEl.Attribute("toleranceMultiplier") != null && Double.TryParse(optEl.Attribute("toleranceMultiplier").Value, out double toleranceMultiplier))
						{
							powellOpt.ToleranceMultiplier = toleranceMultiplier;
						}
						if (optEl.Attribute("sameSeed") != null && Boolean.TryParse(optEl.Attribute("sameSeed").Value, out bool sameSeed))
						{
							powellOpt.SameSeed = sameSeed;
						}
						config.Optimizer = powellOpt;

						// Parameters
						var paramsElem = configElem.Element("Parameters");
						if (paramsElem != null)
						{
							foreach (var paramElem in paramsElem.Elements("Parameter"))
							{
								var param = new OptimizationParameter();
								// Without entityType, variableName holds "Type.Variable" split on
								// dots. With entityType, entityID and variableName are both
								// required.
								if (paramElem.Attribute("entityType") == null)
								{
									var parts = paramElem.Attribute("variableName").Value.Split('.');
									param.EntityType = parts[0];
									param.Variable = parts[1];
								}
								else
								{
									param.EntityType = paramElem.Attribute("entityType").Value;
									param.EntityID = paramElem.Attribute("entityID").Value;
									param.Variable = paramElem.Attribute("variableName").Value;
								}
								// Initial, Max, Min and Tolerance stay unset unless present and
								// parsable. The saver writes them back only when they have a
								// value, so an unset bound survives a round trip.
								if (paramElem.Attribute("initial") != null && Double.TryParse(paramElem.Attribute("initial").Value, out double varPar))
								{
									param.Initial = varPar;
								}
								if (paramElem.Attribute("max") != null && Double.TryParse(paramElem.Attribute("max").Value, out varPar))
								{
									param.Max = varPar;
								}
								if (paramElem.Attribute("min") != null && Double.TryParse(paramElem.Attribute("min").Value, out varPar))
								{
									param.Min = varPar;
								}
								if (paramElem.Attribute("tolerance") != null && Double.TryParse(paramElem.Attribute("tolerance").Value, out varPar))
								{
									param.Tolerance = varPar;
								}
								if (paramElem.Attribute("toleranceType") != null && Enum.TryParse(paramElem.Attribute("toleranceType").Value, out ToleranceType valTolerance))
								{
									param.ToleranceType = valTolerance;
								}

								config.Parameters.Items.Add(param);
							}
						}
						var payoffElem = configElem.Element("Payoff");
						if (payoffElem != null)
						{
							foreach (var payElem in payoffElem.Elements("Item"))
							{
								// Payoff items with a missing or empty variableName are skipped
								// rather than added with blanks.
								if (!string.IsNullOrEmpty(payElem.Attribute("variableName")?.Value))
								{
									var pay = new PayoffItem();
									if (payElem.Attribute("entityType") == null)
									{
										var parts = payElem.Attribute("variableName").Value.Split('.');
										pay.EntityType = parts[0];
										pay.Variable = parts[1];
									}
									else
									{
										pay.EntityType = payElem.Attribute("entityType").Value;
										// The saved entityID attribute is read into EntityKey; the
										// saver writes EntityKey back under the same attribute
										// name.
										pay.EntityKey = payElem.Attribute("entityID").Value;
										pay.Variable = payElem.Attribute("variableName").Value;
									}
									if (payElem.Attribute("weight") != null && Double.TryParse(payElem.Attribute("weight").Value, out double intermediatePayoffWeight))
									{
										pay.Weight = intermediatePayoffWeight;
									}
									if (payElem.Attribute("compareEntityType") != null)
									{
										pay.CompareEntityType = payElem.Attribute("compareEntityType").Value;
									}
									if (payElem.Attribute("compareEntityKey") != null)
									{
										pay.CompareEntityKey = payElem.Attribute("compareEntityKey").Value;
									}
									if (payElem.Attribute("compareVariable") != null)
									{
										pay.CompareVariable = payElem.Attribute("compareVariable").Value;
									}
									if (payElem.Attribute("transform") != null && Enum.TryParse(payElem.Attribute("transform").Value, out PayoffTransform payoffTransform))
									{
										pay.Transform = payoffTransform;
									}
									if (payElem.Attribute("timing") != null && Enum.TryParse(payElem.Attribute("timing").Value, out PayoffTiming payoffTiming))
									{
										pay.Timing = payoffTiming;
									}
									if (payElem.Attribute("distribution") != null && Enum.TryParse(payElem.Attribute("distribution").Value, out PayoffDistribution payoffDistribution))
									{
										pay.Distribution = payoffDistribution;
									}
									config.Payoff.Items.Add(pay);
								}
							}
						}
						model.Optimizations.Add(config);
					}
				}
			}
		}

		/// <summary>
		/// Reads sensitivity configurations, which need a name and guid. Settings start from a new
		/// SensitivitySettings, and each value is overridden only when present and parsable.
		/// </summary>
		private static void LoadSensitivityConfigs(Model model, XElement modelElem)
		{
			var configsElem = modelElem.Element("SensitivityConfigs");
			if (configsElem != null)
			{
				foreach (var configElem in configsElem.Elements("SensitivityConfig"))
				{
					if (configElem.Attribute(Names.Name_At) != null && configElem.Attribute("guid") != null)
					{
						var name = configElem.Attribute(Names.Name_At).Value;
						var guid = configElem.Attribute("guid").Value;

						var config = new ModelSensitivityConfig(name)
						{
							Guid = guid
						};

						// Settings
						var settings = new SensitivitySettings();
						var setElem = configElem.Element("Settings");
						if (setElem != null)
						{
							if (setElem.Attribute("seed") != null && Int32.TryParse(setElem.Attribute("seed").Value, out int seed))
							{
								settings.Seed = seed;
							}
							if (setElem.Attribute("maxSims") != null && Int32.TryParse(setElem.Attribute("maxSims").Value, out int maxSims))
							{
								settings.MaxSamples = maxSims;
							}
							if (setElem.Attribute("samplingType") != null && Enum.TryParse(setElem.Attribute("samplingType").Value, out SensitivitySamplingType samplingType))
							{
								settings.SamplingType = samplingType;
							}
							if (setElem.Attribute("sameSeed") != null && Boolean.TryParse(setElem.Attribute("sameSeed").Value, out bool sameSeed))
							{
								settings.SameSeed = sameSeed;
							}
						}
						config.Settings = settings;

						// ensure Parameters exists even if empty
						if (config.Parameters == null)
						{
							config.Parameters = new SensitivityParameters();
						}

						// Parameters
						var paramsElem = configElem.Element("Parameters");
						if (paramsElem != null)
						{
							foreach (var paramElem in paramsElem.Elements("Parameter"))
							{
								var param = new SensitivityParameter();
								// Parameter names follow the same two forms as optimization
								// parameters: a dotted variableName, or separate entityType,
								// entityID and variableName.
								if (paramElem.Attribute("entityType") == null)
								{
									var parts = paramElem.Attribute("variableName").Value.Split('.');
									param.EntityType = parts[0];
									param.Variable = parts[1];
								}
								else
								{
									param.EntityType = paramElem.Attribute("entityType").Value;
									param.EntityID = paramElem.Attribute("entityID").Value;
									param.Variable = paramElem.Attribute("variableName").Value;
								}

								var distElem = paramElem.Element("Distribution");
								if (distElem != null)
								{
									// An unknown distribution type skips the whole parameter, so
									// it is never added to the config.
									if (!Enum.TryParse(distElem.Attribute("type").Value, out SensitivityDistributionType type))
									{
										continue;
									}
									param.Distribution = SensitivityDistributionBase.GetDistribution(type);
									// All six parameter attributes must exist. An unparsable value
									// becomes 0, matching the six values the saver writes from
									// Params[0] to Params[5].
									param.Distribution.Params[0] = Double.TryParse(distElem.Attribute("param0").Value, out double val) ? val : 0;
									param.Distribution.Params[1] = Double.TryParse(distElem.Attribute("param1").Value, out val) ? val : 0;
									param.Distribution.Params[2] = Double.TryParse(distElem.Attribute("param2").Value, out val) ? val : 0;
									param.Distribution.Params[3] = Double.TryParse(distElem.Attribute("param3").Value, out val) ? val : 0;
									param.Distribution.Params[4] = Double.TryParse(distElem.Attribute("param4").Value, out val) ? val : 0;
									param.Distribution.Params[5] = Double.TryParse(distElem.Attribute("param5").Value, out val) ? val : 0;
								}

								config.Parameters.Items.Add(param);
							}
						}
						model.Sensitivities.Add(config);
					}
				}
			}
		}

		/// <summary>
		/// Builds run configurations with one shared lambda, applied either to the single legacy
		/// "Config" element or to each "RunConfig" under "RunConfigs". Unlike the other loaders,
		/// numeric, boolean and tick attributes use Parse, so a malformed value throws and aborts
		/// LoadModel.
		/// </summary>
		private static void LoadRunConfigs(Model model, XElement modelElem)
		{
			var addRunConfig = new Action<XElement>(configEl =>
			{
				// The null check covers the legacy path, where no "Config" element may exist.
				if (configEl != null)
				{
					var config = new ModelRunConfig();
					if (configEl.Attribute(Names.Name_At) != null)
					{
						config.Name = configEl.Attribute(Names.Name_At).Value;
					}
					if (configEl.Attribute("guid") != null)
					{
						config.Guid = configEl.Attribute("guid").Value;
					}
					// saveListGuid takes precedence over the legacy resultConfigGuid. A guid
					// matching no loaded save list leaves SaveList null.
					if (configEl.Attribute("saveListGuid") != null)
					{
						var guid = configEl.Attribute("saveListGuid").Value;
						var saveList = model.SaveLists.FirstOrDefault(rc => rc.Guid.Equals(guid));
						config.SaveList = saveList;
					}
					else if (configEl.Attribute("resultConfigGuid") != null)
					{
						var guid = configEl.Attribute("resultConfigGuid").Value;
						var saveList = model.SaveLists.FirstOrDefault(rc => rc.Guid.Equals(guid));
						config.SaveList = saveList;
					}
					// When both attributes exist, optimization wins over sensitivity. An unmatched
					// guid leaves Analysis null.
					if (configEl.Attribute("optimization") != null)
					{
						var guid = configEl.Attribute("optimization").Value;
						var opt = model.Optimizations.FirstOrDefault(rc => rc.Guid.Equals(guid));
						config.Analysis = opt;
					}
					else if (configEl.Attribute("sensitivity") != null)
					{
						var guid = configEl.Attribute("sensitivity").Value;
						var sens = model.Sensitivities.FirstOrDefault(rc => rc.Guid.Equals(guid));
						config.Analysis = sens;
					}
					if (configEl.Attribute("usingCalendarTime") != null)
					{
						config.UsingCalendarTime = Boolean.Parse(configEl.Attribute("usingCalendarTime").Value);
					}
					if (configEl.Attribute("initialTime") != null)
					{
						config.InitialTime = Double.Parse(configEl.Attribute("initialTime").Value, CultureInfo.InvariantCulture);
					}
					if (configEl.Attribute("finalTime") != null)
					{
						config.FinalTime = Double.Parse(configEl.Attribute("finalTime").Value, CultureInfo.InvariantCulture);
					}
					if (configEl.Attribute("timestep") != null)
					{
						config.Timestep = Double.Parse(configEl.Attribute("timestep").Value, CultureInfo.InvariantCulture);
					}
					if (configEl.Attribute("unitOfTime") != null)
					{
						config.UnitOfTime = configEl.Attribute("unitOfTime").Value;
					}
					if (configEl.Attribute("initialCalendarTime") != null)
					{
						// Calendar times are stored as DateTime tick counts, the form the saver
						// writes through Ticks.
						config.InitialCalendarTime = new DateTime(long.Parse(configEl.Attribute("initialCalendarTime").Value));
					}
					if (configEl.Attribute("finalCalendarTime") != null)
					{
						config.FinalCalendarTime = new DateTime(long.Parse(configEl.Attribute("finalCalendarTime").Value));
					}
					if (configEl.Attribute("enabled") != null)
					{
						config.Enabled = Boolean.Parse(configEl.Attribute("enabled").Value);
					}
					if (configEl.Attribute("seed") != null)
					{
						config.RandomSeed = Int32.Parse(configEl.Attribute("seed").Value);
					}

					// The save window defaults to the run window and is then overridden by any
					// explicit save attributes. For example, initialTime 0, finalTime 100 and no
					// save attributes give InitialSaveTime 0 and FinalSaveTime 100.
					config.InitialSaveTime = config.InitialTime;
					config.FinalSaveTime = config.FinalTime;
					config.InitialSaveCalendarTime = config.InitialCalendarTime;
					config.FinalSaveCalendarTime = config.FinalCalendarTime;
					config.SaveTimeStep = config.Timestep;

					if (configEl.Attribute("initialSaveTime") != null)
					{
						config.InitialSaveTime = double.Parse(configEl.Attribute("initialSaveTime").Value, CultureInfo.InvariantCulture);
					}
					if (configEl.Attribute("finalSaveTime") != null)
					{
						config.FinalSaveTime = double.Parse(configEl.Attribute("finalSaveTime").Value, CultureInfo.InvariantCulture);
					}
					if (configEl.Attribute("initialSaveCalendarTime") != null)
					{
						config.InitialSaveCalendarTime = new DateTime(long.Parse(configEl.Attribute("initialSaveCalendarTime").Value));
					}
					if (configEl.Attribute("finalSaveCalendarTime") != null)
					{
						config.FinalSaveCalendarTime = new DateTime(long.Parse(configEl.Attribute("finalSaveCalendarTime").Value));
					}
					if (configEl.Attribute("saveTimeStep") != null)
					{
						config.SaveTimeStep = double.Parse(configEl.Attribute("saveTimeStep").Value, CultureInfo.InvariantCulture);
					}

					// External results configuration
					if (configEl.Attribute("sensitivityFilePath") != null)
					{
						config.SensitivityFilePath = configEl.Attribute("sensitivityFilePath").Value;
					}
					if (configEl.Attribute("sensitivityFileFormat") != null)
					{
						config.SensitivityFileFormat = configEl.Attribute("sensitivityFileFormat").Value;
					}
					if (configEl.Attribute("sensitivityResultsInMemory") != null)
					{
						config.SensitivityResultsInMemory = configEl.Attribute("sensitivityResultsInMemory").Value;
					}

					// Any descendant with a UniqueID whose name starts with neither "Opt" nor
					// "TimeSeries" is treated as a link to an input data node. This covers the
					// "DataSet", "ExternalFile" and "EntityFile" elements the saver writes. Ids
					// that match no node are dropped.
					var dataGuids = configEl.Descendants().Where(t => !t.Name.LocalName.StartsWith("Opt") && !t.Name.LocalName.StartsWith("TimeSeries") && t.Attribute("UniqueID") != null);
					foreach (var elem in dataGuids)
					{
						var uid = elem.Attribute("UniqueID").Value;
						if (!string.IsNullOrEmpty(uid))
						{
							var dataNode = model.InputDataNodes.FirstOrDefault(r => r.UniqueID.Equals(uid));
							if (dataNode != null)
							{
								config.Data.Add(dataNode);
							}
						}
					}

					// Descendants named with the "TimeSeries" prefix are resolved against time
					// series data nodes instead.
					var timeSeriesGuids = configEl.Descendants().Where(t => t.Name.LocalName.StartsWith("TimeSeries") && t.Attribute("UniqueID") != null);
					foreach (var elem in timeSeriesGuids)
					{
						var uid = elem.Attribute("UniqueID").Value;
						if (!string.IsNullOrEmpty(uid))
						{
							var dataNode = model.TimeSeriesDataNodes.FirstOrDefault(r => r.UniqueID.Equals(uid));
							if (dataNode != null)
							{
								config.TimeSeriesData.Add(dataNode);
							}
						}
					}

					model.RunConfigs.Add(config);
				}
			});

			var runConfigsEl = modelElem.Element("RunConfigs");
			if (runConfigsEl == null)
			{
				var oldRunConfigEl = modelElem.Element("Config");
				addRunConfig(oldRunConfigEl);
			}
			else
			{
				foreach (var configEl in runConfigsEl.Elements("RunConfig"))
				{
					addRunConfig(configEl);
				}
			}

			// At least one run configuration always exists after loading, a default-constructed
			// one if the file had none.
			if (!model.RunConfigs.Any())
			{
				model.RunConfigs.Add(new ModelRunConfig());
			}
		}

		/// <summary>
		/// Adds each stored model map; the element is omitted on save when there are none.
		/// </summary>
		private static void LoadModelMaps(Model model, XElement modelElem)
		{
			var modelMapsElem = modelElem.Element(Names.ModelMaps_El);
			if (modelMapsElem == null) { return; }	// no model maps

			foreach (var modelMapEl in modelMapsElem.Elements(Names.ModelMap_El))
			{
				var map = ModelMapSerializer.MakeModelMapFromElement(modelMapEl);
				model.AddModelMap(map);
			}
		}

		/// <summary>
		/// Adds user units by name, each with an optional synonym target and compound expression.
		/// Units with a blank name are skipped.
		/// </summary>
		private static void LoadUnits(Model model, XElement modelElem)
		{
			// load user unit definitions from model file
			var modelUnitsEl = modelElem.Element(Names.ModelUnits_El);
			if (modelUnitsEl != null)
			{
				foreach (var unitElem in modelUnitsEl.Elements(Names.ModelUnit_El))
				{
					var unitName = unitElem.Attribute(Names.Name_At)?.Value;
                    var unitSynonymForName = unitElem.Attribute(Names.UnitSynonymFor_At)?.Value;
                    var unitCompoundExpression = unitElem.Attribute(Names.UnitCompoundExpr_At)?.Value;
					if (!string.IsNullOrWhiteSpace(unitName))
					{
						model.AddUnit(new VUnit(unitName, unitSynonymForName, unitCompoundExpression));
					}

                    // A comma list of synonyms adds one unit per trimmed, non-empty entry, each
                    // pointing at this element's unit name. For example, "m, meter" adds "m" and
                    // "meter". This runs even when the name was blank, in which case the synonyms
                    // point at that blank or null name.
                    var unitSynonyms = unitElem.Attribute("synonyms")?.Value;
                    if (!string.IsNullOrWhiteSpace(unitSynonyms))
                    {
                        foreach (var usyn in unitSynonyms.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                        {
                            model.AddUnit(new VUnit(usyn, unitName, ""));
                        }
                    }
				}
			}
		}

		/// <summary>
		/// Restores the unit-checking preferences when their element exists. The boolean element is
		/// read with the XElement bool conversion.
		/// </summary>
		private static void LoadUnitsErrorCheckPrefs(Model model, XElement modelElem)
		{
			var modelUnitCheckPrefsEl = modelElem.Element(Names.ModelUnitsCheckingConfig_El);
			if (modelUnitCheckPrefsEl != null)
			{
				var modelUnitCheckingEL = modelUnitCheckPrefsEl.Element(Names.ModelUnitsCheckingEnabled_El);
				if (modelUnitCheckingEL != null)
				{
					model.UnitsCheckingEnabled = (bool)modelUnitCheckingEL;
				}

				// A status that EnumUtils cannot parse, reported as ArgumentException, falls back
				// to OK instead of failing the load.
				try
				{
					model.ErrStatusForMissingUnits = EnumUtils.Parse<VErrorStatus>((string)modelUnitCheckPrefsEl.Element(Names.ModelMissingUnitsStatus_El));
				}
				catch (ArgumentException)
				{
					model.ErrStatusForMissingUnits = VErrorStatus.OK;
				}

				try
				{
					model.ErrStatusForDmnlConsts = EnumUtils.Parse<VErrorStatus>((string)modelUnitCheckPrefsEl.Element(Names.ModelDmnlConstsStatus_El));
				}
				catch (ArgumentException)
				{
					model.ErrStatusForDmnlConsts = VErrorStatus.OK;
				}
			}
		}

		private static void LoadCharts(Model model, XElement modelElem)
		{
			var chartDefsEl = modelElem.Element(Names.Charts_El);
			if (chartDefsEl != null)
			{			
				foreach (var chartDefEl in chartDefsEl.Elements(Names.Chart_El))
				{
					// A chart whose area or empty-chart text is missing is still added; the
					// null-conditional chain only skips the text replacement.
					var chartDef = ChartSerializer.MakeChartFromElement(chartDefEl, null);
					// Replace the old 'No output to display' text with the new two-dash placeholder text.
					var empty = chartDef?.ChartArea?.EmptyChartText;
					if (empty != null && empty.Text == "No output to display") empty.Text = "--";

					model.AddManagedChartDef(chartDef);
				}
			}
		}

		private static void LoadChartManagers(Model model, XElement modelElem)
		{
			var chartManagersEl = modelElem.Element(Names.ChartManagers_El);
			if (chartManagersEl != null)
			{
				// Every child element is taken as a chart manager, whatever its name.
				foreach (var manEl in chartManagersEl.Elements())
				{
					model.AddChartManager(ChartManagerSerializer.MakeChartManagerFromElement(manEl));
				}
			}
		}

		/// <summary>
		/// Writes the model into modelDirPath. Configuration elements go into the model element
		/// first, then entity types, components, macros, data files, roster, styles, units, charts
		/// and maps. The model file itself is written last, so a throw partway through leaves the
		/// previous model file in place.
		/// </summary>
		public static void SaveModel(Model model, string modelDirPath, bool isEncrypted)
		{
			var modelEl = new XElement(Names.Model_El);
			modelEl.Add(new XAttribute(Names.Name_At, model.Name));

			// unique identifier of this saved model
			var modelUUID = Guid.NewGuid().ToString();
			modelEl.Add(new XAttribute(Names.Model_UniqueID, modelUUID));

			// save all data/configurations
			SaveSaveLists(model, modelEl);
			SaveOptimizationConfigs(model, modelEl);
			SaveSensitivityConfigs(model, modelEl);
			SaveRunConfigs(model, modelEl);

			// save Entity Types
			SaveEntityTypes(model, modelEl, modelDirPath, isEncrypted);
			
			// save components
			SaveComponents(model, modelDirPath, isEncrypted);

			// save macros
			SaveMacros(model, modelDirPath, isEncrypted);

			// save entity initialization data
			SerializeEntityInitializationData(model, modelEl, modelDirPath);
			SerializeTimeSeriesData(model, modelEl, modelDirPath);
			// The roster is serialized before data styles because SerializeDataStyles binds
			// results through the static roster this call sets.
			SerializeRunRoster(model, modelEl); // save run roster
			SerializeDataStyles(model, modelEl); // save data styles

			// save style sheets
			SaveStyleSheets(model, modelEl, modelDirPath);

			// save visualizations
			SaveVisualizers(model, modelDirPath);

			// save unit definitions and error settings
			SaveUnits(model, modelEl);
			SaveUnitsCheckingPrefs(model, modelEl);
			
			// save any charts remaining from this or prior model files
			SaveCharts(model, modelEl);
			SaveChartManagers(model, modelEl);
			
			// save model maps
			SaveModelMaps(model, modelEl);
			
			// All model-extension files are removed first, so a renamed model leaves one model
			// file for GetNameFromModel and LoadModel to find.
			DeleteFilesOfType(modelDirPath, MODEL_EXT);
			// The file name comes from the model name passed through StringToValidFileName.
			var modelFilepath = modelDirPath + "\\" + StringToValidFileName(model.Name) + "." + MODEL_EXT;
			modelEl.Save(modelFilepath);
		}

		/// <summary>
		/// Always writes a SaveLists element, even when it is empty, so a saved model is never read
		/// back through the legacy ResultConfigs path.
		/// </summary>
		private static void SaveSaveLists(Model model, XElement modelElem)
		{
			var saveListsElem = new XElement("SaveLists");
			foreach (var list in model.SaveLists)
			{
				var listElem = new XElement("SaveList");
				listElem.Add(new XAttribute(Names.Name_At, list.Name));
				listElem.Add(new XAttribute("guid", list.Guid));
				listElem.AddBooleanAttribute("SaveMacroVariables", list.SaveMacroVariables);
				listElem.Add(new XAttribute("SaveStep", list.SaveStep));
				foreach (var item in list.Items)
				{
					var itemElem = new XElement("Item");
					itemElem.Add(new XAttribute("fieldName", item.FieldName));
					// entityName is always written, so the loader never needs the dotted fieldName
					// form for items saved here.
					itemElem.Add(new XAttribute("entityName", item.EntityName));
					itemElem.Add(new XAttribute("enabled", item.Enabled));
					itemElem.Add(new XAttribute("finalTime", item.FinalTime));
					// Optional times are written only when set; the loader keeps item defaults for
					// missing ones.
					if (item.StartTime.HasValue)
					{
						itemElem.Add(new XAttribute("startTime", item.StartTime.Value));
					}
					if (item.EndTime.HasValue)
					{
						itemElem.Add(new XAttribute("endTime", item.EndTime.Value));
					}
					if (item.Interval.HasValue)
					{
						itemElem.Add(new XAttribute("interval", item.Interval.Value));
					}
					listElem.Add(itemElem);
				}
				saveListsElem.Add(listElem);
			}
			modelElem.Add(saveListsElem);
		}

		/// <summary>
		/// Writes each optimization config with its optimizer settings, parameters and payoff
		/// items. Enum values go out through their string names, which Enum.TryParse reads back.
		/// </summary>
		private static void SaveOptimizationConfigs(Model model, XElement modelElem)
		{
			var configsElem = new XElement("OptimizationConfigs");
			foreach (var config in model.Optimizations)
			{
				var configElem = new XElement("OptimizationConfig");
				configElem.Add(new XAttribute(Names.Name_At, config.Name));
				configElem.Add(new XAttribute("guid", config.Guid));
				configElem.Add(new XAttribute("type", config.Type));

				// Optimizer
				var optElem = new XElement("Optimizer");
				optElem.Add(new XAttribute(Names.Name_At, config.Optimizer.Name));
				optElem.Add(new XAttribute("absoluteTolerance", config.Optimizer.AbsoluteTolerance));
				optElem.Add(new XAttribute("fractionalTolerance", config.Optimizer.FractionalTolerance));
				optElem.Add(new XAttribute("maxIterations", config.Optimizer.MaxIterations));
				optElem.Add(new XAttribute("toleranceMultiplier", config.Optimizer.ToleranceMultiplier));
				optElem.Add(new XAttribute("scaleAbsolute", config.Optimizer.ScaleAbsolute));
				optElem.Add(new XAttribute("passLimit", config.Optimizer.PassLimit));
				optElem.Add(new XAttribute("sameSeed", config.Optimizer.SameSeed));
				configElem.Add(optElem);

				// Parameters
				var paramsElem = new XElement("Parameters");
				foreach (var item in config.Parameters.Items)
				{
					// Parameters lacking an entity type or variable are dropped on save rather
					// than written with blanks.
					if (!string.IsNullOrEmpty(item.EntityType) && !string.IsNullOrEmpty(item.Variable))
					{
						var paramElem = new XElement("Parameter");
						paramElem.Add(new XAttribute("entityType", item.EntityType ?? ""));
						paramElem.Add(new XAttribute("entityID", item.EntityID ?? ""));
						paramElem.Add(new XAttribute("variableName", item.Variable ?? ""));
						if (item.Initial.HasValue)
						{
							paramElem.Add(new XAttribute("initial", item.Initial.Value));
						}
						if (item.Max.HasValue)
						{
							paramElem.Add(new XAttribute("max", item.Max.Value));
						}
						if (item.Min.HasValue)
						{
							paramElem.Add(new XAttribute("min", item.Min.Value));
						}
						if (item.Tolerance.HasValue)
						{
							paramElem.Add(new XAttribute("tolerance", item.Tolerance.Value));
						}
						paramElem.Add(new XAttribute("toleranceType", item.ToleranceType.ToString()));
						paramsElem.Add(paramElem);
					}
				}
				configElem.Add(paramsElem);

				// Payoff
				var payoffElem = new XElement("Payoff");
				foreach (var item in config.Payoff.Items)
				{
					// Payoff items follow the same rule: no entity type or variable means the item
					// is not written.
					if (!string.IsNullOrEmpty(item.EntityType) && !string.IsNullOrEmpty(item.Variable))
					{
						var payElem = new XElement("Item");
						payElem.Add(new XAttribute("entityType", item.EntityType ?? ""));
						payElem.Add(new XAttribute("entityID", item.EntityKey ?? ""));
						payElem.Add(new XAttribute("variableName", item.Variable ?? ""));
						payElem.Add(new XAttribute("compareEntityType", item.CompareEntityType ?? ""));
						payElem.Add(new XAttribute("compareEntityKey", item.CompareEntityKey ?? ""));
						payElem.Add(new XAttribute("compareVariable", item.CompareVariable ?? ""));
						payElem.Add(new XAttribute("timing", item.Timing));
						payElem.Add(new XAttribute("transform", item.Transform));
						payElem.Add(new XAttribute("distribution", item.Distribution));

						if (item.Weight.HasValue)
						{
							payElem.Add(new XAttribute("weight", item.Weight.Value));
						}
						payoffElem.Add(payElem);
					}
				}
				configElem.Add(payoffElem);

				configsElem.Add(configElem);
			}

			modelElem.Add(configsElem);
		}

		/// <summary>
		/// Writes each sensitivity config. The seed is written only when set, and a parameter's
		/// distribution only when it exists, always as exactly six numbered values.
		/// </summary>
		private static void SaveSensitivityConfigs(Model model, XElement modelElem)
		{
			var configsElem = new XElement("SensitivityConfigs");
			foreach (var config in model.Sensitivities)
			{
				var configElem = new XElement("SensitivityConfig");
				configElem.Add(new XAttribute(Names.Name_At, config.Name));
				configElem.Add(new XAttribute("guid", config.Guid));

				// Settings
				var settingsElem = new XElement("Settings");
				if (config.Settings.Seed != null)
				{
					settingsElem.Add(new XAttribute("seed", config.Settings.Seed));
				}
				settingsElem.Add(new XAttribute("maxSims", config.Settings.MaxSamples));
				settingsElem.Add(new XAttribute("samplingType", config.Settings.SamplingType));
				settingsElem.Add(new XAttribute("sameSeed", config.Settings.SameSeed));
				configElem.Add(settingsElem);

				// Parameters
				var paramsElem = new XElement("Parameters");
				foreach (var item in config.Parameters.Items)
				{
					if (!string.IsNullOrEmpty(item.EntityType) && !string.IsNullOrEmpty(item.Variable))
					{
						var paramElem = new XElement("Parameter");
						paramElem.Add(new XAttribute("entityType", item.EntityType ?? ""));
						paramElem.Add(new XAttribute("entityID", item.EntityID ?? ""));
						paramElem.Add(new XAttribute("variableName", item.Variable ?? ""));

						if (item.Distribution != null)
						{
							var distElem = new XElement("Distribution");
							distElem.Add(new XAttribute("type", item.Distribution.Type.ToString()));
							distElem.Add(new XAttribute("param0", item.Distribution.Params[0]));
							distElem.Add(new XAttribute("param1", item.Distribution.Params[1]));
							distElem.Add(new XAttribute("param2", item.Distribution.Params[2]));
							distElem.Add(new XAttribute("param3", item.Distribution.Params[3]));
							distElem.Add(new XAttribute("param4", item.Distribution.Params[4]));
							distElem.Add(new XAttribute("param5", item.Distribution.Params[5]));
							paramElem.Add(distElem);
						}
						paramsElem.Add(paramElem);
					}
				}
				configElem.Add(paramsElem);

				configsElem.Add(configElem);
			}

			modelElem.Add(configsElem);
		}

		/// <summary>
		/// Writes each run config with the attributes LoadRunConfigs reads, always using
		/// saveListGuid rather than the legacy name. The analysis kind is chosen by interface type.
		/// </summary>
		private static void SaveRunConfigs(Model model, XElement modelElem)
		{
			var configsElem = new XElement("RunConfigs");
			foreach (var config in model.RunConfigs)
			{
				var configElem = new XElement("RunConfig");
				configElem.Add(new XAttribute(Names.Name_At, config.Name));
				configElem.Add(new XAttribute("guid", config.Guid));
				configElem.Add(new XAttribute("usingCalendarTime", config.UsingCalendarTime));
				if (config.SaveList != null)
				{
					configElem.Add(new XAttribute("saveListGuid", config.SaveList.Guid));
				}
				configElem.Add(new XAttribute("initialTime", config.InitialTime));
				configElem.Add(new XAttribute("finalTime", config.FinalTime));
				configElem.Add(new XAttribute("timestep", config.Timestep));
				configElem.Add(new XAttribute("unitOfTime", config.UnitOfTime));
				configElem.Add(new XAttribute("initialCalendarTime", config.InitialCalendarTime.Ticks));
				configElem.Add(new XAttribute("finalCalendarTime", config.FinalCalendarTime.Ticks));
				configElem.Add(new XAttribute("enabled", config.Enabled));
				if (config.Analysis is IModelOptimizationConfig)
				{
					configElem.Add(new XAttribute("optimization", config.Analysis.Guid));
				}
				else if (config.Analysis is IModelSensitivityConfig)
				{
					configElem.Add(new XAttribute("sensitivity", config.Analysis.Guid));
				}
				if (config.RandomSeed != null)
				{
					configElem.Add(new XAttribute("seed", config.RandomSeed));
				}
				configElem.Add(new XAttribute("saveTimeStep", config.SaveTimeStep));
				configElem.Add(new XAttribute("initialSaveTime", config.InitialSaveTime));
				configElem.Add(new XAttribute("finalSaveTime", config.FinalSaveTime));
				configElem.Add(new XAttribute("initialSaveCalendarTime", config.InitialSaveCalendarTime.Ticks));
				configElem.Add(new XAttribute("finalSaveCalendarTime", config.FinalSaveCalendarTime.Ticks));

				// External results configuration
				configElem.Add(new XAttribute("sensitivityFilePath", config.SensitivityFilePath));
				configElem.Add(new XAttribute("sensitivityFileFormat", config.SensitivityFileFormat));
				configElem.Add(new XAttribute("sensitivityResultsInMemory", config.SensitivityResultsInMemory));

				// The element is attached before its data children are added. An XElement without
				// a parent is added as itself, not cloned, so the children appended below still
				// end up in the output.
				configsElem.Add(configElem);

				foreach (var dataNode in config.Data)
				{
					// Input data links are tagged by kind: "DataSet" for sets, "ExternalFile" or
					// "EntityFile" for files. None of these names start with "Opt" or
					// "TimeSeries", so the loader routes them to input data.
					if (dataNode is IModelDataSet)
					{
						var dataNodeElem = new XElement("DataSet");
						dataNodeElem.Add(new XAttribute("UniqueID", dataNode.UniqueID));
						configElem.Add(dataNodeElem);
					}
					if (dataNode is IModelDataSetFile)
					{
						if (dataNode is ExternalDataSetFile)
						{
							var dataNodeElem = new XElement("ExternalFile");
							dataNodeElem.Add(new XAttribute("UniqueID", dataNode.UniqueID));
							configElem.Add(dataNodeElem);
						}
						if (dataNode is BuiltinDataSetFile)
						{
							var dataNodeElem = new XElement("EntityFile");
							dataNodeElem.Add(new XAttribute("UniqueID", dataNode.UniqueID));
							configElem.Add(dataNodeElem);
						}
					}
				}
				// Time series links use "TimeSeries"-prefixed names, the prefix the loader uses to
				// send them to time series nodes. Only sets and external files are written.
				foreach (var dataNode in config.TimeSeriesData)
				{
					if (dataNode is IModelDataSet)
					{
						var dataNodeElem = new XElement("TimeSeriesDataSet");
						dataNodeElem.Add(new XAttribute("UniqueID", dataNode.UniqueID));
						configElem.Add(dataNodeElem);
					}
					if (dataNode is IModelDataSetFile)
					{
						if (dataNode is ExternalDataSetFile)
						{
							var dataNodeElem = new XElement("TimeSeriesFile");
							dataNodeElem.Add(new XAttribute("UniqueID", dataNode.UniqueID));
							configElem.Add(dataNodeElem);
						}
					}
				}
			}
			modelElem.Add(configsElem);
		}

		/// <summary>
		/// Writes one file per entity type and records the name-to-file list in the model element.
		/// It then deletes plain-extension files in the directory that belong to no current entity
		/// type.
		/// </summary>
		private static void SaveEntityTypes(Model model, XElement modelElem, string modelDirPath, bool isEncrypted)
		{
			var entityTypesDirPath = modelDirPath + "\\" + ENTITY_TYPES_DIRNAME;
			Directory.CreateDirectory(entityTypesDirPath);

			var activeEntityTypesEl = new XElement(Names.ActiveEntityTypes_El);

			// make name/filename association map for active entity types
			var enttypeFilenameMap = new Dictionary<EntityType, string>();
			foreach (var entityType in model.EntityTypes)
			{
				var filename = StringToValidFileName(entityType.Name);
				// Colliding file names get a unique variant. For example, a second type named
				// "Pump" gets a name CreateUniqueName derives from "Pump_", checked against names
				// already assigned.
				if (enttypeFilenameMap.ContainsValue(filename + "." + ENTITY_TYPE_EXT))
				{
					filename = StringUtils.CreateUniqueName(filename + "_",
						s => !enttypeFilenameMap.ContainsValue(s + "." + ENTITY_TYPE_EXT));
				}
				enttypeFilenameMap[entityType] = filename + "." + ENTITY_TYPE_EXT;
			}

			// make XML files
			foreach (var entityType in model.EntityTypes)
			{
				var entityTypeFilePath = entityTypesDirPath + "\\" + enttypeFilenameMap[entityType];
				var entityTypeFileElem = new XElement(Names.EntitySet_El,
					new XElement(Names.Entities_El,
						EntityTypeSerializer.EntityTypeToElement(entityType)));
				
				// In encrypted mode no entity type file is written here, but the ActiveEntityTypes
				// entry is still recorded below.
				if (!isEncrypted)
				{
					entityTypeFileElem.Save(entityTypeFilePath);
				}
				
				activeEntityTypesEl.Add(new XElement(Names.EntityType_El,
					new XAttribute(Names.Name_At, entityType.Name),
					new XAttribute(Names.FileName_At, enttypeFilenameMap[entityType])));
			}
			
			// delete all other entity type files in the entity type directory that
			// are not associated with active entity types for this model
			var entityTypesDI = new DirectoryInfo(entityTypesDirPath);
			// Only plain-extension files are considered for deletion, so encrypted entity type
			// files are never removed by this step.
			foreach (var entityTypeFI in entityTypesDI.GetFiles("*."+ENTITY_TYPE_EXT))
			{
				if (!enttypeFilenameMap.Values.Contains(entityTypeFI.Name))
				{
					entityTypeFI.Delete();
				}
			}

			// store this model's entity type name to file name association list
			modelElem.Add(activeEntityTypesEl);
		}

		/// <summary>
		/// Writes component files under the same naming and cleanup rules as entity types. It does
		/// nothing only when the directory is absent and the model has no components.
		/// </summary>
		private static void SaveComponents(Model model, string modelDirPath, bool isEncrypted)
		{
			var componentsDirPath = Path.Combine(modelDirPath, COMPONENTS_DIRNAME);

			if (!(Directory.Exists(componentsDirPath)) && (!model.Components.Any()))
			{
				return;
			}

			// The directory is created whenever it is needed. When it exists but the model has no
			// components, the cleanup below removes every plain component file.
			Directory.CreateDirectory(componentsDirPath);
			// Get filenames for components
			var compFileNameMap = new Dictionary<VComponent, string>();
			foreach (VComponent comp in model.Components)
			{
				var filename = StringToValidFileName(comp.Name);
				if (compFileNameMap.ContainsValue(filename + "." + COMPONENT_EXT))
				{
					filename = StringUtils.CreateUniqueName(filename + "_",
						s => !compFileNameMap.ContainsValue(s + "." + COMPONENT_EXT));
				}
				compFileNameMap[comp] = filename + "." + COMPONENT_EXT;
			}

			// Write components to disk
			foreach (var component in model.Components)
			{
				var path = Path.Combine(componentsDirPath, compFileNameMap[component]);
				var element = ComponentSerializer.ComponentToElement(component);
				if (!isEncrypted)
				{
					element.Save(path);
				}
			}

			// delete all other files in the components directory that
			// are not associated with components for this model
			var compsDI = new DirectoryInfo(componentsDirPath);
			foreach (var fileInfo in compsDI.GetFiles("*." + COMPONENT_EXT))
			{
				if (!compFileNameMap.ContainsValue(fileInfo.Name))
				{
					fileInfo.Delete();
				}
			}
		}

		/// <summary>
		/// Same as SaveComponents, for the Macros directory and macro extension.
		/// </summary>
		private static void SaveMacros(Model model, string modelDirPath, bool isEncrypted)
		{
			var macrosDirPath = Path.Combine(modelDirPath, MACROS_DIRNAME);

			if (!(Directory.Exists(macrosDirPath)) && (!model.Macros.Any()))
			{
				return;
			}

			Directory.CreateDirectory(macrosDirPath);
			// Get filenames for macros
			var macroFileNameMap = new Dictionary<VUserMacro, string>();
			foreach (VUserMacro macro in model.Macros)
			{
				var filename = StringToValidFileName(macro.Name);
				if (macroFileNameMap.ContainsValue(filename + "." + MACRO_EXT))
				{
					filename = StringUtils.CreateUniqueName(filename + "_",
						s => !macroFileNameMap.ContainsValue(s + "." + MACRO_EXT));
				}
				macroFileNameMap[macro] = filename + "." + MACRO_EXT;
			}

			// Write macros to disk
			foreach (var macro in model.Macros)
			{
				var path = Path.Combine(macrosDirPath, macroFileNameMap[macro]);
				var element = MacroSerializer.MacroToElement(macro);
				if (!isEncrypted)
				{
					element.Save(path);
				}
			}

			// delete all other files in the macros directory that
			// are not associated with macros for this model
			var macrosDir = new DirectoryInfo(macrosDirPath);
			foreach (var fileInfo in macrosDir.GetFiles("*."+MACRO_EXT))
			{
				if (!macroFileNameMap.ContainsValue(fileInfo.Name))
				{
					fileInfo.Delete();
				}
			}
		}

		/// <summary>
		/// Writes input data. Global files go to the "DataSources" list and named sets to
		/// "InputDataSets", the two groups DeserializeEntityInitializationData reads. Built-in file
		/// contents go to the Data directory, which is emptied of xml files first.
		/// </summary>
		private static void SerializeEntityInitializationData(Model model, XElement modelEl, string modelDirPath)
		{
			// old style data sources

			var initEntityDataDirPath = modelDirPath + "\\" + DATA_DIRNAME;
			Directory.CreateDirectory(initEntityDataDirPath);

			// delete all old data directory files (so stale data will not be re-read into a model) 
			DeleteFilesOfType(initEntityDataDirPath, "xml");

			// When any non-global set is active, global files are written without Selected. On
			// reload the legacy path then leaves the named set, not the global one, as the active
			// set.
			var includeActiveAttrib = model.InputDataSets.Any(dataSet => dataSet.IsActive && !dataSet.IsGlobalDataSet);

			var dataSrcEl = new XElement("DataSources");
			modelEl.Add(dataSrcEl);

			foreach (var dataSourceFile in model.GlobalDataSet.Files)
			{
				if (dataSourceFile is ExternalDataSetFile ef)
				{
					var fileEl = new XElement("ExternalFile");
					fileEl.Add(new XAttribute("Filename", ef.Name));
					fileEl.Add(new XAttribute("UniqueID", dataSourceFile.UniqueID));
					if (dataSourceFile.IsActive && !includeActiveAttrib)
					{
						fileEl.Add(new XAttribute("Selected", dataSourceFile.IsActive));
					}
					dataSrcEl.Add(fileEl);
				}
				if (dataSourceFile is BuiltinDataSetFile bf)
				{
					var fileEl = new XElement("EntityFile");
					fileEl.Add(new XAttribute("Name", bf.Name));
					fileEl.Add(new XAttribute("UniqueID", dataSourceFile.UniqueID));
					bf.Data.WriteData(initEntityDataDirPath + "\\" + bf.Name + ".xml");
					if (dataSourceFile.IsActive && !includeActiveAttrib)
					{
						fileEl.Add(new XAttribute("Selected", dataSourceFile.IsActive));
					}
					dataSrcEl.Add(fileEl);
				}
			}

			var dataSetsEl = new XElement("InputDataSets");
			modelEl.Add(dataSetsEl);

			foreach (var dataSet in model.InputDataSets)
			{
				// The global set is covered by "DataSources" above, and the default set is
				// supplied by the model on load, so neither is written here.
				if (!dataSet.IsGlobalDataSet && !dataSet.IsDefaultDataSet)
				{
					var dataSetEl = new XElement("DataSet");
					dataSetEl.Add(new XAttribute("Name", dataSet.Name));
					dataSetEl.Add(new XAttribute("UniqueID", dataSet.UniqueID));
					if (dataSet.IsActive)
					{
						dataSetEl.Add(new XAttribute("Selected", dataSet.IsActive)); 
					}
					foreach (var file in dataSet.Files)
					{
						if (file is ExternalDataSetFile ef)
						{
							var fileEl = new XElement("ExternalFile");
							fileEl.Add(new XAttribute("Filename", ef.Name));
							if (file.IsActive)
							{
								fileEl.Add(new XAttribute("Selected", file.IsActive));
							}
							fileEl.Add(new XAttribute("UniqueID", ef.UniqueID));
							dataSetEl.Add(fileEl);
						}
						else if (file is BuiltinDataSetFile bf)
						{
							var fileEl = new XElement("EntityFile");
							fileEl.Add(new XAttribute("Name", bf.Name));
							fileEl.Add(new XAttribute("UniqueID", bf.UniqueID));
							bf.Data.WriteData(initEntityDataDirPath + "\\" + bf.Name + ".xml");
							dataSetEl.Add(fileEl);
						}
						else if (!(file is DefaultDataSetFile))
						{
							// A file that is neither external, built-in nor default aborts the
							// save at this point, before the model file is written.
							throw new Exception("Don't know how to serialize this type of ScenarioFile: " + file.GetType());
						}
					}
					dataSetsEl.Add(dataSetEl);
				}
			}
		}

		/// <summary>
		/// Time series counterpart of SerializeEntityInitializationData. Only external files are
		/// written, and any mapping is stored both as a Mapping child element and as its own xml
		/// file in the DataSourceMappings directory, which is emptied of xml files first.
		/// </summary>
		private static void SerializeTimeSeriesData(Model model, XElement modelElem, string modelDirPath)
		{
			// time series data sources

			var initEntityDataDirPath = modelDirPath + "\\" + DATA_SOURCE_MAPPINGS_DIRNAME;
			Directory.CreateDirectory(initEntityDataDirPath);

			// delete all old data directory files (so stale data will not be re-read into a model)
			DeleteFilesOfType(initEntityDataDirPath, "xml");

			var includeActiveAttrib = model.TimeSeriesDataSets.Any(dataSet => dataSet.IsActive && !dataSet.IsGlobalDataSet);

			var dataSrcEl = new XElement("TimeSeriesDataSources");
			modelElem.Add(dataSrcEl);

			foreach (var dataSourceFile in model.GlobalTimeSeriesDataSet.Files)
			{
				if (dataSourceFile is ExternalDataSetFile ef)
				{
					var fileEl = new XElement("ExternalFile");
					fileEl.Add(new XAttribute("Filename", ef.Name));
					fileEl.Add(new XAttribute("UniqueID", dataSourceFile.UniqueID));
					if (dataSourceFile.IsActive && !includeActiveAttrib)
					{
						fileEl.Add(new XAttribute("Selected", dataSourceFile.IsActive));
					}
					if (ef.Mapping != null)
					{
						// The Mapping element is nested inside its file element, which is how the
						// loader finds the owning file through the parent's UniqueID.
						var mapEl = new XElement("Mapping");
						mapEl.Add(new XAttribute("MappingName", ef.Mapping.Name));
						mapEl.Add(new XAttribute("MappingID", ef.Mapping.Guid));
						fileEl.Add(mapEl);
						ef.Mapping.WriteData(initEntityDataDirPath + "\\" + ef.Mapping.Name + ".xml");
					}
					dataSrcEl.Add(fileEl);
				}
			}

			var dataSetsEl = new XElement("TimeSeriesDataSets");
			modelElem.Add(dataSetsEl);

			foreach (var dataSet in model.TimeSeriesDataSets)
			{
				if (!dataSet.IsGlobalDataSet && !dataSet.IsDefaultDataSet)
				{
					var dataSetEl = new XElement("DataSet");
					dataSetEl.Add(new XAttribute("Name", dataSet.Name));
					dataSetEl.Add(new XAttribute("UniqueID", dataSet.UniqueID));
					if (dataSet.IsActive)
					{
						dataSetEl.Add(new XAttribute("Selected", dataSet.IsActive));
					}
					foreach (var file in dataSet.Files)
					{
						if (file is ExternalDataSetFile ef)
						{
							var fileEl = new XElement("ExternalFile");
							fileEl.Add(new XAttribute("Filename", ef.Name));
							if (file.IsActive)
							{
								fileEl.Add(new XAttribute("Selected", file.IsActive));
							}
							fileEl.Add(new XAttribute("UniqueID", ef.UniqueID));
							dataSetEl.Add(fileEl);
						}
						else if (!(file is DefaultDataSetFile))
						{
							// Time series sets accept only external and default files; any other
							// type aborts the save.
							throw new Exception("Don't know how to serialize this type of ScenarioFile: " + file.GetType());
						}
					}
					dataSetsEl.Add(dataSetEl);
				}
			}
		}

		/// <summary>
		/// Builds a separate roster from the model's scenarios and removes unsaved runs from that
		/// copy only, so the model's own roster is left as is.
		/// </summary>
		private static void SerializeRunRoster(Model model, XElement modelElem)
		{
			var newRoster = new ModelScenarioRoster();
			newRoster.ModelScenarios.AddRange(model.ScenarioRoster.ModelScenarios);
			newRoster.RemoveUnsavedRuns();

			// The check uses the model's count. A roster whose runs are all unsaved therefore
			// still writes an empty roster element and replaces the static roster.
			if (model.ScenarioRoster.ModelScenarios.Count > 0)
			{
				ScenarioRoster = newRoster; // dirty hack. save run with a nested results queue...

				// The helper produces a DOM XmlElement, which is reparsed from its XML text into
				// an XElement for the model tree.
				var rosterEl = XElement.Parse(SerialUtils.SerializeToXmlElement(newRoster).OuterXml);
				modelElem.Add(rosterEl);
			}
		}

		/// <summary>
		/// Writes data styles only when there is at least one, after binding results through the
		/// static roster that SerializeRunRoster has just set. When none exist, no element is
		/// written and the loader keeps the default collection.
		/// </summary>
		private static void SerializeDataStyles(Model model, XElement modelElem)
		{
            if (model.DataStyleCollection.DataStyles.Count > 0)
            {
                // Serialize data styles, but first ensure that all their results have been set.

                SetResultsToModelDataStyles(model);

                var dataStylesEl = XElement.Parse(SerialUtils.SerializeToXmlElement(model.DataStyleCollection).OuterXml);
                modelElem.Add(dataStylesEl);
            }
		}

		/// <summary>
		/// Rewrites the StyleSheets directory from scratch: existing sheet files are deleted, then
		/// every current sheet is saved.
		/// </summary>
		private static void SaveStyleSheets(Model model, XElement modelElem, string modelDirPath)
		{
			var styleSheetsDirpath = modelDirPath + "\\" + STYLE_SHEETS_DIRNAME;
			Directory.CreateDirectory(styleSheetsDirpath);

			// delete all style sheet files in the StyleSheets directory
			DeleteFilesOfType(styleSheetsDirpath, StyleSheetSerializer.STYLE_SHEET_EXT);

			// Save model styles
			foreach (var styleSheet in model.DiagramStyles)
			{
				var ssFilename = StringToValidFileName(styleSheet.Name) + "." + StyleSheetSerializer.STYLE_SHEET_EXT;
				// FilePathToUniqueFilePath is used because two sheet names can map to the same
				// valid file name, and a plain save would overwrite the first sheet.
				var uniquePath = FilePathToUniqueFilePath(styleSheetsDirpath + "\\" + ssFilename);
				var styleSheetEl = StyleSheetSerializer.StyleSheetToElement(styleSheet);
				styleSheetEl.Save(uniquePath);
			}

            // store this model's stylesheet name association
            if (model.CurrentStyleSheet != null)
            {
	            // Only the selected sheet's name is stored; LoadStyleSheets selects it again by
	            // that name.
	            modelElem.Add(new XElement(Names_Styles.SelectedStyleSheet_El, model.CurrentStyleSheet.Name));
            }
		}

		/// <summary>
		/// Plain file extensions, used both to enumerate files on load and to name files on save;
		/// they are joined to names with a dot.
		/// </summary>
		public static readonly string MODEL_EXT = "vmdl";
		public static readonly string ENTITY_TYPE_EXT = "vent";
		public static readonly string COMPONENT_EXT = "vcmp";
		public static readonly string MACRO_EXT = "vmac";

		// FOR ENCRYPTED MODELS
		public static readonly string ENCRYPTED_MODEL_EXT = "vmdlenc";
		public static readonly string ENCRYPTED_ENTITY_TYPE_EXT = "ventenc";
		public static readonly string ENCRYPTED_COMPONENT_EXT = "vcmpenc";
		public static readonly string ENCRYPTED_MACRO_EXT = "vmacenc";

		public static readonly string MODEL_LICENSE_EXT = "vmlic";
		public static readonly string ENCRYPTED_MODEL_LICENSE_EXT = "vmlicenc";

        /// <summary>
        /// Subdirectory names, appended to the model directory path to build the side locations
        /// read and written above.
        /// </summary>
        public static readonly string ENTITY_TYPES_DIRNAME = "EntityTypes";
        public static readonly string COMPONENTS_DIRNAME = "Components";
        public static readonly string MACROS_DIRNAME = "Macros";
        public static readonly string GRID_SETTINGS_DIRNAME = "GridSettings";
        public static readonly string DATA_DIRNAME = "Data";
        public static readonly string RESULTS_DIRNAME = "Results";
        public static readonly string OLD_DATA_DIRNAME = "StaticEntities";
        public static readonly string STYLE_SHEETS_DIRNAME = "StyleSheets";
		public static readonly string VISUALIZERS_DIRNAME = "Visualizers";
		public static readonly string DATA_SOURCE_MAPPINGS_DIRNAME = "DataSourceMappings";

        /// <summary>
        /// Rewrites the Visualizers directory. Old visualizer files are deleted, then each
        /// visualization is saved under a unique path derived from its name.
        /// </summary>
        private static void SaveVisualizers(Model model, string modelDirPath)
		{
			var vizzsDir = Path.Combine(modelDirPath, VISUALIZERS_DIRNAME);
			Directory.CreateDirectory(vizzsDir);

			// delete all visualizer files in the Visualizers directory
			DeleteFilesOfType(vizzsDir, VisualizerSerializer.FileExtension);

			//	and (re)create the files that are needed
			foreach (var visualization in model.Visualizations)
			{
				var vizFilename = StringToValidFileName(visualization.Value.Name) + "." + VisualizerSerializer.FileExtension;
				var uniquePath = FilePathToUniqueFilePath(vizzsDir + "\\" + vizFilename);

				var el = VisualizerSerializer.VisualizerToElement(visualization.Value);
				el.Save(uniquePath);
			}
		}

		/// <summary>
		/// Writes model maps only when there are any; LoadModelMaps returns early when the element
		/// is absent.
		/// </summary>
		private static void SaveModelMaps(Model model, XElement modelElem)
		{
			if (!model.ModelMaps.Any()) { return; }  // no model maps

			var mapsEl = new XElement(Names.ModelMaps_El);
			foreach (var modelMap in model.ModelMaps)
			{
				mapsEl.Add(ModelMapSerializer.ModelMapToElement(modelMap));
			}

			modelElem.Add(mapsEl);
		}

		/// <summary>
		/// Writes each unit as its own element, synonyms included, with empty strings in place of
		/// null synonym targets or expressions. The comma-separated synonyms attribute that
		/// LoadUnits also accepts is never written here. The element is omitted when there are no
		/// units.
		/// </summary>
		private static void SaveUnits(Model model, XElement modelElem)
		{
			// save all units of the model
			var modelUnitsEl = new XElement(Names.ModelUnits_El);
			foreach (var unit in model.AllUnits)
			{
				var modelUnitEl = new XElement(Names.ModelUnit_El);
				modelUnitEl.Add(new XAttribute(Names.Name_At, unit.Name));

				// if this unit is a synonym for another unit, save the other unit's name 
				modelUnitEl.Add(new XAttribute(Names.UnitSynonymFor_At, unit.SynonymForName ?? ""));

				// if this unit has a compound unit expression, save the expression
				modelUnitEl.Add(new XAttribute(Names.UnitCompoundExpr_At, unit.CompoundExpression ?? ""));

				modelUnitsEl.Add(modelUnitEl);
			}
			if (modelUnitsEl.Elements().Any()) { modelElem.Add(modelUnitsEl); }
		}

		/// <summary>
		/// Always writes the unit-checking preferences as element text. The boolean is written in
		/// the form the loader's bool conversion reads, and the statuses as enum names that
		/// EnumUtils.Parse reads back.
		/// </summary>
		private static void SaveUnitsCheckingPrefs(Model model, XElement modelElem)
		{
			var modelUnitCheckPrefsEl = new XElement(Names.ModelUnitsCheckingConfig_El);

			modelUnitCheckPrefsEl.Add(new XElement(Names.ModelUnitsCheckingEnabled_El, model.UnitsCheckingEnabled));
			modelUnitCheckPrefsEl.Add(new XElement(Names.ModelMissingUnitsStatus_El, model.ErrStatusForMissingUnits));
			modelUnitCheckPrefsEl.Add(new XElement(Names.ModelDmnlConstsStatus_El, model.ErrStatusForDmnlConsts));
			
			modelElem.Add(modelUnitCheckPrefsEl);
		}

		private static void SaveCharts(Model model, XElement modelElem)
		{
			var chartDefsEl = new XElement(Names.Charts_El);

			foreach (VChartDefinition chartDef in model.ManagedChartDefs)
			{
				chartDefsEl.Add(ChartSerializer.ChartToElement(chartDef));
			}

			// IsEmpty is true when no chart was added, so models without managed charts get no
			// Charts element.
			if (!chartDefsEl.IsEmpty) { modelElem.Add(chartDefsEl); }
		}

		private static void SaveChartManagers(Model model, XElement modelElem)
		{
			var chartManagersEl = new XElement(Names.ChartManagers_El);

			foreach (ChartManagerDefinition manDef in model.ChartManagers)
			{
				chartManagersEl.Add(ChartManagerSerializer.ChartManagerToElement(manDef));
			}

			// Likewise, the ChartManagers element is written only when at least one manager
			// exists.
			if (!chartManagersEl.IsEmpty) { modelElem.Add(chartManagersEl); }
		}
	}
}
