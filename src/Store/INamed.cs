namespace Store
{
	/// <summary>
	/// Something the store shows by name.
	/// </summary>
	public interface INamed {
		string Title { get; }
	}
}
