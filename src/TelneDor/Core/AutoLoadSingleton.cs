using UnityEngine;

namespace TelneDor.Core
{
	/// <summary>
	/// A singleton made from the prefab of its own name under Resources, or on a new object when there
	/// is none; kept across scenes.
	/// </summary>
	public abstract class AutoLoadSingleton<T> : Singleton<T> where T : AutoLoadSingleton<T>
	{
		public static T Create()
		{
			if (Singleton<T>.IsVaild)
			{
				return Singleton<T>.Instance;
			}

			var prefab = Resources.Load<GameObject>(typeof(T).Name);
			var go = prefab ? Instantiate(prefab) : new GameObject(typeof(T).Name);
			go.name = typeof(T).Name;
			DontDestroyOnLoad(go);
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}
	}
}
