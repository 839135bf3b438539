using UnityEngine;

namespace TelneDor.Services.SocialNetworking
{
	/// <summary>
	/// A player on the social network: the local user or a friend.
	/// </summary>
	public interface IUser
	{
		string Id { get; }

		string Name { get; }

		Texture Picture { get; }
	}
}
