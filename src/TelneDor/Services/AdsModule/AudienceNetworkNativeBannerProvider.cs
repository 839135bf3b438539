/*
 * Runs a pool of native banner instances, one per serialized placement, on this MonoBehaviour,
 * which also runs their retry coroutines. Start builds the pool and begins loading every instance.
 * Show gives a zone to the first ready instance in array order, and Hide passes the zone to all
 * instances so that the one showing it disposes its ad and reloads. Each instance's load and
 * dispose callbacks are raised again as this class's public events.
 */
using System;
using UnityEngine;

namespace TelneDor.Services.AdsModule
{
    public class AudienceNetworkNativeBannerProvider : MonoBehaviour
    {
        [SerializeField]
        private Placement[]                             _placements;
        private AudienceNetworkNativeBannerInstance[]   _instances;

        public event Action<INativeZone>                OnNativeBannerDisposed;
        public event Action                             OnNativeBannerLoaded;

        /// <summary>
        /// True when at least one instance is loaded and not showing; false when the pool is empty.
        /// </summary>
        public bool IsReady 
        { 
            get 
            {
                if(_instances != null && _instances.Length > 0)
                {
                    for (int i = 0; i < _instances.Length; i++)
                    {
                        if (_instances[i].IsReady)
                            return true;
                    }
                }
                return false;
            } 
        }

        private void Start()
        {
            CreateInstance();
            Cache();
        }

        void OnDestroy()
        {
            if (IsValidInstances())
            {
                for (int i = 0; i < _instances.Length; i++)
                {
                    // Disposing raises OnNativeBannerDisposed for each banner that is still
                    // showing.
                    _instances[i].Dispose();
                }
            }
        }

        bool IsValidInstances()
        {
            return _instances != null && _instances.Length > 0;
        }

        void CreateInstance()
        {
            // With no placements, _instances stays null, so IsReady is false and Show returns
            // false.
            if (_placements.Length > 0)
            {
                _instances = new AudienceNetworkNativeBannerInstance[_placements.Length];

                for (int i = 0; i < _placements.Length; i++)
                {
                    // Passing this provider lets the instance run its retry coroutine and register
                    // this GameObject with the ad.
                    var instance = new AudienceNetworkNativeBannerInstance(_placements[i], this);
                    instance.OnLoaded = OnBannerLoaded;
                    instance.OnDisposed = OnBannerDisposed;

                    _instances[i] = instance;
                }
            }
        }

        void Cache()
        {
            if (IsValidInstances())
            {
                for (int i = 0; i < _instances.Length; i++)
                    _instances[i].Cache();
            }
        }

        public bool Show(INativeZone nativeZone)
        {
            if (nativeZone != null && _instances != null && _instances.Length > 0)
            {
                for (int i = 0; i < _instances.Length; i++)
                {
                    // With placements A and B both ready, A gets the zone and B stays ready for
                    // the next call.
                    if (_instances[i].IsReady)
                    {
                        _instances[i].Show(nativeZone);
                        return true;
                    }
                }
            }
            return false;
        }

        public void Hide(INativeZone nativeZone)
        {
            if (_instances != null && _instances.Length > 0)
            {
                for (int i = 0; i < _instances.Length; i++)
                {
                    _instances[i].Destroy(nativeZone);
                }   
            }
        }
        
        void OnBannerLoaded()
        {
            if (OnNativeBannerLoaded != null) OnNativeBannerLoaded();
        }

        void OnBannerDisposed(INativeZone nativeZone)
        {
            if (OnNativeBannerDisposed != null) OnNativeBannerDisposed(nativeZone);
        }
    }
}
