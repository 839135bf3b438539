using System;
using System.Collections;
using System.IO;
using Framework;
using Sniper.UI.Menus;
using TelneDor.Audio.Loader;
using TelneDor.Core;
using TelneDor.Services;
using TelneDor.Services.Analystics;
using TelneDor.Services.Promotion;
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
		CreateSettings();
		gameObject.AddComponent<AnalysticManager>();
		_menuMusic = gameObject.AddComponent<UIMenuMusic>();
		_menuMusic.SetData(Resources.Load<MenuMusicResoucesData>(MenuMusicDataPath));
		gameObject.AddComponent<Crosspromotion>();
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

	#region Settings

	public const string BackupFolderName = "cloud";
	public const string NoBackupError = "Non";
	public const string OfflineError = "No internet connection";

	private Settings _settings;

	public static FacebookService Facebook { get; private set; }

	public static bool AudioEnabled
	{
		get { return Instance._settings.AudioEnabled; }
		set
		{
			Instance._settings.AudioEnabled = value;
			Instance._settings.ApplyAudio();
		}
	}

	public static bool MusicEnabled
	{
		get { return Instance._settings.MusicEnabled; }
		set
		{
			Instance._settings.MusicEnabled = value;
			Instance._settings.ApplyAudio();
		}
	}

	public static bool InvertYAxis
	{
		get { return Instance._settings.InvertYAxis; }
		set { Instance._settings.InvertYAxis = value; }
	}

	public static bool UseTouchControl
	{
		get { return Instance._settings.UseTouchControl; }
		set { Instance._settings.UseTouchControl = value; }
	}

	public static bool HandRight
	{
		get { return Instance._settings.HandRight; }
		set { Instance._settings.HandRight = value; }
	}

	public static float TouchSensivity
	{
		get { return Instance._settings.TouchSensivity; }
		set { Instance._settings.TouchSensivity = value; }
	}

	private static string BackupPath
	{
		get { return Path.Combine(Application.persistentDataPath, BackupFolderName, SaveFileName); }
	}

	private void CreateSettings()
	{
		_settings = new Settings();
		Document.Add("Settings", _settings);
		_settings.ApplyAudio();
		Facebook = gameObject.AddComponent<FacebookService>();
	}

	/// <summary>
	/// Writes the save and copies it to the cloud (a folder beside the save stands in for it).
	/// </summary>
	public static void Backup(Action<bool, string> callback)
	{
		CloudCall(callback, () =>
		{
			SaveGame();
			Directory.CreateDirectory(Path.GetDirectoryName(BackupPath));
			File.Copy(Instance.Document.FilePath, BackupPath, true);
			return null;
		});
	}

	/// <summary>
	/// Puts the save from the cloud in place of this one and reads it into the game's parts; the error
	/// is NoBackupError when the cloud holds none.
	/// </summary>
	public static void Restore(Action<bool, string> callback)
	{
		CloudCall(callback, () =>
		{
			if (!File.Exists(BackupPath))
				return NoBackupError;

			File.Copy(BackupPath, Instance.Document.FilePath, true);
			Instance.Document.Load();
			return null;
		});
	}

	private static void CloudCall(Action<bool, string> callback, Func<string> call)
	{
		string error;
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			error = OfflineError;
		}
		else
		{
			try
			{
				error = call();
			}
			catch (IOException e)
			{
				error = e.Message;
			}
		}
		callback(error == null, error);
	}

	/// <summary>
	/// After the delay, saves, tears App down and starts it anew, so that everything is read again
	/// from the save and the menus load again.
	/// </summary>
	public static void Restart(float delay)
	{
		Instance.StartCoroutine(Instance.RestartCoroutine(delay));
	}

	private IEnumerator RestartCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);

		Debug.Log("App: restarting");
		Document.Save();
		DestroyImmediate(gameObject);
		AutoLoadSingleton<App>.Create();
	}

	private class Settings : ISaveable
	{
		private enum SaveTag
		{
			AudioEnabled,
			MusicEnabled,
			Quality,
			InvertYAxis,
			UseTouchControl,
			HandRight,
			TouchSensivity
		}

		public bool AudioEnabled = true;
		public bool MusicEnabled = true;
		public bool InvertYAxis;
		public bool UseTouchControl = true;
		public bool HandRight = true;
		public float TouchSensivity = 0.5f;

		public void ApplyAudio()
		{
			Music.SetMuted(!MusicEnabled, !AudioEnabled);
		}

		public SaveValue Save(SaveDocument document)
		{
			return new SaveObject
			{
				[SaveTag.AudioEnabled] = AudioEnabled,
				[SaveTag.MusicEnabled] = MusicEnabled,
				[SaveTag.Quality] = QualitySettings.GetQualityLevel(),
				[SaveTag.InvertYAxis] = InvertYAxis,
				[SaveTag.UseTouchControl] = UseTouchControl,
				[SaveTag.HandRight] = HandRight,
				[SaveTag.TouchSensivity] = TouchSensivity
			};
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			if (reader == null)
				return;

			AudioEnabled = reader[SaveTag.AudioEnabled];
			MusicEnabled = reader[SaveTag.MusicEnabled];
			QualitySettings.SetQualityLevel(reader[SaveTag.Quality]);
			InvertYAxis = reader[SaveTag.InvertYAxis];
			UseTouchControl = reader[SaveTag.UseTouchControl];
			HandRight = reader[SaveTag.HandRight];
			TouchSensivity = reader[SaveTag.TouchSensivity];
		}
	}

	#endregion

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
