using System;
using System.Collections;
using UnityEngine;

namespace TelneDor.Menu
{
    /// <summary>
    /// A window of the menus. Show opens it; Dismiss closes it, fading its CanvasGroup out first
    /// unless instant, then calls back the one who showed it.
    /// </summary>
    [AddComponentMenu("TelneDor/UI/UI Window")]
    public class UIWindow : MonoBehaviour
    {
        [SerializeField]
        private float _dismissTime = 0.2f;

        protected bool _dismissing;

        private CanvasGroup _canvasGroup;
        private Coroutine _dismissRoutine;
        private Action<UIWindow> _dismissed;
        private bool _lateEnabled;

        public event Action<UIWindow> WillDismiss;

        protected virtual void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// Runs once after each enable, in the first LateUpdate, when every OnEnable and Start of
        /// the window's objects has run.
        /// </summary>
        protected virtual void OnLateEnable()
        {
        }

        protected virtual void OnDisable()
        {
            _lateEnabled = false;
            _dismissing = false;
        }

        private void LateUpdate()
        {
            if (!_lateEnabled)
            {
                _lateEnabled = true;
                OnLateEnable();
            }
        }

        public virtual void Show()
        {
            Show(null);
        }

        /// <summary>
        /// dismissed is called once the window has closed through Dismiss.
        /// </summary>
        public virtual void Show(Action<UIWindow> dismissed)
        {
            if (_dismissRoutine != null)
            {
                StopCoroutine(_dismissRoutine);
                _dismissRoutine = null;
            }
            _dismissing = false;
            _dismissed = dismissed;
            ResetCanvasGroup();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// A second call while a dismissal runs is skipped. Without instant the window stays open
        /// at least to the end of the frame, so the input of this frame still finds it.
        /// </summary>
        public virtual void Dismiss(bool instant = false)
        {
            if (_dismissing || !gameObject.activeInHierarchy)
            {
                return;
            }

            _dismissing = true;
            if (WillDismiss != null)
            {
                WillDismiss(this);
            }

            if (instant)
            {
                Close();
            }
            else
            {
                _dismissRoutine = StartCoroutine(FadeOut());
            }
        }

        private IEnumerator FadeOut()
        {
            if (_canvasGroup)
            {
                _canvasGroup.interactable = false;
            }

            float time = 0f;
            do
            {
                yield return null;
                time += Time.unscaledDeltaTime;
                if (_canvasGroup)
                {
                    _canvasGroup.alpha = 1f - Mathf.Clamp01(time / _dismissTime);
                }
            }
            while (_canvasGroup && time < _dismissTime);

            _dismissRoutine = null;
            Close();
        }

        private void Close()
        {
            gameObject.SetActive(false);
            _dismissing = false;
            ResetCanvasGroup();

            var dismissed = _dismissed;
            _dismissed = null;
            if (dismissed != null)
            {
                dismissed(this);
            }
        }

        private void ResetCanvasGroup()
        {
            if (_canvasGroup)
            {
                _canvasGroup.alpha = 1f;
                _canvasGroup.interactable = true;
            }
        }
    }
}
