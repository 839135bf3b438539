/*
 * Unity component whose Start and Update methods are empty, so it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Store.Offer
{
    public class UIOneTimeOfferSelector : MonoBehaviour
    {
        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
