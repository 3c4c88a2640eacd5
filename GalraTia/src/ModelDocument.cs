using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GalraTia.ModelChangeDescriptors;
using GalraTia.Plotting;
using GalraTia.StyleSheet;
using GalraTia.Undoable;
using System.IO;
using System.Windows.Forms;
using SynoLio;
using SynoLio.Results;
using SynoLio.Utils;
using SynoLio.Variables;
using VE_RuntimeManager;
using VE_RuntimeManager.ModelInput;
using VentityGlobals;
using GarveRo;
using GarveRo.DiagramStyles;
using GarveRo.Serial;
using VenUtils;

namespace GalraTia
{
	/// <summary>
	/// Contains all details of a Model that are needed for running it, including a reference to the actual GarveRo.Model.
	/// </summary>
public class ModelDocument
{
	#region Construction

	/// <summary>
	/// A new, empty ModelDocument with the given name
	/// </summary>
	/// <param name="modelName">the name of this document</param>
	/// <param name="dirPath">the directory path where this doc is (or will be) stored</param>
	/// <returns></returns>
	public static ModelDocument MakeEmptyModelAtDir(string modelName, string dirPath) {
		var model = new GarveRo.Model { Name = modelName };		
		model.AddSingularModelEntityType();
		model.RunConfigs.Add(new ModelRunConfig());
		model.ActiveDataSet = model.DefaultDataSet;
		model.ActiveTimeSeriesDataSet = model.DefaultTimeSeriesDataSet;
		var basicSheet = StyleSheetManager.MakeBasicStyleSheet();
		model.AddDiagramStyle(basicSheet);
		model.SelectStyleSheet(basicSheet.Name);
		// A new model has never been saved, so it starts out modified.
		var result = new ModelDocument(dirPath, model) { IsModified = true };
        model.LoadDefaultUnits();
		// Checking depends on user prefs, which the constructor loads for this model name.
		if (result.UserPrefs.ModelCheckingEnabled)
		{
			model.MyModelChecker.CheckWholeModel(); //just the Model at this point
		}
		return result;
	}

	/// <summary>
	/// creates a ModelDocument by loading a GarveRo file at the given OS path
	/// </summary>
	/// <param name="modelFilePath">the OS path of a Garvero file (not directory)</param>
	/// <param name="multicontext"></param>
	/// <param name="isEncrypted"></param>
	/// <param name="aesKey"></param>
	/// <param name="aesIV"></param>
	/// <returns></returns>
	public static ModelDocument LoadFromModelFile(string modelFilePath, bool multicontext = false, bool isEncrypted = false, byte[] aesKey = null, byte[] aesIV = null) {
		List<string> missingFiles;
		var dirPath = new FileInfo(modelFilePath).DirectoryName;
		var modelRead = ModelSerializer.LoadModel(modelFilePath, out missingFiles, isEncrypted, aesKey, aesIV);
		
		var basicSheet = StyleSheetManager.MakeBasicStyleSheet();
		// The basic sheet is added only if no sheet of that name exists, which avoids a duplicate
		// name before selecting it.
		if (modelRead.CurrentStyleSheet == null)
		{
			if (!modelRead.DiagramStyles.Any(ss=> ss.Name==basicSheet.Name)) {
				modelRead.AddDiagramStyle(basicSheet);
			}
			modelRead.SelectStyleSheet(basicSheet.Name);
		}

		// Every style sheet, including one just added, is synced against a fresh basic sheet on
		// each load.
		foreach(var ss in modelRead.DiagramStyles)
		{
			ss.SyncFrom(basicSheet);
		}		

		// the model's macros are called as functions
		foreach (var macro in modelRead.Macros)
			UndoableUtils.RegisterUserMacro(macro);
		var result = new ModelDocument(dirPath, modelRead);
		if (result.UserPrefs.ModelCheckingEnabled)
		{
			modelRead.MyModelChecker.CheckWholeModel(); //just the Model at this point
		}
		// Multicontext loads return here, skipping the variable rename and the missing-file
		// warning.
		if (multicontext) {
			return result;
		}

		var modelEntityType = modelRead.EntityTypeByName("Model");
		// Older models name this variable "Start Time". It is renamed through the undoable rename
		// op only when "Initial Time" is absent and "Start Time" exists.
		if (modelEntityType?.GetVariable("Initial Time") == null && modelEntityType!=null) 
		{
			var startTimeVariable = modelEntityType.GetVariable("Start Time");
			if (startTimeVariable != null)
			{
				var renameOp = new RenameModelItemOp(result, startTimeVariable, "Initial Time");
				renameOp.Do();
				// The automatic rename must not make a freshly loaded model look edited, so the
				// modified flag is reset.
				result.IsModified = false;
			}
		}

		if (missingFiles.Any()) {
			ReportMissingModelFiles(result, missingFiles);	
		}

		return result;
	}

