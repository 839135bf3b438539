namespace Store
{
	/// <summary>
	/// Something the store tells apart from every other by its id.
	/// </summary>
	public interface IUnquelyIdentified {
		string UniqueId { get; }
	}
}
