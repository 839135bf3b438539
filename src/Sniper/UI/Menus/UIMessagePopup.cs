/*
 * Shows one short text message at a time, then hides it after a fixed number of seconds. A static
 * instance lets any code call Show or ShowByKey, and only the first instance to wake stays in the
 * scene. The timer uses real time since startup, so messages still expire while the game's time
 * scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIMessagePopup : MonoBehaviour
    {
        private static UIMessagePopup instance;

        [SerializeField]
        private float aliveTime = 3f;
        [SerializeField]
        private GameObject messageObject;
        [SerializeField]
        private Text labelMessage;

        private float lastTime;
        private bool showing;

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // Later copies destroy their whole GameObject, so only one popup object stays in
                // the scene.
                Destroy(this.gameObject);
            }
        }

        void Update()
        {
            // Expiry is checked every frame against the time of the last Show. Showing a new
            // message restarts the countdown.
            if (showing && lastTime + aliveTime < Time.realtimeSinceStartup)
            {
                showing = false;
                messageObject.SetActive(false);
            }
        }

        void ShowMessage(string message)
        {
            showing = true;
            lastTime = Time.realtimeSinceStartup;
            messageObject.SetActive(true);
            labelMessage.text = message;
        }

        public static void Show(string message)
        {
            // When no instance exists, the call is dropped without a message.
            if (instance == null)
            {
                return;
            }
            else
            {
                // The popup's GameObject is activated first, so Update runs and can later hide the
                // message.
                instance.gameObject.SetActive(true);
                instance.ShowMessage(message);
            }
        }

        public static void ShowByKey(string localizeKey)
        {
            Show(Localization.Get(localizeKey, false));
        }
    }
}
