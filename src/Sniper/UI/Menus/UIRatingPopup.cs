/*
 * Star rating popup: picking stars shows either a rate or a write button depending on AppRater's
 * threshold, and rating forwards the chosen count to AppRater.
 */
using TelneDor.Menu;
using TelneDor.Misc;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus {
  public class UIRatingPopup : UIPopupWindow, IRatingPopup {
    [SerializeField]
    private GameObject[] _stars;
    [SerializeField]
    private GameObject _buttonParent;
    [SerializeField]
    private GameObject _btnRate;
    [SerializeField]
    private GameObject _btnWrite;

    private int _selectedStarNum;

    public void OnClose() {
      App.MenuMusic.PlayBackButtonClip();
      Dismiss();
    }

    public void OnStarClicked(GameObject star) {
      if (_stars.Length < 1) {
        return;
      }
      int starNum = 0;
      // The star object's name holds its count, so clicking "3" lights stars 0 to 2; non-numeric
      // names are ignored.
      if (int.TryParse(star.name, out starNum)) {
        OnStarChanged(starNum);

        for (int i = 0; i < _stars.Length; i++) {
          _stars[i].SetActiveFast(i < starNum);
        }
      }
    }

    public void OnRateClicked() {
      AppRater.GoRating(_selectedStarNum);
      Dismiss();
    }

    private void OnStarChanged(int starNum) {
      if (starNum == _selectedStarNum) return;
      _selectedStarNum = starNum;
      _buttonParent.SetActiveFast(true);
      // Counts at or above the threshold show the rate button, and lower counts show the write
      // button.
      _btnRate.SetActiveFast(_selectedStarNum >= AppRater.NumberOfStarToAcceptReview);
      _btnWrite.SetActiveFast(_selectedStarNum < AppRater.NumberOfStarToAcceptReview);
    }
  }
}