	private static void ReportMissingModelFiles(ModelDocument modelDoc, IEnumerable<string> missingFiles) {
		if (!missingFiles.Any()) {
			return;
		}

		string msgItems = missingFiles.Count() == 1 ? $"The file \"{missingFiles.First()}\" was missing from the {modelDoc.ModelName} model directory, and was not loaded." :
			"The following files were missing from the " + modelDoc.ModelName + " model directory, and were not loaded: \n\n" + string.Join("\n", missingFiles);
		MessageBox.Show(msgItems, "Model Load Warning",MessageBoxButtons.OK, MessageBoxIcon.Warning);
	}

	#region Private C-tor (and all accompanying methods)
	public VSeriesSettingsCollection ChartSeriesSettings { get; set; } = new VSeriesSettingsCollection();
	private readonly List<ScenarioResult> _runResults = new List<ScenarioResult>();
	private readonly List<RuntimeTaskReportBase> _reports = new List<RuntimeTaskReportBase>();
	public ModelUserState UserPrefs { get; }
	public GalraTia.DataVisualization.VisualizationManager
		.DataVisualizationsManager VisualizationsManager { get; }
	public DataVisibilityCriteria DataVisibilityCriteria { get; private set; }
	public string StorageDirPath { get; private set; }
	/// <summary>
	/// The path of the model file in the storage folder, named as the serializer names it.
	/// </summary>
	public string ModelFile => StorageDirPath + "\\" + FileUtils.StringToValidFileName(ModelName) + "." + ModelSerializer.MODEL_EXT;

	public RuntimeContext CurrentRuntimeContext = new RuntimeContext();

	private ModelDocument(string dirPath, GarveRo.Model model)
	{
		StorageDirPath = dirPath;
		_model = model;
		UserPrefs = new ModelUserState(_model.Name);

		// UserPrefs are now loaded so can uses their settings!
		// though only for the Model, there are no Envirs yet
		_model.MyModelChecker.WarnForInitialLinkMismatches = UserPrefs.InitialLinkMismatchWarnings;
		_model.MyModelChecker.WarnForSequenceCircularity = UserPrefs.CircularityWarnings;
		if (_model != null)
		{
			VisualizationsManager = new GalraTia.DataVisualization.VisualizationManager.DataVisualizationsManager(_model);
		}
		DataVisibilityCriteria = new DataVisibilityCriteria();

		CurrentRuntimeContext.MyModelInputDataManager = new ModelInputDataManager(_model);
		CurrentRuntimeContext.MyModelTimeSeriesDataManager = new ModelTimeSeriesDataManager();
		CurrentRuntimeContext.MyDataVariableMaster = new ProcessedDataVariableMaster();
	}

	#endregion
	#endregion

	private readonly GarveRo.Model _model;
	public GarveRo.Model ModelObj { get { return _model; } }
	public string ModelName { get { return _model.Name; } }
	private bool _isModified;
	private ScenarioResult _currentResult;
	private int _runNumber;
	private int _batchNumber;
	private int _reportsBatchNumber;
	public ScenarioResult CurrentResult { get { return _currentResult; } }		
	public string CurrentResultScenarioName;	
	
	public void Save()
	{
		ModelSerializer.SaveModel(_model, StorageDirPath, IsEncryptedModel);
		IsModified = false;
	}

