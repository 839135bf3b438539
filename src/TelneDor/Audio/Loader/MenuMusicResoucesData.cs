/*
 * Holds the menu music and the interface sound clips as an asset made from the asset menu. The
 * inspector fills each serialized slot, and the menus read them through the getters. No setters
 * are exposed, so code cannot replace a slot.
 */
using Framework;
using UnityEngine;

namespace TelneDor.Audio.Loader
{
	/// <summary>
	/// The menus' music and interface sounds.
	/// </summary>
	[CreateAssetMenu(menuName = "TelneDor/Audio/Menu Music Resources")]
	public class MenuMusicResoucesData : ScriptableObject
	{
		/// <summary>
		/// Each slot starts as a new AudioClipInfo, so a newly created asset already holds an entry
		/// in every slot before the inspector sets it.
		/// </summary>
		[SerializeField]
		private AudioClipInfo _menuMusic = new AudioClipInfo();
		[SerializeField]
		private AudioClipInfo _buttonPressClip = new AudioClipInfo();
		[SerializeField]
		private AudioClipInfo _changeLevelClip = new AudioClipInfo();
		[SerializeField]
		private AudioClipInfo _changeRegionClip = new AudioClipInfo();
		[SerializeField]
		private AudioClipInfo _menuMissionStartClip = new AudioClipInfo();
		[SerializeField]
		private AudioClipInfo _getRewardClip = new AudioClipInfo();
		[SerializeField]
		private AudioClipInfo _openOptionsClip = new AudioClipInfo();
		[SerializeField]
		private AudioClipInfo _equipWeaponClip = new AudioClipInfo();
		[SerializeField]
		private AudioClipInfo _wheelRoClip = new AudioClipInfo();

		/// <summary>
		/// Getters only: the slots are set in the inspector asset and cannot be swapped from code.
		/// </summary>
		public AudioClipInfo MenuMusic { get { return _menuMusic; } }
		public AudioClipInfo ButtonPressClip { get { return _buttonPressClip; } }
		public AudioClipInfo ChangeLevelClip { get { return _changeLevelClip; } }
		public AudioClipInfo ChangeRegionClip { get { return _changeRegionClip; } }
		public AudioClipInfo MenuMissionStartClip { get { return _menuMissionStartClip; } }
		public AudioClipInfo GetRewardClip { get { return _getRewardClip; } }
		public AudioClipInfo OpenOptionsClip { get { return _openOptionsClip; } }
		public AudioClipInfo EquipWeaponClip { get { return _equipWeaponClip; } }
		public AudioClipInfo WheelRoClip { get { return _wheelRoClip; } }
	}
}
