using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus.Mission
{
	/// <summary>
	/// A mission mode's pin. Type and lock are set only in the inspector; it shows whether it is
	/// selected, the energy and the selected region.
	/// </summary>
	public class UIMainMissionTypePin : MonoBehaviour
	{
		[SerializeField]
		private TaskType _nowType;
		[SerializeField]
		private bool _locked;
		[SerializeField]
		private GameObject _selectObject;
		[SerializeField]
		private GameObject _lockedObject;
		[SerializeField]
		private Text _energyLabel;
		[SerializeField]
		private Text _regionTitleLabel;

		public TaskType NowType
		{
			get { return _nowType; }
		}

		public bool Locked
		{
			get { return _locked; }
		}

		public void SetSelect(TaskType type)
		{
			_selectObject.SetActiveFast(type == _nowType);
		}

		public void SetValue(int energy, int maxEnergy, string regionTitle, bool locked)
		{
			if (_energyLabel)
				_energyLabel.text = energy + "/" + maxEnergy;
			if (_regionTitleLabel)
				_regionTitleLabel.text = regionTitle;
			_lockedObject.SetActiveFast(locked);
		}
	}
}
