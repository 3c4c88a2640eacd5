using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SynoLio;
using SynoLio.ModelInput;
using GarveRo;
using GarveRo.TimeSeriesData;

namespace VE_RuntimeManager
{
    public class SingleScenarioDataSource : IScenariosDataSource
    {
        #region ctor
        public SingleScenarioDataSource()
        {
        }

		/// <summary>
		/// The set is passed on with an empty storage directory, so file sources get just the file
		/// name as their location, resolved against the current directory.
		/// </summary>
		public SingleScenarioDataSource(RuntimeContext myRuntimeContext, ModelDataSet ds) : this(myRuntimeContext, (IModelDataSet)ds, string.Empty)
		{
			this.MyRuntimeContext = myRuntimeContext;
		}

		public SingleScenarioDataSource(RuntimeContext myRuntimeContext, TimeSeriesDataSet ds) : this(myRuntimeContext, (IModelDataSet)ds, string.Empty)
		{
			this.MyRuntimeContext = myRuntimeContext;
		}

		public SingleScenarioDataSource(RuntimeContext myRuntimeContext, IModelDataNode ds, string storageDirPath)
		{
			this.MyRuntimeContext = myRuntimeContext;
			this.Name = ds.Name;
			this.ModelDataSetUniqueID = ds.UniqueID;
			if (ds is IModelDataSet)
			{
				// The default sets are checked before the generic file walk, so they get the
				// single built-in source with a null location instead of one source per file.
				if (ds is DefaultModelDataSet || ds is DefaultTimeSeriesDataSet)
				{
					this.InitDefault();
					return;
				}
				if (ds is GlobalDataSet)
				{
					// Only files marked active become sources; an inactive file is skipped with no
					// error, and a set with no active files leaves DataSources empty.
					using (IEnumerator<IModelDataSetFile> enumerator = ((GlobalDataSet)ds).Files.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IModelDataSetFile imdsf = enumerator.Current;
							if (imdsf.IsActive)
							{
								this.InitData(imdsf, storageDirPath);
							}
						}
						return;
					}
				}
				if (ds is GlobalTimeSeriesDataSet)
				{
					using (IEnumerator<IModelDataSetFile> enumerator = ((GlobalTimeSeriesDataSet)ds).Files.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IModelDataSetFile imdsf = enumerator.Current;
							if (imdsf.IsActive)
							{
								this.InitData(imdsf, storageDirPath);
							}
						}
						return;
					}
				}
				// Any other data set adds every file, active or not, and replaces Name and
				// ModelDataSetUniqueID with values taken from the set itself.
				this.InitData(ds as IModelDataSet, storageDirPath);
				return;
			}
			// A single file keeps the Name and UniqueID taken from ds above; a node that is
			// neither a set nor a file adds no sources.
			if (ds is IModelDataSetFile)
			{
				this.InitData(ds as IModelDataSetFile, storageDirPath);
			}
		}

		public SingleScenarioDataSource(RuntimeContext myRuntimeContext, IModelDataSet ds, string storageDirPath)
		{
			this.MyRuntimeContext = myRuntimeContext;
			this.InitData(ds, storageDirPath);
		}
        #endregion

        #region property

        public string Name { get; set; }

        public string ModelDataSetUniqueID { get; set; }

        public ICollection<IDataSource> DataSources => _dataSources;
        public bool HasMore => false;
        #endregion

        #region fields
        public static int LastRunNumber;

        private readonly List<IDataSource> _dataSources = new List<IDataSource>();
        #endregion

        #region methods
        /// <summary>
/// Initializes posibly clean or uninitialized 
/// SingleScenarioDataSource with provided data source.
/// </summary>
/// <param name="ds">Data Source (IXDataSet, XXX) to Initialize object from</param>
private void InitData(IModelDataSetFile ds, string storageDirPath)
{
            // A file of any other type is ignored and adds nothing.
            switch (ds)
            {
                case BuiltinDataSetFile bds:
                    AddSource(DataSourceFormat.Builtin, ((IModelDataNode)ds).Name);
                    break;
                case ExternalDataSetFile eds:
                    // External files are located by joining the storage directory with the node
                    // name; built-in files use the bare name.
                    AddSource(DataSourceFormat.File, Path.Combine(storageDirPath, ((IModelDataNode)ds).Name));
                    break;
            }
}

