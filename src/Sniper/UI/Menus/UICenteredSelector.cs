/*
 * Switches between a normal and a centered version of an item, keeping exactly one of the two
 * objects active.
 */
namespace Sniper.UI.Menus
{
    using UnityEngine;

    public class UICenteredSelector : MonoBehaviour
    {
        [SerializeField]
        private GameObject _mainObject;

        [SerializeField]
        private GameObject _centeredObject;

        private bool _isCentered;

        public bool IsCenter
        {
            set
            {
                _mainObject.SetActive(!value);
                _centeredObject.SetActive(value);
                _isCentered = value;
            }
        }

        public GameObject ActiveObject
        {
            // Until IsCenter is first set, this returns the main object.
            get { return _isCentered ? _centeredObject : _mainObject; }
        }
    }
}
