/*
 * Serializable container, filled in the Unity inspector, that holds one leading mod pack and two
 * separate pack lists; the read-only properties hand out the serialized references themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using FUG;
using TelneDor;

namespace Player.Mod.Store
{
    [Serializable]
    public class StoreModPackList
    {
        [SerializeField]
        StoreModPackData _firstModPack;

        [SerializeField]
        List<StoreModPackData> _modStorePackList;
        
        [SerializeField]
        List<StoreModPackData> _packStorePackList;

        public StoreModPackData FirstModPack { get { return _firstModPack; } }
        public List<StoreModPackData> ModStorePackList { get { return _modStorePackList; } }
        public List<StoreModPackData> PackStorePackList { get { return _packStorePackList; } }
    }
}
