/*
 * Settings window that copies app-wide preferences (sound, music, Y inversion, control scheme,
 * hand, graphics quality, touch sensitivity) into its toggles and slider, and writes user changes
 * back. UpdateUI pulls the current values on enable and whenever the login session changes. The
 * subscription made in OnEnable is removed in OnDisable, which also stores the slider as the touch
 * sensitivity. Paired toggles for Y inversion, hand and control call their handlers only when
 * switched on, so each choice is applied and saved once. Restore and backup run asynchronously
 * behind a loading indicator and report through message popups, and a successful restore ends in
 * an app restart after a countdown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Sniper.UI.Menus;
using TelneDor.Util;
using TelneDor.Core;

namespace Sniper.UI.Menus
{
    public class UIOptions : TelneDor.Menu.UIWindow
    {
        [SerializeField]
        private Toggle _PictureLowQuality;

        [SerializeField]
        private Toggle _PictureMiddleQuality;

        [SerializeField]
        private Toggle _PictureHighQuality;

        [SerializeField]
        private Toggle _audioToggle;
        [SerializeField]
        private GameObject _audioOn;
        [SerializeField]
        private GameObject _audioOff;

        [SerializeField]
        private Toggle _musicToggle;
        [SerializeField]
        private GameObject _musicOn;
        [SerializeField]
        private GameObject _musicOff;

        [SerializeField]
        private Toggle _invertYToggle;
        [SerializeField]
        private GameObject _invertYToggleMark;

        [SerializeField]
        private Toggle _invertYNoToggle;
        [SerializeField]
        private GameObject _invertYNoToggleMark;

        [SerializeField]
        private Toggle _controlTouchToggle;
        [SerializeField]
        private GameObject _controlTouchToggleMark;

        [SerializeField]
        private Toggle _controlAccelToggle;
        [SerializeField]
        private GameObject _controlAccelToggleMark;

        [SerializeField]
        private Text _versionLabel;
        [SerializeField]
        private Text _userIdLabel;

        [SerializeField]
        private GameObject _fbLogin;
        [SerializeField]
        private GameObject _fbLoginOut;

        [SerializeField]
        private Slider _moveSpeed;

        [SerializeField]
        private Toggle _leftHandToggle;
        [SerializeField]
        private GameObject _leftHandToggleMark;
        [SerializeField]
        private Toggle _rightHandToggle;
        [SerializeField]
        private GameObject _rightHandToggleMark;

        /// <summary>
        /// Optional; ShowLoading does nothing when this is unassigned.
        /// </summary>
        [SerializeField]
        private UIControl _control;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // When the App singleton is not valid, both the unsubscription and the sensitivity
            // write are skipped.
            if (Singleton<App>.IsVaild)
            {
                App.Facebook.SessionStateChanged -= OnSessionStateChanged;

                // The slider value reaches App.TouchSensivity only here, when the window is
                // disabled, not on each drag.
                App.TouchSensivity = _moveSpeed.value;
            }
        }

        public void OnEnable()
        {
            // Paired with the removal in OnDisable, so opening and closing the window repeatedly
            // does not stack handlers.
            App.Facebook.SessionStateChanged += OnSessionStateChanged;

            UpdateUI();
        }

        private void OnSessionStateChanged()
        {
            UpdateUI();
        }

        public void CloseOptionsInGame()
        {
            Utils.SetActiveFast(gameObject, false);
        }

        public void OpenOptionsInGame()
        {
            App.MenuMusic.PlayOpenOptionsSound();
            Utils.SetActiveFast(gameObject, true);
        }

        private void UpdateUI()
        {
            // Exactly one of the login and logout buttons is active, chosen by the session state.
            Utils.SetActiveFast(_fbLogin, !App.Facebook.IsLoggedIn);
            Utils.SetActiveFast(_fbLoginOut, App.Facebook.IsLoggedIn);

            // Version
            if (!string.IsNullOrEmpty(BuildInfo.BuildNumber))
            {
                // Shown as v<version>(<build>); the label is hidden entirely when there is no
                // build number.
                _versionLabel.text = "v" + BuildInfo.AppVersion + "(" + BuildInfo.BuildNumber + ")";
                Utils.SetActiveSafe(_versionLabel, true);
            }
            else
            {
                Utils.SetActiveSafe(_versionLabel, false);
            }

            // User ID.
            _userIdLabel.text = Singleton<App>.Instance.UserId;

            // Audio Options.
            _audioToggle.isOn = App.AudioEnabled;

            // Music Options.
            _musicToggle.isOn = App.MusicEnabled;

            // Invery Y.
            _invertYToggle.isOn = App.InvertYAxis;
            // Each pair of exclusive toggles is set from one flag and its negation, so exactly one
            // side of the pair is on.
            _invertYNoToggle.isOn = !App.InvertYAxis;

            //Control type.
            _controlAccelToggle.isOn = !App.UseTouchControl;
            _controlTouchToggle.isOn = App.UseTouchControl;

            // Hand.
            _rightHandToggle.isOn = App.HandRight;
            _leftHandToggle.isOn = !App.HandRight;

            // Quality Options.
            int qualityLevel = System.Math.Max(0, System.Math.Min(2, QualitySettings.GetQualityLevel()));
            // The level is clamped to 0..2 first, so a level of 5 shows as High (2) and a negative
            // level shows as Low (0).
            _PictureHighQuality.isOn = qualityLevel == 2;
            _PictureMiddleQuality.isOn = qualityLevel == 1;
            _PictureLowQuality.isOn = qualityLevel == 0;

            // MoveSpeed
            _moveSpeed.value = App.TouchSensivity;
        }

        /// <summary>
        /// Shared handler for the sound, music and quality toggles; it compares the sender against
        /// each field to decide what to change.
        /// </summary>
        public void ToggleModified(Toggle toggle)
        {
            if (toggle == _audioToggle)
            {
                // The on and off icons are swapped to match the toggle before the setting is
                // written.
                Utils.SetActiveFast(_audioOn, toggle.isOn);
                Utils.SetActiveFast(_audioOff, !toggle.isOn);

                App.AudioEnabled = toggle.isOn;
            }

            if (toggle == _musicToggle)
            {
                Utils.SetActiveFast(_musicOn, toggle.isOn);
                Utils.SetActiveFast(_musicOff, !toggle.isOn);

                App.MusicEnabled = toggle.isOn;
            }

            // Quality toggles map to levels 2, 1 and 0, and only the toggle being switched on
            // changes the level; switching one off does nothing.
            if (toggle == _PictureHighQuality && toggle.isOn)
            {
                QualitySettings.SetQualityLevel(2);
            }

            if (toggle == _PictureMiddleQuality && toggle.isOn)
            {
                QualitySettings.SetQualityLevel(1);
            }

            if (toggle == _PictureLowQuality && toggle.isOn)
            {
                QualitySettings.SetQualityLevel(0);
            }
        }

        /// <summary>
        /// Called on every state change; the off transition is ignored, so only the newly selected
        /// side applies its value.
        /// </summary>
        public void OnSelectInvertY(Toggle toggle)
        {
            if (toggle.isOn)
            {
                OnInvertChange(true);
            }
        }

        public void OnSelectNoInvertY(Toggle toggle)
        {
            if (toggle.isOn)
            {
                OnInvertChange(false);
            }
        }

        public void OnSelectRightHand(Toggle toggle)
        {
            if (toggle.isOn)
            {
                OnRightHandChange(true);
            }
        }

        public void OnSelectLeftHand(Toggle toggle)
        {
            if (toggle.isOn)
            {
                OnRightHandChange(false);
            }
        }

        public void OnSelectControlTouch(Toggle toggle)
        {
            if (toggle.isOn)
            {
                OnControlChange(true);
            }
        }

        public void OnSelectControlAccel(Toggle toggle)
        {
            if (toggle.isOn)
            {
                OnControlChange(false);
            }
        }

        public void OnFBLoginout()
        {
            App.Facebook.Logout();

            UpdateUI();
        }

        /// <summary>
        /// Writes the flag, syncs both checkmarks to it and saves the game; control and hand
        /// changes follow the same pattern.
        /// </summary>
        private void OnInvertChange(bool useInvert)
        {
            App.InvertYAxis = useInvert;

            Utils.SetActiveFast(_invertYToggleMark, App.InvertYAxis);
            Utils.SetActiveFast(_invertYNoToggleMark, !App.InvertYAxis);

            App.SaveGame();
        }

        private void OnControlChange(bool useToch)
        {
            App.UseTouchControl = useToch;

            Utils.SetActiveFast(_controlTouchToggleMark, App.UseTouchControl);
            Utils.SetActiveFast(_controlAccelToggleMark, !App.UseTouchControl);

            App.SaveGame();
        }

        private void OnRightHandChange(bool isRightHand)
        {
            App.HandRight = isRightHand;
            Utils.SetActiveFast(_rightHandToggleMark, App.HandRight);
            Utils.SetActiveFast(_leftHandToggleMark, !App.HandRight);

            App.SaveGame();
        }

        public void OnPrivatePlicyClicked()
        {
            Application.OpenURL("http://studio.example/2018/02/privacy-policy.html");
        }

        /// <summary>
        /// The loading indicator stays up until the callback runs, and the result then picks either
        /// a countdown restart or an error popup.
        /// </summary>
        public void OnRestoreClicked()
        {
            ShowLoading();

            App.Restore((success, error) =>
                {
                    ShowLoading(false);

                    if (success)
                    {
                        StartCoroutine(RestartAppCoroutine(3));
                    }
                    else
                    {
                        // One specific error value gets its own localized message; any other error
                        // text is inserted into a generic error message.
                        if (error == "Non")
                            UIMessagePopup.ShowByKey("OptRecoverNone");
                        else
                            UIMessagePopup.Show(Localization.Format("OptRecoverError", error));
                    }
                }
            );
        }

        /// <summary>
        /// With delay 3 the popup shows 3, 2 and 1 a second apart, then App.Restart is called. A
        /// delay of 0 or less still shows once, because the check comes after the first pass.
        /// </summary>
        IEnumerator RestartAppCoroutine(int delay)
        {
            do
            {
                UIMessagePopup.Show(Localization.Format("OptRecoverSucceed", delay));

                yield return new WaitForSeconds(1);
                delay -= 1;
            }
            while (delay > 0);

            App.Restart(1);
        }

        public void OnBackup()
        {
            ShowLoading();

            // Uses the same loading pattern as restore; on failure the error text is inserted into
            // the failure message.
            App.Backup((success, error) =>
                {
                    ShowLoading(false);

                    if (success)
                    {
                        UIMessagePopup.ShowByKey("OptBackupSucceed");
                    }
                    else
                    {
                        UIMessagePopup.Show(Localization.Format("OptBackupError", error));
                    }
                }
            );
        }

        /// <summary>
        /// Passing false hides the indicator; the call has no effect when _control is unassigned.
        /// </summary>
        private void ShowLoading(bool show = true)
        {
            if (_control != null)
            {
                if (show)
                {
                    _control.ShowLoading();
                }
                else
                {
                    _control.HideLoading();
                }
            }
        }
    }
}
