/*
 * Scriptable asset that holds the default cross-promotion config and hands out the active one
 * through static accessors. Data loads the asset once and caches it in a static field. Each read
 * of Config calls RemoteConfig.Get under RemoteKey again, passing the asset's serialized config as
 * the second argument.
 */
using UnityEngine;

namespace TelneDor.Services.Promotion
{
    [CreateAssetMenu(menuName = "TelneDor/Config/Cross Promotion Data", fileName = "CrosspromotionData")]
    public class CrosspromotionData : ModuleData
    {
        public static readonly string RemoteKey = "CrossPromotion";
        [SerializeField]
        CrosspromotionConfig _config;
        static CrosspromotionData _data;

        public static CrosspromotionData Data
        {
            get
            {
                if (_data == null)
                {
                    _data = Load<CrosspromotionData>();
                }
                return _data;
            }
        }

        protected CrosspromotionConfig ConfigObject
        {
            get
            {
                return RemoteConfig.Get<CrosspromotionConfig>(RemoteKey, _config);
            }
        }
        #region Properties

        public static CrosspromotionConfig Config
        {
            get
            {
                return Data.ConfigObject;
            }
        }
        #endregion
    }
}
