using System;
using System.Collections;
using System.IO;
using System.Linq;
using Framework;
using Player.Mod;
using Sniper.UI.Menus;
using Store.Offer;
using Store.Offer.StartupBanner;
using Store.PiggyBank;
using TelneDor.Audio.Loader;
using TelneDor.Core;
using TelneDor.Network;
using TelneDor.Services;
using TelneDor.Services.AdsModule;
using TelneDor.Services.Analystics;
using TelneDor.Services.SocialNetworking;
using TelneDor.Services.Promotion;
using TelneDor.Services.Wheel;
using UnityEngine;
using User;
using WeaponDatas;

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
	private UserProfile _user;

	public string UserId { get; private set; }

	public static UserProfile User
	{
		get { return Instance._user; }
	}

	public static UIMenuMusic MenuMusic
	{
		get { return Instance._menuMusic; }
	}

	protected override void Awake()
	{
		base.Awake();
		Document.Add("App", this);
		_user = new UserProfile();
		Document.Add("User", _user);
		CreateSocial();
		CreateSettings();
		gameObject.AddComponent<AnalysticManager>();
		_menuMusic = gameObject.AddComponent<UIMenuMusic>();
		_menuMusic.SetData(Resources.Load<MenuMusicResoucesData>(MenuMusicDataPath));
		CreateModManager();
		CreateAds();
		CreateStore();
		gameObject.AddComponent<Crosspromotion>();
		CreateOffers();
		CreateDailyBonus();
		if (string.IsNullOrEmpty(UserId))
		{
			UserId = Guid.NewGuid().ToString("N");
			Debug.Log("App: new user " + UserId);
		}
		else
		{
			Debug.Log("App: user " + UserId + " loaded from the save");
		}
		_networkUser = new NetworkUser(UserId);
		Document.Add("NetworkUser", _networkUser);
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

	#region Mods

	private ModManager _modManager;

	public static ModManager ModManager
	{
		get { return Instance._modManager; }
	}

	private void CreateModManager()
	{
		_modManager = gameObject.AddComponent<ModManager>();
		Document.Add("Mods", _modManager);
	}

	#endregion

	#region Levels

	/// <summary>
	/// Raised when the selected region, or its kind of level or repetition, changes.
	/// </summary>
	public static Action OnSelectedLevelChanged;

	private long _softCurrencyRewardsMultipler = 1;

	public static LevelData SelectedLevel
	{
		get { return User.Regions.SelectedLevel; }
	}

	/// <summary>
	/// What a mission's coin reward is multiplied by.
	/// </summary>
	public static long SoftCurrencyRewardsMultipler
	{
		get { return Instance._softCurrencyRewardsMultipler; }
		set { Instance._softCurrencyRewardsMultipler = value; }
	}

	protected override int LoadedLevelNumber
	{
		get { return SelectedLevel != null ? SelectedLevel.Number : -1; }
	}

	internal static void RaiseSelectedLevelChanged()
	{
		if (OnSelectedLevelChanged != null)
		{
			OnSelectedLevelChanged();
		}
	}

	private void Update()
	{
		_user.TotalPlayingTime += TimeSpan.FromSeconds(Time.unscaledDeltaTime);
	}

	#endregion

	#region Social

	private FacebookGiftsManager _facebookGiftsManager;
	private NetworkUser _networkUser;

	public static FacebookGiftsManager FacebookGiftsManager
	{
		get { return Instance._facebookGiftsManager; }
	}

	public static NetworkUser NetworkUser
	{
		get { return Instance._networkUser; }
	}

	/// <summary>
	/// Made before the Facebook service, which hands the friends' requests of a resumed session on to
	/// the gifts manager.
	/// </summary>
	private void CreateSocial()
	{
		_facebookGiftsManager = new FacebookGiftsManager();
		Document.Add("FacebookGifts", _facebookGiftsManager);
		Document.Add("CustomPrefs", new CustomPrefs());
	}

	#endregion

	#region Ads

	private const string NativeBannerAdDataPath = "NativeBannerAd";

	private Ads.Control _ads;
	private AudienceNetworkNativeBannerProvider _nativeBannerAd;

	public static Ads.Control Ads
	{
		get { return Instance._ads; }
	}

	public static AudienceNetworkNativeBannerProvider NativeBannerAd
	{
		get { return Instance._nativeBannerAd; }
	}

	/// <summary>
	/// The ads' state is saved with the game; the native banners' placements are set as in App's prefab.
	/// </summary>
	private void CreateAds()
	{
		_ads = gameObject.AddComponent<Ads.Control>();
		Document.Add("Ads", _ads);
		TelneDor.Services.Ads.Initialize();
		_nativeBannerAd = gameObject.AddComponent<AudienceNetworkNativeBannerProvider>();
		JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(NativeBannerAdDataPath).text, _nativeBannerAd);
	}

	#endregion

	#region Store

	private Store.Store _store;
	private PiggyBankIndicator _piggyBankIndicator;
	private StartupBanners _startupBanners;

	public static Store.Store Store
	{
		get { return Instance._store; }
	}

	public static PiggyBankIndicator PiggyBankIndicator
	{
		get { return Instance._piggyBankIndicator; }
	}

	public static StartupBanners StartupBanners
	{
		get { return Instance._startupBanners; }
	}

	private void CreateStore()
	{
		_store = new Store.Store();
		Document.Add("Store", _store);
		_store.ItemBought += (item, quantity, currency) => _ads.PayingUser |= currency == global::Store.Currency.Iap;
		_piggyBankIndicator = gameObject.AddComponent<PiggyBankIndicator>();
		Document.Add("PiggyBank", _piggyBankIndicator);
		_startupBanners = new StartupBanners();
	}

	#endregion

	#region Weapons

	private Offers _offers;

	public static Offers Offers
	{
		get { return Instance._offers; }
	}

	/// <summary>
	/// While on, a weapon shows whether its tier reaches the progress level it is used in.
	/// </summary>
	public static bool BlockUseWeaponTiers { get; set; } = true;

	/// <summary>
	/// While on, a weapon above the player's tier is sold for hard currency only.
	/// </summary>
	public static bool BlockBuyWeaponTiers { get; set; } = true;

	/// <summary>
	/// The weapon info panels' shared choice of view.
	/// </summary>
	public bool RecommendSliderType { get; set; }

	/// <summary>
	/// The weapon sales; the pending orders read from the save learn their weapon parts, so the badges
	/// of delivered upgrades show from the start; the startup banner at each start of the menus.
	/// </summary>
	private void CreateOffers()
	{
		_offers = new Offers();
		foreach (var part in _user.Inventory.OfType<WeaponData>().SelectMany(w => w.UpgradableParts))
		{
			_store.GetPendingOrderForItem(part);
		}
		MenusLoaded += _startupBanners.ShowStartupBanner;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		MenusLoaded -= _startupBanners.ShowStartupBanner;
	}

	#endregion

	#region Daily bonus and wheel

	private DailyBonus _dailyBonus;

	public static DailyBonus DailyBonus
	{
		get { return Instance._dailyBonus; }
	}

	private void CreateDailyBonus()
	{
		_dailyBonus = new DailyBonus();
		Document.Add("DailyBonus", _dailyBonus);
		Document.Add("Wheel", gameObject.AddComponent<WheelManager>());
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
