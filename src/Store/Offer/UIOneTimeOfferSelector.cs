using DG.Tweening;
using LDraw;
using TelneDor.Services.Analystics;
using TelneDor.UI.Panels;
using LTXInput;
using Store.Inventory;
using Store.Store;
using Store.Store.Item;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Store.Offer
{
    /// <summary>
    /// Start and Update are empty, so the component does nothing each frame.
    /// </summary>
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
