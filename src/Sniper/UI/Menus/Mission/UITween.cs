/*
 * Runs one Vector3 ease-out tween per GameObject. ValueTo finds or adds the component, resets its
 * state and enables it. Update then advances the tween each frame, passes the eased value to the
 * update callback, and calls finish once the duration is reached. The component disables itself
 * when done, so it stops updating until the next ValueTo.
 */
using UnityEngine;
using System;

namespace Sniper.UI.Menus.Mission
{
    public class UITween : MonoBehaviour
    {
        private Vector3 from;
        private Vector3 to;
        private float duration;

        Action<Vector3> update;
        Action finish;

        private float elapsedtime;
        private bool working =false;

        /// <summary>
        /// Always returns Vector3.zero, so values arrive only through the update callback. A second
        /// call on the same object replaces the running tween, and the earlier finish callback is
        /// not called.
        /// </summary>
        public static Vector3 ValueTo(GameObject target, Vector3 from, Vector3 to, float duration, Action<Vector3> update = null, Action finish = null)
        {
            UITween script = target.GetComponent<UITween>();
            if (script == null)
            {
                script = target.AddComponent<UITween>();
            }
            script.elapsedtime = 0;
            script.working = true;
            script.enabled = true;
            script.from = from;
            script.to = to;
            script.duration = duration;
            script.update = update;
            script.finish = finish;
            return Vector3.zero;
        }

        /// <summary>
        /// Quadratic ease-out: with t = elapsed / duration, value = start + (end − start)·t·(2 −
        /// t). Example: t = 0.5 gives 75% of the way. Reaching the duration returns end directly,
        /// which also avoids dividing by a zero duration.
        /// </summary>
        static Vector3 QuadOut(Vector3 start, Vector3 end, float duration, float elapsedTime)
        {
            if (elapsedTime >= duration)
            {
                return end;
            }
            elapsedTime = elapsedTime / duration;
            return -(end - start) * elapsedTime * (elapsedTime - 2) + start;
        }

        void Update()
        {
            if (working == true)
            {
                // Uses scaled time, so a time scale of zero pauses the tween.
                elapsedtime += Time.deltaTime;
                Vector3 v = QuadOut(from, to, duration, elapsedtime);
                if (update != null)
                {
                    update(v);
                }
                // The last update call has already received end exactly before finish runs.
                if (elapsedtime >= duration)
                {
                    working = false;
                    this.enabled = false;
                    if (finish != null)
                    {
                        finish();
                    }
                }
            }
        }
    }
}
