/*
 * Defines a factory that reports whether it can handle a data source and hands out a loader. The
 * loader's Run overloads take either model input data or time series data, plus the runtime
 * context, source, adapter and optional extra parameters.
 */
using System.Collections.Generic;
using SynoLio;
using SynoLio.ModelInput;
using GarveRo.Adapter;

namespace VE_RuntimeManager.DataLoaders
{
	public abstract class DataLoaderFactory
	{
		public abstract DataLoaderBase GetInstance();

		public abstract bool CanHandleDataSource(IDataSource dataSource);
	}

	public abstract class DataLoaderBase
	{
		public abstract void Run(RuntimeContext runtimeContext, ModelInputData inputData, IDataSource dataSource, IRuntimeAdapter adapter,
								 Dictionary<string, object> otherParameters = null);

		public abstract void Run(RuntimeContext runtimeContext, ModelTimeSeriesData timeSeriesData, IDataSource dataSource, IRuntimeAdapter adapter,
								 Dictionary<string, object> otherParameters = null);
	}
}
