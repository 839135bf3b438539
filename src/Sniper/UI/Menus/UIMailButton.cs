/*
 * Shows a mark on the mail button while the gift manager reports pending requests, and opens the
 * mail screen when the button is clicked. The subscription and the click listener are added in
 * OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using TelneDor.Util;
using TelneDor.Menu;

namespace Sniper.UI.Menus
{
	public class UIMailButton : MonoBehaviour
	{
		[SerializeField]
		private GameObject mark;
		[SerializeField]
		private UIControl control;
		[SerializeField]
		private UIScreen mailScreen;
		[SerializeField]
		private Button mailButton;

		void Awake() {
			// Falls back to the Button on the same object when none is assigned.
			if (mailButton == null) {
				mailButton = GetComponent<Button> ();
			}
		}

		void OnEnable()
		{
			App.FacebookGiftsManager.RequestsUpdated += OnGiftUpdated;
			mailButton.onClick.AddListener (OnMailClick);
            UpdateUI();
		}

		void OnDisable()
		{
			if (App.IsVaild) {
				App.FacebookGiftsManager.RequestsUpdated -= OnGiftUpdated;
			}
			mailButton.onClick.RemoveListener (OnMailClick);
		}

		private void UpdateUI()
		{
			mark.SetActiveFast (App.FacebookGiftsManager.TotalRequestCount > 0);
		}

		private void OnMailClick()
		{
			// Missing references only log an error.
			if (control == null || mailScreen == null) {
				Debug.LogError("UIMailButton miss control or mail screen");
				return;
			}
			control.ShowScreen (mailScreen);
		}

		private void OnGiftUpdated()
		{
			UpdateUI ();
		}
	}
}
