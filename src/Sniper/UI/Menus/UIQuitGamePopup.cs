/*
 * Plays the back-button sound, then quits the application when quit is clicked.
 */
using TelneDor.Menu;

namespace Sniper.UI.Menus
{
  public class UIQuitGamePopup : UIPopupWindow
  {
    public void OnQuitClick()
    {
      App.MenuMusic.PlayBackButtonClip();
      App.Quit(true);
    }
  }
}
