/*
 * Forwards its Attack and Move calls to static delegates that every instance shares.
 */
using UnityEngine;
using System;

namespace Person
{
    public class ZombieAnimationEvent : MonoBehaviour
    {
        public static Action<Transform> AttackEvent;

        public static Action MoveEvent;

        void Attack()
        {
            // Fires only when a ZombieKill is on this object or an ancestor, and passes this
            // transform to subscribers.
            if (AttackEvent != null && transform.GetComponentInParent<ZombieKill>())
                AttackEvent(this.transform);
        }

        void Move()
        {
            if (MoveEvent != null)
                MoveEvent();
        }
    }
}