	public void SaveAs(string newModelDirPath)
	{	
		string originalDirPath = StorageDirPath;
		StorageDirPath = newModelDirPath; 
		// The model name is the last segment of the new path split on '\\' or '/'. "C:\\Models\\Foo"
		// gives "Foo", and a trailing separator would give an empty name.
		_model.Name = newModelDirPath.Split('\\', '/').Last(); UserPrefs.SetModelName(_model.Name);
		// now modified by definition, but will be re-set to unmodified after a successful save		
		IsModified = true;
		// The first Save writes the model to the new folder before any files are copied into it.
		Save();

		var dataSets = new List<IModelDataSet>();
		// The external files of the two global data sets are copied.
		dataSets.Add(_model.GlobalDataSet);
		dataSets.Add(_model.GlobalTimeSeriesDataSet);	
		var listOfExternalFiles = GetListOfExternalFiles(dataSets);
		CopyExternalFiles(newModelDirPath, originalDirPath, listOfExternalFiles);
		CopyFastData(newModelDirPath, originalDirPath); 
		CopyResults(newModelDirPath, originalDirPath); 
		CopyVisualizationSettingsFiles(newModelDirPath, originalDirPath);
		CopyMissingDataFiles(newModelDirPath, originalDirPath);
		
		// The second Save persists the external file names and IDs rewritten by CopyExternalFiles.
		Save();
	}

	private void CopyVisualizationSettingsFiles(string newModelDirPath, string oldModelDirPath)
	{
		var newVisualizationsDir = Path.Combine(newModelDirPath, ModelSerializer.VISUALIZERS_DIRNAME);
		var oldVisualizationsDir = Path.Combine(oldModelDirPath, ModelSerializer.VISUALIZERS_DIRNAME);
		if (!Directory.Exists(oldVisualizationsDir))
			return;
		// Only files not ending in ".xml" are copied. File.Copy does not overwrite here, so an
		// existing target throws.
		var sourceVisualizationFiles = Directory.EnumerateFiles(oldVisualizationsDir).Where(t => !t.EndsWith(".xml"));
		foreach (var file in sourceVisualizationFiles)
		{
			var fileName = Path.GetFileName(file);
			if (fileName != null) File.Copy(file, Path.Combine(newVisualizationsDir, fileName));
		}
	}

