using System;
using UnityEngine;

namespace WeaponDatas
{
	/// <summary>
	/// A weapon, an item of the player's inventory.
	/// </summary>
	public class WeaponData : ItemData
	{
		[SerializeField]
		private Params _params = new Params();

		/// <summary>
		/// The weapon's current parameters.
		/// </summary>
		public IParams UpgradeParams
		{
			get { return _params.Clone(); }
		}

		/// <summary>
		/// Reload time and spread are better the lower they are.
		/// </summary>
		public static bool ParamLessIsBetter(Param param)
		{
			return param == Param.ReloadTime || param == Param.Spread;
		}

		/// <summary>
		/// A value is enough when it reaches the recommended one, from below or, for a parameter that
		/// is better lower, from above; a recommendation of no value is always met.
		/// </summary>
		public static bool ParamIsEnough(Param param, IComparable current, IComparable recommended)
		{
			if (recommended == null || recommended.Equals(Activator.CreateInstance(recommended.GetType())))
				return true;

			int compare = current.CompareTo(recommended);
			return ParamLessIsBetter(param) ? compare <= 0 : compare >= 0;
		}
	}
}
