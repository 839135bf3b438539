namespace WeaponDatas {
	/// <summary>
	/// A weapon's parameter values, the copy that IParams.Clone gives.
	/// </summary>
	public class Params {
	}
}
