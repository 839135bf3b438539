using System;
using Framework;
using TelneDor.Core;
using UnityEngine;

/// <summary>
/// The game's own services on the hub; its own values are saved with the game.
/// </summary>
public class App : AppBase<App>, ISaveable
{
	private enum SaveTag
	{
		UserId
	}

	public string UserId { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		Document.Add("App", this);
		if (string.IsNullOrEmpty(UserId))
		{
			UserId = Guid.NewGuid().ToString("N");
			Debug.Log("App: new user " + UserId);
		}
		else
		{
			Debug.Log("App: user " + UserId + " loaded from the save");
		}
	}

	#region Implementation of ISaveable

	public SaveValue Save(SaveDocument document)
	{
		return new SaveObject { [SaveTag.UserId] = new SaveString(UserId) };
	}

	public void Load(SaveValue saveValue, SaveDocument document)
	{
		var reader = saveValue as SaveObject;
		if (reader == null)
			return;

		UserId = reader[SaveTag.UserId];
	}

	#endregion
}
