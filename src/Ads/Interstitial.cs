/*
 * Abstract MonoBehaviour whose Location enum names interstitial placements; Control sends the enum
 * name to the service as the placement string.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Ads
{
    public abstract class Interstitial : MonoBehaviour
    {
        void Start()
        {


        }

        // Update is called once per frame
        void Update()
        {


        }

        public enum Location
        {
            NoLocation,
            HUB,
        }
    }
}
