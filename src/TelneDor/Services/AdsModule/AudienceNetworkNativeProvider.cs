/*
 * Owns one native ad instance per serialized placement, creating and loading them all in Start.
 * Show scans placements in list order and binds the first ready instance that is not already
 * displayed. It records the zone-to-instance pairing in _showingList, so a zone holds one ad and
 * an instance serves one zone. Any instance finishing a load raises OnNativeAdLoaded. OnDestroy
 * disposes every instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AudienceNetwork;
using System.Collections.Generic;

namespace TelneDor.Services.AdsModule {
    public class AudienceNetworkNativeProvider : MonoBehaviour {

        [SerializeField]
        [Tooltip("所有的版位Id,展示时按照该列表的顺序展示")]
        private Placement[] _placementIds;
        
        private AudienceNetworkNativeInstance[] _instances;
        
        /// <summary>
        /// Maps each zone currently displaying an ad to the instance that fills it.
        /// </summary>
        private Dictionary<INativeZone, AudienceNetworkNativeInstance> _showingList = new Dictionary<INativeZone, AudienceNetworkNativeInstance>();

        public event Action OnNativeAdLoaded;

        /// <summary>
        /// True when any instance is loaded and not showing.
        /// </summary>
        public bool IsReady
        {
            get
            {
                if (_instances != null && _instances.Length > 0)
                {
                    for (int i = 0; i < _instances.Length; i ++)
                    {
                        if (_instances[i].IsReady)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }


        private void Start()
        {
            CreateInstance();

            CacheNativeAd();
        }

        private void CreateInstance()
        {
            // _placementIds must be assigned. An empty array yields no instances, and IsReady then
            // stays false.
            _instances = new AudienceNetworkNativeInstance[_placementIds.Length];
            for (int i = 0; i < _placementIds.Length; i++)
            {
                _instances[i] = new AudienceNetworkNativeInstance(_placementIds[i], this);
                // Every instance raises the same provider event, so listeners are not told which
                // placement loaded.
                _instances[i].OnLoaded = () =>
                {
                    if (OnNativeAdLoaded != null)
                        OnNativeAdLoaded();
                };
            }
        }

        private void OnDestroy()
        {
            _showingList.Clear();
            if (_instances != null && _instances.Length > 0)
            {
                for (int i = 0; i < _instances.Length; i ++)
                {
                    _instances[i].Dispose();
                }
            }

            _instances = null;
        }

        private void CacheNativeAd()
        {
            if (_instances != null && _instances.Length > 0)
            {
                for (int i = 0; i < _instances.Length; i ++)
                {
                    _instances[i].Cache();
                }
            }
        }

        public bool Show(INativeZone nativeZone)
        {
            if (_instances != null && _instances.Length > 0)
            {
                for (int i = 0; i < _instances.Length; i ++)
                {
                    if (_instances[i].IsReady && !_showingList.ContainsValue(_instances[i]))
                    {
                        // Showing again in the same zone first releases the zone's earlier instance.
                        DestroyNative(nativeZone);
                        _instances[i].Show(nativeZone);
                        _showingList[nativeZone] = _instances[i];
                        return true;
                    }
                }
            }

            // Returns false when nothing is ready. Unlike the instance's Show, this triggers no
            // load.
            return false;
        }

        /// <summary>
        /// Zones without an ad are ignored. For a listed zone, Destroy makes its instance start
        /// loading again.
        /// </summary>
        public void DestroyNative(INativeZone nativeZone)
        {
            if (_showingList.ContainsKey(nativeZone))
            {
                _showingList[nativeZone].Destroy();
                _showingList.Remove(nativeZone);
            }
        }
    }
    
    /// <summary>
    /// Set up in the inspector. Id is required for loading, and Name appears only in load-error
    /// logs.
    /// </summary>
    [Serializable]
    public class Placement
    {
        [SerializeField]
        private string _name;
        [SerializeField]
        private string _id;

        public string Name { get { return _name; } }
        public string Id { get { return _id; } }
    }
} // namespace TelneDor.Services.AdsModule
