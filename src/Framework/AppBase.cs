using System;
using System.IO;
using TelneDor.Core;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Framework
{
	/// <summary>
	/// The game's hub: loads the save, opens the menus scene and raises MenusLoaded once it is loaded,
	/// and writes the save on SaveGame and on quit.
	/// </summary>
	public abstract class AppBase<T> : AutoLoadSingleton<T> where T : AppBase<T>
	{
		public enum AppState
		{
			Loading,
			Menus,
			Level
		}

		public const string MenusSceneName = "Menus";
		public const string SaveFileName = "save.json";

		public static event Action MenusLoaded;
		public static event Action<string, int> LevelLoaded;

		public static AppState State { get; private set; }

		private SaveDocument _document;

		protected SaveDocument Document
		{
			get { return _document; }
		}

		protected virtual void Awake()
		{
			DontDestroyOnLoad(gameObject);
			State = AppState.Loading;
			_document = new SaveDocument(Path.Combine(Application.persistentDataPath, SaveFileName));
			_document.Load();
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		protected virtual void Start()
		{
			SceneManager.LoadScene(MenusSceneName);
		}

		protected virtual void OnDestroy()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (scene.name == MenusSceneName)
			{
				State = AppState.Menus;
				Debug.Log("App: menus loaded");
				if (MenusLoaded != null)
				{
					MenusLoaded();
				}
			}
		}

		public static void SaveGame()
		{
			if (Singleton<T>.IsVaild)
			{
				Singleton<T>.Instance._document.Save();
			}
		}

		private void OnApplicationQuit()
		{
			_document.Save();
		}

		/// <summary>
		/// Quits the application, writing the save first when asked: a quit on a device may end
		/// the process before OnApplicationQuit.
		/// </summary>
		public static void Quit(bool saveGame)
		{
			if (saveGame)
			{
				SaveGame();
			}
			Application.Quit();
		}
	}
}
