using System;

namespace WeaponDatas
{
	/// <summary>
	/// A weapon, an item of the player's inventory.
	/// </summary>
	public class WeaponData : ItemData
	{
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
