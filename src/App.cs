using System;
using Framework;
using Sniper.UI.Menus;
using TelneDor.Audio.Loader;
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

	/// <summary>
	/// The menus' screens that the code opens by name.
	/// </summary>
	public enum MenusScreen
	{
		Arsenal,
		Task,
		TournamentMenu,
		MissionUpgrade,
		DailyObjective
	}

	private const string MenuMusicDataPath = "MenuMusicResoucesData";

	private UIMenuMusic _menuMusic;

	public string UserId { get; private set; }

	public static UIMenuMusic MenuMusic
	{
		get { return Instance._menuMusic; }
	}

	protected override void Awake()
	{
		base.Awake();
		Document.Add("App", this);
		_menuMusic = gameObject.AddComponent<UIMenuMusic>();
		_menuMusic.SetData(Resources.Load<MenuMusicResoucesData>(MenuMusicDataPath));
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
