/*
 * Forwards loading to one AsyncLoader component, added to the main behaviour's GameObject on first
 * use and found there afterward.
 */
using UnityEngine;
using NorvaDex.Core;

namespace NorvaDex.Utils
{
	// Level loading through an AsyncLoader on NorvaDexCore.MainBehaviour's GameObject.
	public static class AsyncUtil
	{
		private static AsyncLoader Loader
		{
			get
			{
				GameObject go = NorvaDexCore.MainBehaviour.gameObject;
				AsyncLoader loader = go.GetComponent<AsyncLoader>();
				if (loader == null) {
					loader = go.AddComponent<AsyncLoader>();
				}
				return loader;
			}
		}

		public static void AsyncLoadLevel(string level)
		{
			Loader.AsyncLoadLevel(level);
		}

		public static AsyncOperation async
		{
			// Reading async also adds the loader if it is missing.
			get { return Loader.async; }
		}
	}
}