	private void CopyMissingDataFiles(string newModelDirPath, string oldModelDirPath)
	{
		var newDataFilesDir = Path.Combine(newModelDirPath, ModelSerializer.DATA_DIRNAME);
		var oldDataFilesDir = Path.Combine(oldModelDirPath, ModelSerializer.DATA_DIRNAME);
		if (!Directory.Exists(oldDataFilesDir))
			return;
		var filePaths = Directory.EnumerateFiles(oldDataFilesDir);
		foreach (var filepath in filePaths)
		{
			var targetFile = Path.Combine(newDataFilesDir, Path.GetFileName(filepath));
			// Only files not already copied by the earlier steps are copied, so those copies are
			// never overwritten.
			if (!File.Exists(targetFile))
				File.Copy(filepath, targetFile);
		}
		
	}
	private List<ExternalDataSetFile> GetListOfExternalFiles(List<IModelDataSet> dataSets)
	{

		var listOfExternalFiles = new UniqueItemsList<ExternalDataSetFile>();
		foreach (var set in dataSets)
		{
			listOfExternalFiles.AddRange(set.Files.OfType<ExternalDataSetFile>());
		}
		return listOfExternalFiles;
	}
	private void CopyExternalFiles(string newModelDirPath, string oldModelDirPath, List<ExternalDataSetFile> listOfExternalFiles)
	{
		var newDataDirPath = newModelDirPath + "\\" + ModelSerializer.DATA_DIRNAME;
		var oldDataDirPath = oldModelDirPath + "\\" + ModelSerializer.DATA_DIRNAME;
		foreach(var exFile in listOfExternalFiles)
		{
			var exName = exFile.Name;
			var newFileName = exFile.Name;
			newFileName = Path.GetFileName(newFileName);
			string oldFileName = null;
			// A name starting with ".\\.." points outside the data folder. Only its file name
			// after the last backslash is kept as the target name.
			if (exName != null && exName.StartsWith(".\\..")) {
				var lastChar = exName.LastIndexOf("\\") + 1;
				oldFileName = exName.Substring(lastChar, exName.Length - lastChar);
				newFileName = oldFileName;
			}
			// If a file of that name already exists in the new data folder, the user picks a
			// target name. Cancelling skips this file entirely.
			if (!string.IsNullOrWhiteSpace(oldFileName) && File.Exists(Path.Combine(newDataDirPath, oldFileName))) // for when SaveAs switches paths
			{
				using (var dialog = new SaveFileDialog())
				{
					dialog.InitialDirectory = newDataDirPath;
					dialog.AddExtension = true;
					dialog.DefaultExt = Path.GetExtension(exName);
					dialog.Filter = "Excel WorkBook (*.xls, *.xlsx)|*.xls;*.xlsx|Xml (*.xml)|*.xml|All Files (*.*)|*.*";
					dialog.FilterIndex = 1;
					dialog.OverwritePrompt = true;
					dialog.Title = "Save File: " + exName;
					dialog.FileName = oldFileName;
					if (dialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(dialog.FileName))
					{
						newFileName = Path.GetFileName(dialog.FileName);
					}
					else
					{
						continue; // not saved for whatever reason, ignore this one.
					}
				}
			}
			try
			{
				// The name is tried relative to the old model folder first, then relative to its
				// data folder.
				var sourceFilePath = Path.Combine(oldModelDirPath, exName);
				if (!File.Exists(sourceFilePath))
				{
					sourceFilePath = Path.Combine(oldDataDirPath, exName);
				}

				var existingId = exFile.UniqueID;
				// Every copied file is re-pointed to ".\\Data\\<name>", and its UniqueID is
				// regenerated from that path in both global data sets.
				var relPath = ".\\Data\\" + newFileName;

				var existingGlobalInputDataSet = _model.GlobalDataSet;
				if (existingGlobalInputDataSet.Files.FirstOrDefault(file => file.UniqueID.Equals(existingId)) is ExternalDataSetFile existingGlobalInputDataSetFile){
				existingGlobalInputDataSetFile.Name = relPath;
				existingGlobalInputDataSetFile.UniqueID = VenUtils.StringUtils.CreateGuid(relPath);
				}

				var existingGlobalTimeSeriesDataSet = _model.GlobalTimeSeriesDataSet;
				if (existingGlobalTimeSeriesDataSet.Files.FirstOrDefault(file => file.UniqueID.Equals(existingId)) is ExternalDataSetFile existingGlobalTimeDataSetFile)
				{
					existingGlobalTimeDataSetFile.Name = relPath;
					existingGlobalTimeDataSetFile.UniqueID = VenUtils.StringUtils.CreateGuid(relPath);
				}

				// The copy does not overwrite. An existing target or a missing source raises an
				// IOException, which is only logged, and the data set entries stay renamed.
				File.Copy(sourceFilePath, Path.Combine(newModelDirPath, relPath));

			}
			catch (IOException originalDataLocationError)
			{
				AppGlobals.ConsoleWriter.AppendLine(originalDataLocationError.Message);
			}
		}
	}
	private void CopyResults(string newModelDirPath, string oldModelDirPath)
	{
		var newResultsDirPath = newModelDirPath + "\\" + ModelSerializer.RESULTS_DIRNAME;
		var oldResultsDirPath = oldModelDirPath + "\\" + ModelSerializer.RESULTS_DIRNAME;
		if (Directory.Exists(oldResultsDirPath))
		{
			// The whole results folder is copied recursively when it exists.
			FileUtils.DirectoryCopy(oldResultsDirPath, newResultsDirPath, true);
		}
	}
	private void CopyFastData(string newModelDirPath, string oldModelDirPath)
	{
		var newDataDirPath = newModelDirPath + "\\" + ModelSerializer.DATA_DIRNAME;
		var oldDataDirPath = oldModelDirPath + "\\" + ModelSerializer.DATA_DIRNAME;
		if (Directory.Exists(oldDataDirPath))
		{
			var oldDir = new DirectoryInfo(oldDataDirPath);
			Directory.CreateDirectory(newDataDirPath);
			// The .vidat and .vtdat files overwrite any files already in the target.
			CopyFiles(oldDir, newDataDirPath, "*.vidat");
			CopyFiles(oldDir, newDataDirPath, "*.vtdat");
			
		}
		
	}
	private static void CopyFiles(DirectoryInfo oldDir, string newDataDirPath, string suffix)
	{
		var files = oldDir.GetFiles(suffix); // get all files in that related folder
		foreach (var file in files)
		{
			var fileName = Path.Combine(newDataDirPath, file.Name);
			File.Copy(file.FullName, fileName, true);
		}
	}


	public void KnowModelWasModified(IEnumerable<IModelChangeDescriptor> changes = null) {
		// Callers pass null or an empty set. Both become a single UNKNOWN change so listeners
		// always receive at least one descriptor.
		if (changes == null || !changes.Any()) {// called previously both ways
			changes = new[] { ModelChangeDescriptor.UNKNOWN }; 
		}

		OnModelChanged(new ModelChangedEventArgs(changes)); 
		IsModified = true;
	}


