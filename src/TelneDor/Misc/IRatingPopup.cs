namespace TelneDor.Misc
{
	/// <summary>
	/// Marks the popup that AppRater shows to ask for a rating.
	/// </summary>
	public interface IRatingPopup
	{
	}
}
