/*
 * Finds every type in this assembly derived from DataLoaderFactory and creates one through its
 * parameterless constructor. Select is deferred, so each enumeration builds fresh instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SynoLio.Utils;

namespace VE_RuntimeManager.DataLoaders
{
	public static class DataLoaderFactories
	{
		public static IEnumerable<DataLoaderFactory> GetFactories()
		{
			return VentityAssemblyUtils.GetDerivedTypes(Assembly.GetExecutingAssembly(), typeof (DataLoaderFactory))
				.Select(factoryType => Activator.CreateInstance(factoryType) as DataLoaderFactory);
		}
	}
}