	/// <summary>
	/// ModificationChanged fires only on an actual transition, so repeated sets to the same value
	/// are silent.
	/// </summary>
	public bool IsModified { get { return _isModified; } private set { if (_isModified != value) { _isModified = value; OnModificationChanged(); } } }

	/// <summary>
	/// Fired whenever any part of the Model is edited (e.g. new Capsule/Variable/Link, name change, variable default etc etc)
	/// </summary>
	public event EventHandler<ModelChangedEventArgs> ModelChanged;
	/// <summary>
	/// The model version is bumped before the handlers run, so they observe the new version.
	/// </summary>
	private void OnModelChanged(ModelChangedEventArgs e) { _model.IncrementVersion(); ModelChanged?.Invoke(this, e); }

	/// <summary>
	/// Fired whenever a document changes from being modified to not being modified, and vice versa.
	/// </summary>
	public event EventHandler ModificationChanged;
	private void OnModificationChanged() { ModificationChanged?.Invoke(this, EventArgs.Empty); }

	/// <summary>
	/// Fired whenever model output data changes (e.g. results or reports added, removed or renamed).
	/// </summary>
	public event EventHandler ModelOutputDataChanged;
	public void OnModelDataChanged(ModelDataChangeType type) { ModelOutputDataChanged?.Invoke(this, new ModelDataChangedEventArgs(type)); }

	/// <summary>
	/// Fired when model results are renamed
	/// </summary>
	public event EventHandler<ResultChangedNameEventArgs> ModelResultChangedName;
	private void OnModelResultChangedName(string oldName, string newName) { ModelResultChangedName?.Invoke(this, new ResultChangedNameEventArgs(oldName, newName)); }

