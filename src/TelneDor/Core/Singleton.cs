using UnityEngine;

namespace TelneDor.Core
{
	/// <summary>
	/// One live instance of T in the scene, found on first use.
	/// </summary>
	public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
	{
		private static T _instance;

		public static T Instance
		{
			get
			{
				if (!_instance)
				{
					_instance = FindObjectOfType<T>();
				}
				return _instance;
			}
		}

		public static bool IsVaild
		{
			get { return Instance != null; }
		}

		public static T Get()
		{
			return Instance;
		}
	}
}
