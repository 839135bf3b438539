/*
 * Base for temporary mods whose effect is only a stat change. Both the in-app and in-level action
 * flags are off, and the action and finalize hooks do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TelneDor;
using WeaponDatas;

namespace Player.Mod
{
    using Interface;

    public abstract class TempStatModData : TemporaryModData, IStatModData
    {
        public override bool UseInAppAction { get { return false; } }
        public override bool UseInLevelAction { get { return false; } }


        /// <summary>
        /// Subclasses supply the stat change by returning adjusted weapon parameters.
        /// </summary>
        public abstract IParams ApplyMod(WeaponDatas.IParams param);

        protected override IEnumerator ModInAppAction()
        {
            yield return null;
        }

        protected override IEnumerator ModInLevelAction()
        {
            yield return null;
        }

        protected override void FinalizeInAppAction()
        {
            return;
        }

        protected override void FinalizeInLevelAction()
        {
            return;
        }
    }
}
