/*
 * Holds a weapon's parameter values and the arithmetic that upgrades use on them. Add returns a
 * new set with another summed in, which is how upgrade levels pile onto a cloned base.
 * DifferenceTo gives what one set adds to another, and DifferenceParam names the parameters that
 * are set in such a result. GetParamValue maps the Param enum onto the fields, and IsBetterThan
 * checks each one against a requirement through WeaponData.ParamIsEnough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace WeaponDatas {
	/// <summary>
	/// A weapon's parameter values, the copy that IParams.Clone gives.
	/// </summary>
	[Serializable]
	public class Params : IParams {
		/// <summary>
		/// A model for one named part of the weapon. GetPrefabForPart finds it by Name, and Add
		/// replaces it by Name.
		/// </summary>
		[Serializable]
		public class PartPrefab : IPartPrefab {
			[SerializeField] private string _name;
			[SerializeField] private GameObject _prefab;

			public string Name { get { return _name; } }
			public GameObject Prefab { get { return _prefab; } }
			public string PrefabName { get { return _prefab ? _prefab.name : null; } }
		}

		/// <summary>
		/// These are the parameters that DifferenceParam and IsBetterThan walk. NormalizedStability
		/// is left out, so those two never look at it, even though GetParamValue answers it.
		/// </summary>
		private static readonly Param[] Values = { Param.Level, Param.Range, Param.FireRate, Param.ShotCount, Param.Spread, Param.Silenced, Param.Damage,
			Param.HeadshotDamageBonus, Param.Stability, Param.ClipSize, Param.ReloadTime, Param.MaxZoom, Param.ZoomLevels };

		[SerializeField] private int _level;
		[SerializeField] private float _range;
		[SerializeField] private float _fireRate;
		[SerializeField] private int _shotCount;
		[SerializeField] private float _spread;
		[SerializeField] private bool _silenced;
		[SerializeField] private float _damage;
		[SerializeField] private float _headshotDamageBonus;
		[SerializeField] private float _stability;
		[SerializeField] private int _clipSize;
		[SerializeField] private float _reloadTime;
		[SerializeField] private float _maxZoom;
		[SerializeField] private int _zoomLevels;
		[SerializeField] private List<PartPrefab> _partPrefabs = new List<PartPrefab>();

		public int Level { get { return _level; } set { _level = value; } }
		public float Range { get { return _range; } set { _range = value; } }
		public float FireRate { get { return _fireRate; } set { _fireRate = value; } }
		public int ShotCount { get { return _shotCount; } set { _shotCount = value; } }
		public float Spread { get { return _spread; } set { _spread = value; } }
		public bool Silenced { get { return _silenced; } set { _silenced = value; } }
		public float Damage { get { return _damage; } set { _damage = value; } }
		public float HeadshotDamageBonus { get { return _headshotDamageBonus; } set { _headshotDamageBonus = value; } }
		public float Stability { get { return _stability; } set { _stability = value; } }
		public int ClipSize { get { return _clipSize; } set { _clipSize = value; } }
		public float ReloadTime { get { return _reloadTime; } set { _reloadTime = value; } }
		public float MaxZoom { get { return _maxZoom; } set { _maxZoom = value; } }
		public int ZoomLevels { get { return _zoomLevels; } set { _zoomLevels = value; } }

		public double ExpDamage { get { return DamageOutput(false, false); } }

		public float NormalizedStability { get { return Mathf.Clamp01(_stability); } }

		public IEnumerable<IPartPrefab> PartPrefabs { get { return _partPrefabs.Cast<IPartPrefab>(); } }

		/// <summary>
		/// The damage of one shot, all its pellets, with the headshot bonus on a headshot.
		/// </summary>
		public double DamageOutput(bool isHeadshot, bool isWorldOps) {
			// A shot count of 0 still counts as one pellet. For example, damage 10, 8 pellets and
			// a bonus of 0.5 give 80 for a body shot, or 10 × 8 × 1.5 = 120 on a headshot.
			return (double)_damage * Math.Max(_shotCount, 1) * (isHeadshot ? 1 + _headshotDamageBonus : 1);
		}

		/// <summary>
		/// Zoom levels step evenly from no zoom up to MaxZoom.
		/// </summary>
		public float GetZoom(int level) {
			// For example, MaxZoom 4 with 4 zoom levels gives 1, 2, 3 and 4 at levels 0 to 3. With
			// 0 or 1 zoom levels, every level gives MaxZoom.
			return _zoomLevels <= 1 ? _maxZoom : Mathf.Lerp(1, _maxZoom, level / (float)(_zoomLevels - 1));
		}

		public GameObject GetPrefabForPart(string partName) {
			// Gives the first prefab listed under that part name, or null when there is none.
			var part = _partPrefabs.FirstOrDefault(p => p.Name == partName);
			return part != null ? part.Prefab : null;
		}

		public object GetParamValue(Param p) {
			switch (p) {
				case Param.Level: return _level;
				case Param.Range: return _range;
				case Param.FireRate: return _fireRate;
				case Param.ShotCount: return _shotCount;
				case Param.Spread: return _spread;
				case Param.Silenced: return _silenced;
				case Param.Damage: return _damage;
				case Param.HeadshotDamageBonus: return _headshotDamageBonus;
				case Param.Stability: return _stability;
				case Param.NormalizedStability: return NormalizedStability;
				case Param.ClipSize: return _clipSize;
				case Param.ReloadTime: return _reloadTime;
				case Param.MaxZoom: return _maxZoom;
				case Param.ZoomLevels: return _zoomLevels;
				// Any Param not named above yields the part prefab sequence, which is not
				// IComparable. IsBetterThan and DifferenceParam ask only for members of Values.
				default: return PartPrefabs;
			}
		}

		/// <summary>
		/// What p adds to these values: each value of p less this one's; Silenced where the two differ.
		/// </summary>
		public IParams DifferenceTo(IParams p) {
			// Silenced comes out true where the two differ, and the result keeps no part prefabs.
			// For example, a reload time of 2.0 here and 1.5 in p gives -0.5.
			return new Params {
				_level = p.Level - _level, _range = p.Range - _range, _fireRate = p.FireRate - _fireRate, _shotCount = p.ShotCount - _shotCount,
				_spread = p.Spread - _spread, _silenced = p.Silenced != _silenced, _damage = p.Damage - _damage,
				_headshotDamageBonus = p.HeadshotDamageBonus - _headshotDamageBonus, _stability = p.Stability - _stability,
				_clipSize = p.ClipSize - _clipSize, _reloadTime = p.ReloadTime - _reloadTime, _maxZoom = p.MaxZoom - _maxZoom,
				_zoomLevels = p.ZoomLevels - _zoomLevels
			};
		}

		/// <summary>
		/// p's values where they differ from these, none where they are the same.
		/// </summary>
		public IParams XOR(IParams p) {
			var result = p.Clone();
			foreach (var field in typeof(Params).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) {
				// Only value-type fields (the numbers and Silenced) are reset to their default
				// where the two are equal. The part prefab list is a reference and stays as p's
				// copy.
				if (field.FieldType.IsValueType && Equals(field.GetValue(this), field.GetValue(result))) {
					field.SetValue(result, Activator.CreateInstance(field.FieldType));
				}
			}
			return result;
		}

		/// <summary>
		/// The parameters that have a value.
		/// </summary>
		public List<Param> DifferenceParam() {
			// A value counts when it differs from its type's default (0 or false). On a
			// DifferenceTo result this lists what changed, for example just Damage for a level
			// that adds only damage.
			return Values.Where(v => !Equals(GetParamValue(v), Activator.CreateInstance(GetParamValue(v).GetType()))).ToList();
		}

		/// <summary>
		/// True when each parameter is enough for p's.
		/// </summary>
		public bool IsBetterThan(IParams p) {
			// ParamIsEnough treats a zero in p as always met, so a requirement needs to set only
			// the parameters it checks.
			return Values.All(v => WeaponData.ParamIsEnough(v, (IComparable)GetParamValue(v), (IComparable)p.GetParamValue(v)));
		}

		public Params Clone() {
			var clone = (Params)MemberwiseClone();
			// MemberwiseClone shares the list, so it is copied here; the clone's list can then
			// change apart from this one's. The PartPrefab entries themselves stay shared.
			clone._partPrefabs = new List<PartPrefab>(_partPrefabs);
			return clone;
		}

		/// <summary>
		/// These values with p's added: silenced when either is; p's part prefabs in place of those of
		/// the same part.
		/// </summary>
		public Params Add(IParams p) {
			// A level lowers a value by holding a negative one: a reload time of 2.0 plus -0.3
			// gives 1.7. This set's prefabs stay only for parts that p has no prefab for, and then
			// p's prefabs follow.
			return new Params {
				_level = _level + p.Level, _range = _range + p.Range, _fireRate = _fireRate + p.FireRate, _shotCount = _shotCount + p.ShotCount,
				_spread = _spread + p.Spread, _silenced = _silenced || p.Silenced, _damage = _damage + p.Damage,
				_headshotDamageBonus = _headshotDamageBonus + p.HeadshotDamageBonus, _stability = _stability + p.Stability,
				_clipSize = _clipSize + p.ClipSize, _reloadTime = _reloadTime + p.ReloadTime, _maxZoom = _maxZoom + p.MaxZoom,
				_zoomLevels = _zoomLevels + p.ZoomLevels,
				_partPrefabs = _partPrefabs.Where(part => p.GetPrefabForPart(part.Name) == null).Concat(p.PartPrefabs.Cast<PartPrefab>()).ToList()
			};
		}
	}
}
