/*
 * Caches reflection type results in a static dictionary, so a query's result property is read only
 * on the first lookup for that key and reused afterwards.
 */
using DallaVo.Reflection;
using System.Collections.Generic;

namespace DallaVo.Helper
{

	public static class AttributeHelper
	{

		private static readonly Dictionary<IReflectionTypeQuery, IReflectionTypeResult> reflectionTypeResultsByQuery			= new Dictionary<IReflectionTypeQuery, IReflectionTypeResult>();



		public static IReflectionTypeResult GetReflectionTypeResult(IReflectionTypeQuery query)
		{
			IReflectionTypeResult result;

			if( !reflectionTypeResultsByQuery.TryGetValue(query, out result) )
			{
				// Read only on a cache miss.
				result							= query.result;
				reflectionTypeResultsByQuery.Add(query, result);
			}

			return result;
		}
	}

}
