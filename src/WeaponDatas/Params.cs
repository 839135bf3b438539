/*
 * Defines weapon data shapes: a category enum, and the IParams stat set with damage, zoom, part
 * prefab lookup and comparison helpers. It also defines a Param enum that names stats so
 * GetParamValue can read one by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace WeaponDatas {
	[System.Serializable] public enum Category
	{
		None,
		SniperRifle,
		AssaultRifle,
		Shotgun,
		Pistol
	}

	public interface IParams {
		int Level { get; set; }
		float Range { get; set; }
		float FireRate { get; set; }
		int ShotCount { get; set; }
		float Spread { get; set; }
		bool Silenced { get; set; }
		float Damage { get; set; }
		double ExpDamage { get; }
		float HeadshotDamageBonus { get; set; }
		float Stability { get; set; }
		float NormalizedStability { get; }

		int ClipSize { get; set; }
		float ReloadTime { get; set; }

		float MaxZoom { get; set; }
		int ZoomLevels { get; set; }

		IEnumerable<IPartPrefab> PartPrefabs { get; }

		double DamageOutput(bool isHeadshot, bool isWorldOps);
		float GetZoom(int level);
		GameObject GetPrefabForPart(string partName);
		/// <summary>
		/// Returns object because stats differ in type, such as bool for Silenced and int for
		/// ClipSize, so callers must cast.
		/// </summary>
		object GetParamValue(Param p);
		IParams DifferenceTo(IParams p);
		IParams XOR(IParams p);
		List<Param> DifferenceParam();
		bool IsBetterThan(IParams p);
		Params Clone();
	}

	public interface IPartPrefab {
		string Name { get; }
		GameObject Prefab { get; }
		string PrefabName { get; }
	}

	/// <summary>
	/// Members take implicit values from zero, so inserting one mid-list shifts every later value.
	/// </summary>
	public enum Param {
		Level,
		Range,
		FireRate,
		Silenced,
		Damage,
		HeadshotDamageBonus,
		Stability,
		NormalizedStability,
		ClipSize,
		ReloadTime,
		MaxZoom,
		ZoomLevels,
		PartPrefabs,
		ShotCount,
		Spread
	}
}