	/// <summary>
	/// Add results of a model run to this Model
	/// </summary>
	/// <param name="isr">New Model run results</param>
	/// <param name="overwrite">if true, an existing result with same name in this model will be overwritten, otherwise a unique name is chosen for the new result</param>
	/// <param name="namePrefix">optional: prefix to use when naming the results of this run</param>
	/// <param name="isRosterDeserialization"></param>
	public void AddModelRunResults(ScenarioResult isr, bool overwrite, string namePrefix, bool isRosterDeserialization = false)
	{
		// Running Model, simulation is complete, (link an existing scenario, if listed, to these results)
		if (RuntimeSettings.Settings.RunRosterSettings.UseRunRoster)
		{
			// If available, get corresponding roster item and new scenario name to that roster item
			string scenarioName = string.Empty;

			var relatedRosterItem = _model.ScenarioRoster.ModelScenarios.FirstOrDefault(scenario => scenario.UniqueId.Equals(isr.UniqueID));
			var scenarioNames = _model.ScenarioRoster.ModelScenarios.Select(x => x.Name).ToList();

			if (isRosterDeserialization)
			{
				// While the roster is being deserialized, an existing roster item supplies the
				// name. No new roster entry is created in this mode.
				if (relatedRosterItem != null)
				{ // need results object from rosteritem here to pass into runresults and current results
					scenarioName = isr.ScenarioName = relatedRosterItem.Name;
				}
				else
				{
					scenarioName = isr.ScenarioName;
				}
			}
			else
			{
				if (relatedRosterItem != null)
				{
					scenarioName = isr.ScenarioName = relatedRosterItem.Name;
				}
				else
				{
					// Apply namePrefix
					if (!string.IsNullOrEmpty(namePrefix))
					{
						scenarioName = namePrefix;
					}

					// Make new scenario name based on result object
					if (!string.IsNullOrEmpty(isr.ScenarioName))
					{
						if (!string.IsNullOrEmpty(scenarioName))
						{
							scenarioName += " ";
						}
						scenarioName += isr.ScenarioName;

						// Choose next availible name for scenario
						if (!string.IsNullOrEmpty(scenarioName) && string.IsNullOrEmpty(isr.Filepath) && !overwrite)
						{
							scenarioName = GetNextAvailableScenarioName(scenarioName, scenarioNames, false);
						}
					}

					if (string.IsNullOrEmpty(scenarioName))
					{
						scenarioName = "Run";
					}

					// A result that arrived without a name is always numbered when not
					// overwriting, so the fallback "Run" becomes "Run1", "Run2" and so on.
					if (string.IsNullOrEmpty(isr.ScenarioName) && !overwrite)
					{
						scenarioName = GetNextAvailableScenarioName(scenarioName, scenarioNames, false);
					}
					isr.ScenarioName = scenarioName;
				}
			}

			// When overwriting, an existing scenario of the same name that is backed by a saved
			// file must not be replaced. The new result is given the next free name instead.
			if (_model.ScenarioRoster.ModelScenarios.Any(x => x.Name.Equals(isr.ScenarioName) && !string.IsNullOrWhiteSpace(x.FilePath)) && overwrite)
			{
				isr.ScenarioName = scenarioName = GetNextAvailableScenarioName(isr.ScenarioName, scenarioNames, true);
			}

			_currentResult = isr;

			if (overwrite)
			{
				// Check if there is a corresponding roster item that has a run to overwite
				var overwriteScenario = _model.ScenarioRoster.ModelScenarios.Where(item => string.IsNullOrWhiteSpace(item.FilePath) && item.Name.Equals(scenarioName)).ToList();
				var indexOfResult = -1;
				var indexofRosterResult = -1;
				if (overwriteScenario.Count == 1)
				{
					// item exists, so get the indexes of the scenario it corresponds to in the roster and results list
					indexOfResult = _runResults.FindIndex(item => item.UniqueID.Equals(overwriteScenario[0].UniqueId));
					indexofRosterResult = _model.ScenarioRoster.ModelScenarios.FindIndex(item => item.UniqueId.Equals(overwriteScenario[0].UniqueId));
				}

				// continue with overwriting run related to corresponding scenario name
				if (indexOfResult > -1 && indexofRosterResult > -1)
				{ // Overwriting
					// Overwrite the roster item with the appropriate results attached
					if (!isRosterDeserialization)
					{
						var modelScenario = new ModelScenario
						{
							Visibility = _model.ScenarioRoster.ModelScenarios[indexofRosterResult].Visibility,
							IsLoaded = true,
							UniqueId = isr.UniqueID,
							Name = isr.ScenarioName,
							DateRun = isr.CompletedAt,
							FilePath = string.IsNullOrEmpty(isr.Filepath) ? string.Empty : FileUtils.GetRelativePath(isr.Filepath, StorageDirPath),
							ScenarioResult = isr,
						};

						// Remove-then-insert at the same index keeps the scenario's position in
						// the roster, and Visibility is carried over from the old entry.
						_model.ScenarioRoster.ModelScenarios.RemoveAt(indexofRosterResult);
						_model.ScenarioRoster.ModelScenarios.Insert(indexofRosterResult, modelScenario);
					}

					// Overwrite the results
					_runResults.RemoveAt(indexOfResult);
					_runResults.Insert(indexOfResult, isr);
					System.GC.Collect();
					// The roster branch always returns without advancing _runNumber, so the run
					// counter is used only when the roster is off.
					return; // <--- Done
				}
				else
				{// Not overwriting, create a new roster item for the new scenario run
					if (!isRosterDeserialization)
					{
						var modelScenario = new ModelScenario
						{
							Visibility = true,
							IsLoaded = true,
							UniqueId = isr.UniqueID,
							Name = isr.ScenarioName,
							DateRun = isr.CompletedAt,
							FilePath = string.IsNullOrEmpty(isr.Filepath) ? string.Empty : FileUtils.GetRelativePath(isr.Filepath, StorageDirPath),
							ScenarioResult = isr,
						};
						AddScenarioToRoster(modelScenario);
					}
					_runResults.Add(isr);
					return;
				}
			}
			else
			{ // no overwiting
				if (!isRosterDeserialization)
				{
					var modelScenario = new ModelScenario
					{
						Visibility = true,
						IsLoaded = true,
						UniqueId = isr.UniqueID,
						Name = isr.ScenarioName,
						DateRun = isr.CompletedAt,
						FilePath = string.IsNullOrEmpty(isr.Filepath) ? string.Empty : FileUtils.GetRelativePath(isr.Filepath, StorageDirPath),
						ScenarioResult = isr,
					};
					AddScenarioToRoster(modelScenario);
				}

				_runResults.Add(isr);
				return;
			}
		}
		else //running model without the run roster enabled, continue as originally done
		{
			var runName = string.Empty;

			// setting runname based on namePrefix
			if (!string.IsNullOrEmpty(namePrefix))
			{
				runName = namePrefix;
			}
			// setting runname based on result object's name
			if (!string.IsNullOrEmpty(isr.ScenarioName))
			{
				if (!string.IsNullOrEmpty(runName))
				{
					runName += " ";
				}
				runName += isr.ScenarioName;
			}
			if (string.IsNullOrEmpty(runName)) // no name yet at all
			{
				runName = "Run";
			}
			if (string.IsNullOrEmpty(isr.ScenarioName)) // no result name
			{
				// An unnamed result gets the run counter appended. Prefix "Batch" with run 3 gives
				// "Batch 3", and no prefix gives "Run 3".
				runName = runName + " " + _runNumber.ToString();
			}
			isr.ScenarioName = runName;

			_currentResult = isr;

			if (overwrite)
			{
				// Replacement matches on the final name, including the counter suffix. The batch
				// suffix below is applied only when not overwriting.
				var existingIndex = _runResults.FindIndex(item => item.ScenarioName.Equals(runName));
				if (existingIndex > -1)
				{
					// if already exist a result with this name, delete the previous one                
					_runResults.RemoveAt(existingIndex);
					_runResults.Insert(existingIndex, isr);
					System.GC.Collect(); // test for memory leak
				}
				else
				{
					// normal case: Add the result to run results
					_runResults.Add(isr);
				}
			}
			else
			{
				if (_batchNumber > 0)
				{
					// The batch suffix is added after the name has been built. Run "Run 2" in
					// batch 1 is stored as "Run 2 1".
					isr.ScenarioName = isr.ScenarioName + " " + _batchNumber.ToString();
				}
				_runResults.Add(isr);
			}
			_runNumber += 1;
		} 
	}

