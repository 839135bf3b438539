namespace TelneDor.Core
{
	/// <summary>
	/// A part of the game that writes its state into the save document and reads it back.
	/// </summary>
	public interface ISaveable
	{
		SaveValue Save(SaveDocument document);

		void Load(SaveValue saveValue, SaveDocument document);
	}
}
