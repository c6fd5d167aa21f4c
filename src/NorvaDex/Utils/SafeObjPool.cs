using System.Collections.Generic;

namespace NorvaDex.Utils
{
	// Static pools of T keyed by int. A pool made by Add without Init has no size to trim to.
	public static class SafeObjPool<T> where T : class
	{
		private static readonly Dictionary<int, List<T>> pools = new Dictionary<int, List<T>>();
		private static readonly Dictionary<int, int> sizes = new Dictionary<int, int>();

		public static void Init(int key, int size, bool clear)
		{
			sizes[key] = size;
			if (!pools.ContainsKey(key)) {
				pools[key] = new List<T>(size);
			} else if (clear) {
				pools[key].Clear();
			}
		}

		public static void Add(int key, T obj)
		{
			List<T> pool;
			if (!pools.TryGetValue(key, out pool)) {
				pool = pools[key] = new List<T>();
			}
			if (!pool.Contains(obj)) {
				pool.Add(obj);
			}
		}

		// Takes the last pooled object out, or null when the pool is empty or missing.
		public static T Get(int key)
		{
			List<T> pool;
			if (!pools.TryGetValue(key, out pool) || pool.Count == 0) {
				return null;
			}
			T obj = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			return obj;
		}

		// Trims each sized pool to its Init size, destroying the surplus engine objects.
		public static void GC()
		{
			foreach (KeyValuePair<int, int> size in sizes) {
				List<T> pool = pools[size.Key];
				while (pool.Count > size.Value) {
					UnityEngine.Object obj = pool[pool.Count - 1] as UnityEngine.Object;
					if (obj != null) {
						UnityEngine.Object.Destroy(obj);
					}
					pool.RemoveAt(pool.Count - 1);
				}
			}
		}
	}
}
