/*
 * Fires a mission action once the player has lost sight of this character for long enough. After
 * MissionStart arrives, it casts a ray from the player camera to the head collider each frame;
 * unseen time builds up only once all required events have been reported.
 */
using UnityEngine;

namespace Person {
    public class Visibility : MonoBehaviour {
        [SerializeField] private LayerMask _visilityRayMask;
        [SerializeField] private float _lostSightTime;
        [SerializeField] private Mission.Action _onLostSight;
        [SerializeField] private EventManager.Event[] _requiredEvents;

        /// <summary>
        /// One flag per _requiredEvents entry, set when a matching event arrives and never cleared.
        /// </summary>
        private bool[] _eventFired;
        private float _timerLostSight;

        private Transform _player;
        private Person _person;
        private bool _running;
        // Use this for initialization
        void Start() {
            _player = LevelController.Instance.Player.CameraMovement.transform;
            _person = GetComponent<Person>();
            EventManager.Instance.NotifyEvent += HandleNotifyEvent;
            _eventFired = new bool[_requiredEvents.Length];
        }

        void HandleNotifyEvent(EventManager.Event evt) {
            if (evt.eventType == EventManager.EventType.MissionStart) {
                _running = true;
            }
            for (int i = 0; i < _requiredEvents.Length; i++) {
                if (_requiredEvents[i].VerifyTo(evt) && _eventFired[i] == false) {
                    _eventFired[i] = true;
                }
            }
        }

        // Update is called once per frame
        void Update() {
            if (!_running) {
                return;
            }
            Vector3 origin = _player.position;
            Vector3 target = _person.HeadHitCollider.transform.position - origin;

            RaycastHit hit = new RaycastHit();
            bool visible = false;
            // Visible only if the first hit on the mask along the ray is the head collider.
            if (Physics.Raycast(origin, target, out hit, target.magnitude, _visilityRayMask)) {
                if (hit.collider == _person.HeadHitCollider) {
                    visible = true;
                }
            }
            Debug.DrawRay(origin, target, visible ? Color.green : Color.red);

            if (visible) {
                _timerLostSight = 0;
            } else {
                // A timer of -1 marks that the action already ran and freezes the timer until the
                // character is seen again, which resets it to 0 and re-arms it.
                if (_timerLostSight >= 0 && AllRequirementFired()) {
                    _timerLostSight += Time.deltaTime;
                }
            }
            if (_timerLostSight > _lostSightTime) {
                _timerLostSight = -1;
                _onLostSight.PerformAction(gameObject);
            }
        }

        bool AllRequirementFired() {
            bool fired = true;
            for (int i = 0; i < _requiredEvents.Length; i++) {
                // An empty requirement list counts as all fired.
                fired = fired && _eventFired[i];
            }
            return fired;
        }
    }
}