	private string GetNextAvailableScenarioName(string suggestedName, List<string> scenarioNameList, bool isOverwrite)
	{
		var temp = suggestedName + "0";
		do
		{
			// Appending "0" gives the regex a trailing number to bump. "Run" becomes "Run0" and
			// then "Run1", "Run2" and so on. A name that already ends in digits gets them
			// extended: "Run 5" becomes "Run 50" and then "Run 51".
			temp = Regex.Replace(temp, @"\d+$", m => (System.Convert.ToInt64(m.Value) + 1).ToString());
			if (isOverwrite)
			{
				// In overwrite mode the search stops at the first candidate already held by a
				// roster entry with no file path. That entry is a placeholder the caller will
				// replace, so reusing its name is accepted.
				if (_model.ScenarioRoster.ModelScenarios.Any(x => x.Name.Equals(temp) && string.IsNullOrWhiteSpace(x.FilePath)))
				{
					// Even though this scenario wil appear once more, it is fine as it is just a placeholder
					break;
				}
			}
		} while (scenarioNameList.Contains(temp));
		return temp;
	}

	private void AddScenarioToRoster(ModelScenario rosterItem)
	{
		// An existing entry with the same UniqueId is replaced in place rather than duplicated.
		var scenarioRosterIndex = _model.ScenarioRoster.ModelScenarios.FindIndex(item => item.UniqueId.Equals(rosterItem.UniqueId));
		if (scenarioRosterIndex > -1)
		{
			_model.ScenarioRoster.ModelScenarios.RemoveAt(scenarioRosterIndex);
			_model.ScenarioRoster.ModelScenarios.Insert(scenarioRosterIndex, rosterItem);
		}
		else
		{
			_model.ScenarioRoster.ModelScenarios.Add(rosterItem);
		}
	}

	/// <summary>
	/// The current result is cleared only if it was actually removed, and the change event fires
	/// only then.
	/// </summary>
	public void RemoveModelRunResults(ScenarioResult isr) {
		long memorySize = System.GC.GetTotalMemory(true);
		if (_runResults.Remove(isr)) {
			if (isr == _currentResult)
				_currentResult = null;

			GC.Collect(); // *** more memory leak testing
			OnModelDataChanged(ModelDataChangeType.RemovedModelRunResults);
		}

		long memorySize2 = System.GC.GetTotalMemory(true);
		Console.WriteLine("BEFORE {0} AFTER {1}", memorySize, memorySize2);
	}

	public void RemoveAllModelRunResults() {
		long memorySize = GC.GetTotalMemory(true);
		_runResults.Clear();
		GC.Collect(); // *** more memory leak testing
		OnModelDataChanged(ModelDataChangeType.RemovedModelRunResults);
		long memorySize2 = GC.GetTotalMemory(true);
		Console.WriteLine("BEFORE {0} AFTER {1}", memorySize, memorySize2);
	}

