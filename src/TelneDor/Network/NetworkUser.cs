using System;
using Sniper.Server;
using TelneDor.Core;

namespace TelneDor.Network
{
	/// <summary>
	/// The player on the game's server: the name that others see, and whether the server has registered it.
	/// </summary>
	public class NetworkUser : ISaveable
	{
		private enum SaveTag
		{
			UserName,
			Registered
		}

		private readonly string _userId;

		/// <summary>
		/// Raised with (success, serverError) once the server answers RegisterPlayer.
		/// </summary>
		public event Action<bool, bool> UserRegiestered;

		public NetworkUser(string userId)
		{
			_userId = userId;
			UserName = "Sniper" + userId.Substring(0, 6).ToUpperInvariant();
		}

		public string UserName { get; private set; }

		public bool Registered { get; private set; }

		public void RegisterPlayer()
		{
			GameServer.RegisterPlayer(_userId, UserName, (success, serverError) =>
			{
				Registered = success;
				if (UserRegiestered != null)
				{
					UserRegiestered(success, serverError);
				}
			});
		}

		#region Implementation of ISaveable

		public SaveValue Save(SaveDocument document)
		{
			return new SaveObject
			{
				[SaveTag.UserName] = new SaveString(UserName),
				[SaveTag.Registered] = Registered
			};
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			if (reader == null)
				return;

			UserName = reader[SaveTag.UserName];
			Registered = reader[SaveTag.Registered];
		}

		#endregion
	}
}
