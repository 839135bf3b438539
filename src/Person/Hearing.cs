using UnityEngine;

namespace Person
{
    public class Hearing : MonoBehaviour
    {
        [SerializeField]
        private float _soundRadius = 4;

        private Person _person;

        void Start()
        {
            _person = GetComponent<Person>();

            // Needs the level controller and its player to exist by Start; the handler is detached
            // in OnDisable and attached again in OnEnable.
            LevelController.Instance.Player.ShotMiss += HandleShothit;
        }

        public void OnEnable()
        {
            // Before Start (no _person yet) Start attaches the handler.
            if (_person != null)
            {
                LevelController.Instance.Player.ShotMiss += HandleShothit;
            }
        }

        public void OnDisable()
        {
            if (LevelController.Instance != null)
            {
                LevelController.Instance.Player.ShotMiss -= HandleShothit;
            }
        }

        private void HandleShothit(Vector3 hitPoint)
        {
            // The shot event still reaches inactive persons, so hidden ones must ignore it.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Distance is measured from the head collider, not this transform, so the gizmo sphere
            // may sit offset from the real hearing zone.
            if ((_person.HeadHitCollider.transform.position - hitPoint).magnitude <= _soundRadius)
            {
                PersonTarget targetController = GetComponent<PersonTarget>();
                if (targetController != null)
                {
                    targetController.HearSound();
                }
            }
        }


        public void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, _soundRadius);
            Gizmos.color = Color.white;
        }
    }
}
