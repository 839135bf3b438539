namespace Sniper.UI.Menus.Mission
{
	/// <summary>
	/// The mission window's modes, named by each mode's UIMainMissionTypePin.
	/// </summary>
	public enum TaskType
	{
		ChapterLevel,
		Tournament,
		PvP,
		PvE
	}
}
