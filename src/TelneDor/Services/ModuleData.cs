using UnityEngine;

namespace TelneDor.Services
{
	/// <summary>
	/// A service's settings asset, kept under Resources by the name of its type.
	/// </summary>
	public abstract class ModuleData : ScriptableObject
	{
		public static T Load<T>() where T : ModuleData
		{
			return Resources.Load<T>(typeof(T).Name);
		}
	}
}
