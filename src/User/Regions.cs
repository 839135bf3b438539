using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TelneDor.Core;
using UnityEngine;

namespace User
{
	/// <summary>
	/// The map's regions in order, the assets under Resources/Regions, and the one selected; the levels'
	/// wins and the selection are saved.
	/// </summary>
	public class Regions : IEnumerable<RegionData>, ISaveable
	{
		private enum SaveTag
		{
			Selected,
			Wins,
			LevelTypes,
			RepetitionIndexes
		}

		private const string RegionsPath = "Regions";

		private readonly RegionData[] _regions;
		private RegionData _selected;
		private RegionData _top;

		public event Action<RegionData, RegionData> SelectedRegionChanged;
		public event Action<RegionData> RegionUnlocked;

		public Regions()
		{
			_regions = Resources.LoadAll<RegionData>(RegionsPath);
			for (int i = 0; i < _regions.Length; i++)
			{
				_regions[i].Number = i;
				_regions[i].Previous = i > 0 ? _regions[i - 1] : null;
				foreach (var level in _regions[i].Levels)
				{
					level.WinsChanged = OnWinsChanged;
				}
			}
			_selected = _regions[0];
			_top = Top;
		}

		public int Count
		{
			get { return _regions.Length; }
		}

		public RegionData this[int index]
		{
			get { return _regions[index]; }
		}

		/// <summary>
		/// The highest unlocked region.
		/// </summary>
		public RegionData Top
		{
			get { return _regions.Last(r => r.IsUnlocked); }
		}

		/// <summary>
		/// Raises SelectedRegionChanged with the new region, then the old one.
		/// </summary>
		public RegionData Selected
		{
			get { return _selected; }
			set
			{
				if (_selected == value)
					return;

				var old = _selected;
				_selected = value;
				if (SelectedRegionChanged != null)
				{
					SelectedRegionChanged(value, old);
				}
				App.RaiseSelectedLevelChanged();
			}
		}

		/// <summary>
		/// The selected region's levels of its selected kind.
		/// </summary>
		public RegionData.LevelList SelectedLevelList
		{
			get
			{
				switch (_selected.SelectedLevelType)
				{
					case LevelData.Type.Special:
						return _selected.SpecialLevels;
					case LevelData.Type.Repetition:
						return _selected.RepetitionLevels;
				}
				return _selected.NormalLevels;
			}
		}

		/// <summary>
		/// The chosen repetition by its index, else the highest unlocked level of the selected kind.
		/// </summary>
		public LevelData SelectedLevel
		{
			get
			{
				if (_selected.SelectedLevelType == LevelData.Type.Repetition)
					return _selected.RepetitionLevels.ElementAtOrDefault(_selected.SelectedRepetitionIndex);
				return SelectedLevelList.Top;
			}
		}

		/// <summary>
		/// The region where the weapons of the tier are first used; none past the last region.
		/// </summary>
		public RegionData RegionForTier(int tier)
		{
			return _regions.ElementAtOrDefault(tier - 1);
		}

		private void OnWinsChanged(LevelData level)
		{
			var top = Top;
			if (top.Number > _top.Number && RegionUnlocked != null)
			{
				RegionUnlocked(top);
			}
			_top = top;
		}

		public IEnumerator<RegionData> GetEnumerator()
		{
			return ((IEnumerable<RegionData>)_regions).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#region Implementation of ISaveable

		public SaveValue Save(SaveDocument document)
		{
			var wins = new SaveObject();
			var types = new SaveObject();
			var repetitions = new SaveObject();
			foreach (var region in _regions)
			{
				foreach (var level in region.Levels)
				{
					wins[level.name] = level.NumberOfWins;
				}
				if (region.SelectedLevelType != null)
				{
					types[region.name] = (int)region.SelectedLevelType;
				}
				repetitions[region.name] = region.SelectedRepetitionIndex;
			}
			return new SaveObject
			{
				[SaveTag.Selected] = _selected.Number,
				[SaveTag.Wins] = wins,
				[SaveTag.LevelTypes] = types,
				[SaveTag.RepetitionIndexes] = repetitions
			};
		}

		public void Load(SaveValue saveValue, SaveDocument document)
		{
			var reader = saveValue as SaveObject;
			if (reader == null)
				return;

			var wins = (SaveObject)reader[SaveTag.Wins];
			var types = (SaveObject)reader[SaveTag.LevelTypes];
			var repetitions = (SaveObject)reader[SaveTag.RepetitionIndexes];
			foreach (var region in _regions)
			{
				foreach (var level in region.Levels)
				{
					level.NumberOfWins = wins[level.name];
				}
				var type = types[region.name];
				region.SelectedLevelType = type != null ? (LevelData.Type)(int)type : (LevelData.Type?)null;
				region.SelectedRepetitionIndex = repetitions[region.name];
			}
			Selected = _regions[(int)reader[SaveTag.Selected]];
		}

		#endregion
	}
}
