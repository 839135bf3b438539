/*
 * Represents one mission pin on a map and switches between its locked, normal and selected child
 * objects. SetSelected compares the pin's level type against the current selection, and for
 * repetition levels it also compares the index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TelneDor.Util;

namespace Sniper.UI.Menus
{
	public class UIMapMissionPin : MonoBehaviour
	{
		[SerializeField]
		private LevelData.Type _levelType;
		[SerializeField]
		private int _repetitionIndex;
		[SerializeField]
		private GameObject _lockedObject;
		[SerializeField]
		private GameObject _normalObject;
		[SerializeField]
		private GameObject _selectObject;
		[SerializeField]
		private Animator _effectAnimator;

		private bool _selected;
		private bool _locked;

		public LevelData.Type Type
		{
			get
			{
				return this._levelType;
			}
		}

		public int RepetitionIndex
		{
			get
			{
				return this._repetitionIndex;
			}
		}

		public bool Locked
		{
			get
			{
				return this._locked;
			}
			set
			{
				this._locked = value;
				// The swap is skipped unless both objects are assigned, though _locked is still
				// stored.
				if (this._lockedObject && this._normalObject)
				{
					this._lockedObject.SetActiveFast(value);
					this._normalObject.SetActiveFast(!value);
				}
			}
		}

		public bool Selected
		{
			get
			{
				return this._selected;
			}
			set
			{
				this._selected = value;
				// Both Selected and Locked set _normalObject, so whichever runs last decides its
				// state.
				this._normalObject.SetActiveFast(!value);
				this._selectObject.SetActiveFast(value);
				if (this._effectAnimator)
				{
					_effectAnimator.enabled = value;
				}
			}
		}

		public void SetSelected(LevelData.Type? selectedType, int repetitionIndex)
		{
			// A null type leaves the selection as it is.
			if (selectedType != null)
			{
				if (selectedType != LevelData.Type.Repetition)
				{
					this.Selected = (this.Type == selectedType);
				}
				else
				{
					// Repetition pins also need a matching index: a pin with index 2 stays
					// unselected when index 1 is chosen.
					this.Selected = (this.Type == selectedType && this.RepetitionIndex == repetitionIndex);
				}
			}
		}

		public void SetLocked(bool locked)
		{
			this.Locked = locked;
		}

		private void Awake()
		{
		}
	}
}
