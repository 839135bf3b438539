/*
 * Opens a wheel screen when the button is clicked, and keeps an options badge showing the current
 * spin count. While the object is enabled it listens to the wheel manager's spin-change event. It
 * subscribes only if the manager singleton is valid at that moment.
 */
using UnityEngine;
using UnityEngine.UI;
using Sniper.UI.Menus;
using Sniper.Services.Wheel;
using TelneDor.Services.Wheel;
using TelneDor.Core;

namespace Sniper.UI.Menus.Wheel
{
    public class SpinButtonItem : MonoBehaviour
    {
        [SerializeField] GameObject _bottonOptions;
        [SerializeField] Text _optionLabel;
        [SerializeField] UIControl _menuControl;
        [SerializeField] UIScreen _uiScreen;
        /// <summary>
        /// The badge is hidden first, so it does not stay visible over the screen being opened.
        /// </summary>
        public void OnSpinClick(){
            if(_bottonOptions.activeInHierarchy){
                _bottonOptions.SetActive(false);
            }
            _menuControl.ShowScreen(_uiScreen);
        }

        /// <summary>
        /// Sets the interactable flag on a Button that must sit on the same GameObject.
        /// </summary>
        public void ShowOrDisabled(bool isShow){
            if(!isShow){
                GetComponent<Button>().interactable = false;
            }else{
                GetComponent<Button>().interactable = true;
            }
        }
        private void OnEnable() {
            AddListener();
        }

        private void OnDisable() {
            RemoveListener();
        }
       
       private void AddListener()
       {
           if(Singleton<WheelManager>.IsVaild)
           {
               WheelManager.SpinChanged += OnSpinChanged;
           }
       }

       private void RemoveListener()
       {
           if(Singleton<WheelManager>.IsVaild)
           {
               WheelManager.SpinChanged -= OnSpinChanged;
           }
       }

      /// <summary>
      /// Both arguments are ignored and the count is read from the manager; a count of zero or less
      /// leaves the badge as it was.
      /// </summary>
      void OnSpinChanged(int news, int old)
      {
          if(Singleton<WheelManager>.Get().Spin > 0){
          	_bottonOptions.gameObject.SetActive(true);
          	_optionLabel.text = Singleton<WheelManager>.Get().Spin.ToString();
        }
     }
  }
}
