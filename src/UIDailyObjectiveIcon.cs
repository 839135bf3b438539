/*
 * Refreshes a daily objective icon: UpdateUI makes the button clickable only while daily
 * objectives are enabled, and shows a badge with the completed count.
 */
using UnityEngine;
using UnityEngine.UI;
using TelneDor.Ads;
using TelneDor.Core;
using Sniper;

public class UIDailyObjectiveIcon : MonoBehaviour
{
    [SerializeField]
    private GameObject _markGroup;

    [SerializeField]
    private Text _markCountLabel;

	[SerializeField]
	private Button _button;
		
	public void UpdateUI()
    {
        var enable = App.DailyObjectives.Enabled;
        SetEnable(enable);
		
		var count = App.DailyObjectives.GetCompletedObjectivesCount();
		// The badge needs both conditions, so 3 completed objectives show no badge while
		// objectives are disabled.
		if (enable && count > 0)
        {
            _markGroup.SetActive(true);
            _markCountLabel.text = count.ToString();
        }
        else
        {
            _markGroup.SetActive(false);
        }

    }

    private void SetEnable(bool enable)
	{
		_button.interactable = enable;
	}
	
}
