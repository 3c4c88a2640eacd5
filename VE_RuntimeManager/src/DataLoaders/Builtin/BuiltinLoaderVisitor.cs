/*
 * Loads entity records from data sets stored inside the model itself. Run walks the adapter's
 * model with a visitor, and EnterVisit handles each entity definition it is handed. If the data
 * source has no location, it creates one default record. Otherwise it reads every enabled row of
 * the matching tables in the builtin data set files and turns it into a record with its key values
 * and non-blank fields. The time-series overload does nothing, and the factory hands out one
 * shared loader for sources in Builtin format.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SynoLio;
using SynoLio.ModelInput;
using SynoLio.Naming;
using VE_RuntimeManager.Initialization;
using VentityGlobals;
using GarveRo;
using GarveRo.Adapter;


namespace VE_RuntimeManager.DataLoaders.Builtin;

public class BuiltinDataLoader : DataLoaderBase
{
    /// <summary>
    /// The adapter's ModelRoot is cast to Model, so it must be one. Accept then drives EnterVisit
    /// for the definitions the adapter visits.
    /// </summary>
    public override void Run(RuntimeContext runtimeContext, ModelInputData inputData, IDataSource dataSource, IRuntimeAdapter adapter, Dictionary<string, object> otherParameters = null)
    {
        var visitor = new BuiltinLoaderVisitor(runtimeContext, (Model)adapter.ModelRoot, inputData, dataSource);
        adapter.Accept(visitor);
    }

    /// <summary>
    /// The body is empty, so builtin sources add no time-series data.
    /// </summary>
    public override void Run(RuntimeContext runtimeContext, ModelTimeSeriesData inputData, IDataSource dataSource, IRuntimeAdapter adapter, Dictionary<string, object> otherParameters = null)
    {
    }
        
    private class BuiltinLoaderVisitor : AbstractModelVisitor
    {
        private readonly Model _model;
        private readonly ModelInputData _modelInputData;
        private readonly IDataSource _dataSource;
        /// <summary>
        /// This context is passed to every record creation and field assignment made by the
        /// visitor.
        /// </summary>
        private RuntimeContext MyRuntimeContext;

        public BuiltinLoaderVisitor(RuntimeContext runtimeContext, Model model, ModelInputData modelInputData, IDataSource dataSource)
        {
            _model = model;
            _modelInputData = modelInputData;
            _dataSource = dataSource;
            MyRuntimeContext = runtimeContext;
        }

        public override void EnterVisit(IEntityDefinition ied)
        {
            // Entity types are matched to the definition by exact Name. A definition with no
            // matching entity type gets no records.
            var et = _model.EntityTypes.FirstOrDefault(e => e.Name.Equals(ied.Name));
            if (et == null) { return; }

            // If no source file defined, create a default record
            if (_dataSource.SourceLocation == null)
            {
                // The single-key form uses an empty string as the key name, as the non-compound
                // branch below does. The value is the entity name plus the default suffix, and the
                // record gets time 0.0 and no calendar time.
                var keyValues = new Dictionary<string, string>() { { "", ied.Name + Model.DEFAULT_SUFFIX_FOR_ENTITY } };
                _modelInputData.CreateNewFastEntityRecord(MyRuntimeContext, 0.0, null, keyValues, ied.TypeName, _dataSource.SourceId);
                return;
            }

            // Recover data from builtin model
            foreach (IModelDataSetFile modelDataSetFile in _model.GlobalDataSet.Files.Where(n => n.Name.Equals(_dataSource.SourceLocation)))
            {
                foreach (var data in ((BuiltinDataSetFile)modelDataSetFile).Data.EntityTypeData)
                {
                    // Tables with no rows are skipped before their names are compared.
                    if (data.Rows.Count< 1) continue;
                    // The table's entity type name is normalized without lowering case and then
                    // compared with the definition's TypeName.
                    if (VarNameNormalizer.FromUserInputForm(data.EntityTypeName, false).Equals(ied.TypeName))
                    {
                        // rowId counts every row, disabled ones included, so a warning names the
                        // row's 1-based position in the table.
                        var rowId = 0;
                        foreach (BuiltinEntityData bd in data)
                        {
                            rowId++;
                            if (!bd.Enabled) { continue; }

                            // When a row has no entity key, the entity type name serves as the key
                            // text.
                            var ekey = bd.EntityKey ?? bd.EntityTypeName;
                            // The warning skips the entity; no record is made with the bad key text.
                            if (ekey.StartsWith("Error in compound key")) {
                                var message = $"Warning: The Entity Type \"{data.EntityTypeName}\" with compound key has entity in row \"{rowId}\" without values in corresponding simple keys.";
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, message);
                                continue;
                            }
              

                            FastInputEntity newFastEntity = null;

                            var keyValues = new Dictionary<string, string>();
                            // Compound keys are joined by '|'; a key with fewer parts than n
                            // is warned about and skipped.
                            var splittedEkeys = ekey.Split('|');
                            // Example with n = 2 key fields: "A|B" maps the normalized first and
                            // second key column names to "A" and "B". "A" splits into 1 part,
                            // fewer than 2, so it is warned about and skipped. Parts beyond n are
                            // ignored.
                            var n = data.EntityKeyFields.Count();
                            if (n > 1 && splittedEkeys.Length < n)
                            {
                                var message = $"Warning: The Entity Type \"{data.EntityTypeName}\" with compound key has entity in row \"{rowId}\" without values in corresponding simple keys.";
                                AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Warning, message);
                                continue;
                            }
                            if (n>1)
                            {
                                for (var i = 0; i < n; i++)
                                {
                                    var key = data.EntityKeyFields.ElementAt(i);
                                    keyValues.Add(SynoLio.Naming.VarNameNormalizer.FromUserInputForm(key.ColumnName, convertToLower:false) ,splittedEkeys[i]);
                                }
                            }
                            else
                            {
                                // With one key field or none, the whole key text goes under the
                                // empty-string name, even if it contains '|'.
                                keyValues.Add("", ekey);
                            }

                            // The record is created before any values are assigned, so a row whose
                            // values are all blank still produces a record.
                            newFastEntity = _modelInputData.CreateNewFastEntityRecord(MyRuntimeContext, bd.Time, bd.CalendarTime, keyValues, ied.TypeName, _dataSource.SourceId);
                            foreach (var bk in bd.DataValues)
                            {
                                // A name is first looked up as a variable and only tried as an
                                // attribute when it is not one. A variable named "time" in any
                                // case is not assigned, because the row's time is already passed
                                // as bd.Time.
                                var mv = et.GetVariable(bk.Key);

                                if (mv != null)
                                {
                                    if (!string.IsNullOrWhiteSpace(bk.Value) && bk.Key.ToLower() != "time")
                                    {
                                        string valueString;

                                        // Both branches produce the same string, so a
                                        // TableFunction value is assigned as plain text like any
                                        // other.
                                        switch (mv)
                                        {
                                            case TableFunction _:
                                                valueString = bk.Value?.ToString() ?? "";
                                                break;
                                            default:
                                                valueString = bk.Value?.ToString() ?? "";
                                                break;
                                        }
                                        
                                        _modelInputData.AssignFieldValueToFastEntity(MyRuntimeContext, newFastEntity, bk.Key, valueString);
                                    }
                                }
                                else if (!string.IsNullOrWhiteSpace(bk.Value) && et.GetAttribute(bk.Key) != null)
                                {
                                    var valueString = bk.Value?.ToString() ?? "";
                                    _modelInputData.AssignFieldValueToFastEntity(MyRuntimeContext, newFastEntity, bk.Key, valueString);
                                }
                            }

                        }
                    }
                }
            }
        }

    }
}

public class BuiltinDataLoaderFactory : DataLoaderFactory
{
    /// <summary>
    /// The instance is static, so every factory object returns the same loader, created on the
    /// first call.
    /// </summary>
    static BuiltinDataLoader _instance = null;
    public override DataLoaderBase GetInstance()
    {
        return _instance ??= new BuiltinDataLoader();
    }
    public override bool CanHandleDataSource(IDataSource spec)
    {
        // Only sources whose format is Builtin are accepted.
        return spec.DataSourceFormat == DataSourceFormat.Builtin;
    }
}