	/// <summary>
	/// Rename the given model run
	/// </summary>
	/// <param name="isr">an existing Run in this Model</param>
	/// <param name="newName">the new name to use</param>
	public void RenameModelRun(ScenarioResult isr, string newName) {
		// Renaming to the same name, or null to null, does nothing and raises no events.
		if (string.Equals(isr.ScenarioName,newName)) {
			return; // no change		
		}

		// Renaming the current result detaches it as current before the name-change events fire.
		if (isr == _currentResult) {
			_currentResult = null;
		}

		var oldName = isr.ScenarioName;
		isr.ScenarioName = newName;
		OnModelResultChangedName(oldName, newName);
		OnModelDataChanged(ModelDataChangeType.RenamedModelRunResults);
	}

	public bool ResultsContain(IModelTreeNode iModelTreeNode) {
		foreach (ScenarioResult r in _runResults) {
			if (r.Contains(iModelTreeNode)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each batch restarts run numbering at 1, while the batch counters only grow in EndBatching.
	/// </summary>
	public void BeginBatching() { _runNumber = 1; }

	public void EndBatching() { _batchNumber += 1; _reportsBatchNumber += 1; }
	/// <summary>
	/// Add a report to this Model
	/// </summary>
	/// <param name="rep">New Model report</param>
	/// <param name="overwrite">if true, an existing report with same name in this model will be overwritten, otherwise the batch number may be appended to its name</param>
	/// <param name="namePrefix">optional: prefix to use when naming this report</param>
	public void AddReport(RuntimeTaskReportBase rep, bool overwrite, string namePrefix) {		
		var runName = string.Empty;

		if (!string.IsNullOrEmpty(namePrefix)) {
			runName = namePrefix;
		}
		if (!string.IsNullOrEmpty(rep.Name)) {
			if (!string.IsNullOrEmpty(runName)) {
				runName += " ";
			}
			runName += rep.Name;
		}
		if (string.IsNullOrEmpty(runName)) {
			runName = "Run";
		}
		if (string.IsNullOrEmpty(rep.Name)) {
			runName = runName + " " + _runNumber.ToString();
		}
		rep.Name = runName;

		if (overwrite) {
			int i = _reports.FindIndex(item => item.Name.Equals(runName));
			if (i > -1) {
				// if already exist a result with this name, delete the previous one                
				_reports.RemoveAt(i);
				_reports.Insert(i, rep);
				System.GC.Collect(); // test for memory leak
			} else {
				// normal case: Add the result to run results
				_reports.Add(rep);
			}
		} else {
			// As with results, the reports batch suffix applies only when not overwriting.
			if (_reportsBatchNumber > 0) {
				rep.Name = rep.Name + " " + _reportsBatchNumber.ToString();
			}
			_reports.Add(rep);
		}
		
		OnModelDataChanged(ModelDataChangeType.AddedModelReport);
	}

	public void RemoveModelReport(RuntimeTaskReportBase rep) {
		_reports.Remove(rep);
		MemoryUtils.ClearMemory();
		OnModelDataChanged(ModelDataChangeType.RemovedModelReport);
	}

	public void RemoveAllModelReports() {
		_reports.Clear();
		MemoryUtils.ClearMemory();
		OnModelDataChanged(ModelDataChangeType.RemovedModelReport);
	}

	/// <summary>
	/// Rename the given model report
	/// </summary>
	/// <param name="rep">an existing Report in this Model</param>
	/// <param name="itemName">the new name to use</param>
	public void RenameReport(RuntimeTaskReportBase rep, string itemName) {
		rep.Name = itemName;		
		OnModelDataChanged(ModelDataChangeType.RenamedModelReport);
	}
		
	public IEnumerable<ScenarioResult> ModelRunResults => _runResults;

    public IEnumerable<RuntimeTaskReportBase> Reports => _reports;

    /// <summary>
    /// A folder that does not exist falls back to the model folder itself.
    /// </summary>
    public string GetFolderPath(string folder) {
		var path = Path.Combine(StorageDirPath, folder);		
		if (!Directory.Exists(path)) {
			path = StorageDirPath;
		}
		return path;
	}

    public bool IsEncryptedModel { get; set; } = false;
}
}
