/*
 * Show turns the object on and starts a coroutine that puts each card's title on the label for
 * _cardTime seconds in turn. It then hides the object and raises OnGatchViewComplete with the same
 * list, at once for an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gatch
{
    /// <summary>
    /// The gatcha reveal: shows the cards one after another, then closes and hands them on.
    /// </summary>
    public class Gatch3DView : MonoBehaviour
    {
        [SerializeField] private Text  _cardLbl;
        [SerializeField] private float _cardTime = 1.5f;

        public event Action<List<GatchCardItem>> OnGatchViewComplete;

        public void Show(List<GatchCardItem> cards)
        {
            gameObject.SetActive(true);
            StartCoroutine(Reveal(cards));
        }

        private IEnumerator Reveal(List<GatchCardItem> cards)
        {
            foreach (var card in cards)
            {
                _cardLbl.text = card.Title;
                // WaitForSeconds runs on scaled time, so a timeScale of 0 holds the reveal on one
                // card.
                yield return new WaitForSeconds(_cardTime);
            }

            gameObject.SetActive(false);
            if (OnGatchViewComplete != null)
            {
                OnGatchViewComplete(cards);
            }
        }
    }
}
