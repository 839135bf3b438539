/*
 * Defines five parameterless events, each with a private method that raises it. Being private,
 * these methods can only be invoked by name, for example by Unity animation events or SendMessage.
 * Weapon3DView subscribes to every event except WeaponAnimEffect1.
 */
using System;
using UnityEngine;

namespace Sniper.UI.Menus
{
    public class Weapon3DViewEvent : MonoBehaviour
    {
        public event Action WeaponAnimGunJump;
        public event Action WeaponAnimEffect0;
        public event Action WeaponAnimEffect1;
        public event Action WeaponAnimEffect2;
        public event Action WeaponAnimShowUI;

        private void TrigerWeaponAnimGunJump()
        {
            // With no subscribers the event is null, and invoking it would throw, so raising is
            // skipped.
            if (this.WeaponAnimGunJump != null)
                WeaponAnimGunJump();
        }

        private void TrigerWeaponAnimEffect0()
        {
            if (this.WeaponAnimEffect0 != null)
                WeaponAnimEffect0();
        }

        private void TrigerWeaponAnimEffect1()
        {
            if (this.WeaponAnimEffect1 != null)
                WeaponAnimEffect1();
        }

        private void TrigerWeaponAnimEffect2()
        {
            if (this.WeaponAnimEffect2 != null)
                WeaponAnimEffect2();
        }

        private void TrigerWeaponAnimShowUI()
        {
            if (this.WeaponAnimShowUI != null)
                WeaponAnimShowUI();
        }
    }
}
