using UnityEngine;

namespace TelneDor.Core
{
	/// <summary>
	/// A singleton that creates its own object, kept across scenes, the first time it is asked for.
	/// </summary>
	public abstract class AutoCreateSingleton<T> : Singleton<T> where T : AutoCreateSingleton<T>
	{
		public new static T Instance
		{
			get { return Singleton<T>.IsVaild ? Singleton<T>.Instance : Create(); }
		}

		public static T Create()
		{
			if (Singleton<T>.IsVaild)
			{
				return Singleton<T>.Instance;
			}

			var go = new GameObject(typeof(T).Name);
			DontDestroyOnLoad(go);
			return go.AddComponent<T>();
		}
	}
}