private void InitData(IModelDataSet ds, string storageDirPath)
{
            Name = ((IModelDataNode)ds).Name;
            ModelDataSetUniqueID = ((IModelDataNode)ds).UniqueID;
            foreach (var file in ds.Files)
            {
                InitData(file, storageDirPath);
            }
}

/// <summary>
/// Initializes cleanup SingleScenarioDataSource with default settings
/// </summary>
public void InitDefault()
{
    // A null location marks the default built-in source; the "0" id below is how the default is
    // recognised.
    AddSource(DataSourceFormat.Builtin, null);
    Name = "Default";
    ModelDataSetUniqueID = "0";
}

		/// <summary>
		/// Create default SingleScenarioDataSource.
		/// </summary>
		/// <returns>SingleScenarioDataSource</returns>
		/// <remarks>
		/// <para>
		/// NOTE: Try to avoid using this one, design your code to use default constructor
		/// with initializer and do initialization seperatly. 
		/// Many editing scenarios desnote creation of new object(Add tocollection or bind to DataGridView)
		/// and with this nice function creation and initializationis tied together.
		/// Makes validation difficult. 
		/// </para>
		/// </remarks>
		public static SingleScenarioDataSource CreateDefault()
		{
			var ds = new SingleScenarioDataSource();
			ds.InitDefault();
			return ds;
		}
		#region AddSource overloads
		public void AddSource(DataSourceFormat format, string location)
		{
			IDataSource ids;
			switch (format)
			{
				case DataSourceFormat.Builtin:
					ids = new BuiltinDataSource(MyRuntimeContext);
					break;
				case DataSourceFormat.File:
				// Alias sources are loaded through the same file-based source as plain files.
				case DataSourceFormat.Alias:
					ids = new FileDataSource(MyRuntimeContext);
					break;
				default:
					throw new ApplicationException("Unrecognized data source format");
			}
			// Common initialization
			ids.DataSourceFormat = format;
			ids.SourceLocation = location;
			// Common part of initialization
			_dataSources.Add(ids);
		}
		#endregion

		/// <summary>Returns the next numbered scenario base name.</summary>
		/// <remarks>
		/// A *better* pattern, might be something that is changed in the UI, something
		/// that the user may store in the data model for preferences, etc.
		/// </remarks>
		[Obsolete]
		public string GetScenarioName()
		{
			// The counter is static and shared by every instance, and the increment is not atomic,
			// so two threads can get the same number. D3 pads to at least three digits, e.g. the
			// 7th call gives "Run #007", while the 1000th gives "Run #1000".
			return (String.Format("Run #{0:D3}", ++SingleScenarioDataSource.LastRunNumber));
		}

		/// <summary>
		/// Returns the full name of the scenario
		/// </summary>
		/// <returns>The full name of the scenario</returns>
		[Obsolete]
		public string GetFullScenarioName()
		{
			// Local time to hundredths, e.g. "Scenario 2024-03-05-14:07:09.42". The colons are not
			// valid in Windows file names.
			return "Scenario " + DateTime.Now.ToString("yyyy-MM-dd-HH:mm:ss.ff");
		}

		private static VE_RuntimeManager.DataLoaders.DataLoaderFactory GetDataLoaderFactory(IDataSource ds)
		{
			// The first factory that reports it can handle the source wins, so the order of the
			// registered factories decides ties.
			VE_RuntimeManager.DataLoaders.DataLoaderFactory factory = VE_RuntimeManager.DataLoaders.DataLoaderFactories.GetFactories().FirstOrDefault(af => af.CanHandleDataSource(ds));
			if (factory == null)
			{
				throw new ApplicationException(string.Format("There is no ModelInputDataLoaderFactory that can handle a(n) {0} format source at {1}", ds.DataSourceFormat, ds.SourceLocation));
			}
			return factory;
		}

		public static VE_RuntimeManager.DataLoaders.DataLoaderBase GetDataLoader(IDataSource ds)
		{
			return SingleScenarioDataSource.GetDataLoaderFactory(ds).GetInstance();
		}

		#endregion

		public RuntimeContext MyRuntimeContext;
    }
}
