/*
 * Unity component with no members, so it adds no behaviour.
 */
using UnityEngine;

namespace Store.Offer
{
    public class OneTimeOfferSelector : MonoBehaviour
    {
    }
}
