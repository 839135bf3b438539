using UnityEngine;

namespace TelneDor.Core
{
	/// <summary>
	/// A service singleton that lives for the whole game, kept across scenes.
	/// </summary>
	public abstract class Manager<T> : Singleton<T> where T : Manager<T>
	{
		public virtual void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
