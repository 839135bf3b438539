using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A region of the map: its levels by kind, unlocked once the region before has all its normal levels
/// completed, and the kind of level the player has chosen in it.
/// </summary>
public class RegionData : ScriptableObject
{
	/// <summary>
	/// A region's levels of one kind in order: in an unlocked region a level is unlocked when it is the
	/// first or the one before it is completed.
	/// </summary>
	public class LevelList : IEnumerable<LevelData>
	{
		private readonly RegionData _region;
		private readonly List<LevelData> _levels;

		public LevelList(RegionData region, List<LevelData> levels)
		{
			_region = region;
			_levels = levels;
			for (int i = 0; i < levels.Count; i++)
			{
				levels[i].Region = region;
				levels[i].Number = i;
			}
		}

		public LevelData this[int index]
		{
			get { return _levels[index]; }
		}

		public int Count
		{
			get { return _levels.Count; }
		}

		/// <summary>
		/// The highest unlocked level; none in a locked region.
		/// </summary>
		public LevelData Top
		{
			get { return _levels.LastOrDefault(IsUnlocked); }
		}

		public bool IsAllCompleted
		{
			get { return _levels.All(l => l.IsCompleted); }
		}

		public IEnumerable<LevelData> UnlockedAndCompleted
		{
			get { return _levels.Where(l => l.IsCompleted || IsUnlocked(l)); }
		}

		private bool IsUnlocked(LevelData level)
		{
			return _region.IsUnlocked && (level.Number == 0 || _levels[level.Number - 1].IsCompleted);
		}

		public IEnumerator<LevelData> GetEnumerator()
		{
			return _levels.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	[SerializeField]
	private string _title;
	[SerializeField]
	private Texture _regionPreviewPortrait;
	[SerializeField]
	private List<LevelData> _normalLevelsData = new List<LevelData>();
	[SerializeField]
	private List<LevelData> _specialLevelsData = new List<LevelData>();
	[SerializeField]
	private List<LevelData> _repetitionLevelsData = new List<LevelData>();

	private LevelList _normalLevels;
	private LevelList _specialLevels;
	private LevelList _repetitionLevels;
	private LevelData.Type? _selectedLevelType;
	private int _selectedRepetitionIndex;

	private void OnEnable()
	{
		_normalLevels = new LevelList(this, _normalLevelsData);
		_specialLevels = new LevelList(this, _specialLevelsData);
		_repetitionLevels = new LevelList(this, _repetitionLevelsData);
	}

	public string Title
	{
		get { return Localization.Get(_title); }
	}

	/// <summary>
	/// The region's place on the map, from 0.
	/// </summary>
	public int Number { get; internal set; }

	internal RegionData Previous { get; set; }

	public Texture RegionPreviewPortrait
	{
		get { return _regionPreviewPortrait; }
	}

	public bool IsUnlocked
	{
		get { return Previous == null || Previous.NormalLevels.IsAllCompleted; }
	}

	public List<LevelData> NormalLevelsData
	{
		get { return _normalLevelsData; }
	}

	public LevelList NormalLevels
	{
		get { return _normalLevels; }
	}

	public LevelList SpecialLevels
	{
		get { return _specialLevels; }
	}

	public LevelList RepetitionLevels
	{
		get { return _repetitionLevels; }
	}

	internal IEnumerable<LevelData> Levels
	{
		get { return _normalLevels.Concat(_specialLevels).Concat(_repetitionLevels); }
	}

	/// <summary>
	/// The kind of level chosen in this region; none reads as normal.
	/// </summary>
	public LevelData.Type? SelectedLevelType
	{
		get { return _selectedLevelType; }
		set
		{
			if (_selectedLevelType != value)
			{
				_selectedLevelType = value;
				App.RaiseSelectedLevelChanged();
			}
		}
	}

	public int SelectedRepetitionIndex
	{
		get { return _selectedRepetitionIndex; }
		set
		{
			if (_selectedRepetitionIndex != value)
			{
				_selectedRepetitionIndex = value;
				App.RaiseSelectedLevelChanged();
			}
		}
	}

	public bool HasType(LevelData.Type type, int repetitionIndex)
	{
		switch (type)
		{
			case LevelData.Type.Normal:
				return _normalLevels.Count > 0;
			case LevelData.Type.Special:
				return _specialLevels.Count > 0;
			case LevelData.Type.Repetition:
				return repetitionIndex < _repetitionLevels.Count;
		}
		return false;
	}
}

/// <summary>
/// A region that RegionForTier may not find reads as not valid.
/// </summary>
public static class RegionDataExtensions
{
	extension(RegionData region)
	{
		public bool IsValid
		{
			get { return region != null; }
		}
	}
}
