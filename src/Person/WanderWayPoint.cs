/*
 * Makes a character roam linked waypoints on the navmesh by driving its Rigidbody. StartRunning
 * picks the closest waypoint and computes a path to a random spot there; FixedUpdate then steers
 * through the path corners. At the end of a path it either pauses through the Waiting coroutine or
 * moves to the next linked waypoint and asks for a new path. Paths are recomputed when flagged,
 * when the waypoint moves, or when the character seems stuck, and Disable clears _running and
 * _waiting, which halts both steering and a pending resume.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using TelneDor.Util.Utils;

namespace Person {
    public class WanderWayPoint : Movement {
        [SerializeField] private Range _walkSpeed = new Range(1, 2);
        [SerializeField] private float _walkAcceleration = 2;
        [SerializeField] private float _waypointThreshold = 0.5f;
        [SerializeField] private float _rotationSpeed = 5;

        /// <summary>
        /// Compounds on each hit: with 0.6, speed becomes 0.6 of normal after one hit, then 0.36
        /// after two.
        /// </summary>
        [SerializeField] private float _injurySpeedMultiplier = 0.6f;

        [SerializeField] private Range _waitInterval = new Range(1, 4);
        [SerializeField] private bool _startWaiting;
        [SerializeField] private float _waitChance;
        [SerializeField] private float _maxWaypointDistance = 10;

        private float _currentInjuryMultiplier = 1;
        /// <summary>
        /// Stuck test: moving slower than this fraction of the wanted speed counts as blocked time.
        /// </summary>
        [SerializeField] private float _lockedSpeedThreshold = 0.5f;
        /// <summary>
        /// Blocked time needed before the path is recomputed.
        /// </summary>
        [SerializeField] private float _recalculateTime = 0.5f;
        [SerializeField] private bool _waypointsInViewOnly = false;
        [SerializeField] private bool _usePlayerSpotWaypointVisibility;

        private float _timer;
        private bool _running;
        private Vector3 _destination;
        private RandomMission.LinkedWaypoint _currentWaypoint;
        private Vector3 _currentWaypointPosition;
        /// <summary>
        /// Index of the path corner being steered to, or -1 when not steering (waiting or no path).
        /// </summary>
        private int _currentPoint;
        private UnityEngine.AI.NavMeshPath _path;
        private Vector3 _targetPosition;
        private Animator _animator;
        private bool _recalculatePath;
        private bool _waiting;

        private Vector3 _targetVelocity;
        private float _currentWalkSpeed;

        private Rigidbody _rigidbody;

        private RandomMission.LinkedWaypoint NextWaypoint {
            get {
                if (_currentWaypoint == null) {
                    return null;
                }
                // The player-visibility link wins over the in-view link; with neither flag set,
                // the plain next link is used.
                if (_usePlayerSpotWaypointVisibility) {
                    return _currentWaypoint.NextUsingIsVisible;
                } else if (_waypointsInViewOnly) {
                    return _currentWaypoint.NextInView;
                }
                return _currentWaypoint.Next;
            }
        }

        // Use this for initialization
        public override void Enable() {
            _animator = GetComponentInChildren<Animator>();
            // Already roaming: keep the current route instead of restarting it.
            if (_running)
                return;
            StartRunning();
        }

        public override void Disable() {
            _running = false;
            _waiting = false;
        }

        protected override IEnumerator DelayEnable(float delay) {
            _animator.SetBool("LookAround", true);
            var followPath = GetComponent<FollowPath>();
            if (followPath) 
                followPath.SetSpeed(0);
            
            yield return new WaitForSeconds(delay);
            StartRunning();
        }

        protected override void DamageHit() {
            base.DamageHit();
            _currentInjuryMultiplier *= _injurySpeedMultiplier;
        }

        protected override void Awake() {
            base.Awake();
            _rigidbody = GetComponent<Rigidbody>();
        }

        void FixedUpdate() {
            if (_waiting) {
                // Damps horizontal velocity toward zero while keeping the vertical part from
                // gravity.
                _rigidbody.velocity = Vector3.Lerp(_rigidbody.velocity, new Vector3(0, _rigidbody.velocity.y, 0), _walkAcceleration * Time.fixedDeltaTime);
            }
            if (!_running) {
                return;
            }

            // Runs before steering so that a fresh path's first corner is used in this same step.
            CheckAndRecalculatePath();

            if (_currentPoint != -1) {
                Vector3 path = _targetPosition - transform.position;
                path.y = 0;
                _targetVelocity = path.normalized * _currentWalkSpeed * _currentInjuryMultiplier;
                if (_onDamageReaction) {
                    _targetVelocity = Vector3.zero;
                }
                // Example: with a wanted speed of 1.5 and a threshold of 0.5, moving slower than
                // 0.75 adds time. Time.deltaTime here gives the fixed step, and the total is only
                // cleared when the path is recomputed.
                if (_rigidbody.velocity.magnitude < _lockedSpeedThreshold * _targetVelocity.magnitude) {
                    _timer += Time.deltaTime;
                }

                if (path.magnitude < _waypointThreshold) {
                    _currentPoint++;
                    if (_currentPoint < _path.corners.Length) {
                        _targetPosition = _path.corners[_currentPoint];
                    } else {
                        // Speed is re-rolled at every path end, so each leg can be walked at a
                        // different pace.
                        bool shouldWait = RandomRange(0, 1) <= _waitChance;
                        _currentWalkSpeed = RandomRange(_walkSpeed.Min, _walkSpeed.Max);
                        if (shouldWait) {
                            _currentPoint = -1;
                            _targetVelocity = Vector3.zero;
                            StartCoroutine(Waiting());
                        } else {
                            _currentWaypoint = NextWaypoint;
                            _recalculatePath = true;
                        }
                    }
                }
            }
            // Vertical velocity is kept so that only horizontal motion is steered.
            _targetVelocity.y = _rigidbody.velocity.y;
            _rigidbody.velocity = Vector3.Lerp(_rigidbody.velocity, _targetVelocity, _walkAcceleration * Time.fixedDeltaTime);

            Vector3 velocity = new Vector3(_rigidbody.velocity.x, 0, _rigidbody.velocity.z);
            // Turning is skipped when standing still, since LookRotation needs a non-zero
            // direction.
            if (velocity != Vector3.zero) {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(velocity),
                    _rotationSpeed * Time.fixedDeltaTime);
            }
        }

        void CheckAndRecalculatePath() {

            if (_currentWaypoint == null) {
                return;
            }
            // _destination starts at zero, so unless the waypoint is at the origin, the first
            // physics step recomputes the path as well.
            if (_recalculatePath || _currentWaypoint.transform.position != _destination || _timer >= _recalculateTime) {
                _recalculatePath = false;
                _timer = 0;
                _destination = _currentWaypoint.transform.position;
                // A new random spot at the waypoint is drawn on every recompute, so a stuck
                // character tries a different goal.
                _currentWaypointPosition = _currentWaypoint.RandomPosition;

                if (UnityEngine.AI.NavMesh.CalculatePath(transform.position, _currentWaypointPosition, UnityEngine.AI.NavMesh.AllAreas, _path)) {
                    _currentPoint = 0;
                    _targetPosition = _path.corners[_currentPoint];
                } else {
                    // With no path, steering stops, but velocity blending still runs toward the
                    // last target velocity.
                    _currentPoint = -1;
                }
            }
        }

        void StartRunning() {
            base.Enable();
            _currentWaypoint = GetClosestPoint();
            // If the character is too far from the closest waypoint, this returns before setting
            // _running or creating a path.
            if ((transform.position - _currentWaypoint.transform.position).magnitude > _maxWaypointDistance) {
                return;
            }
            _path = new UnityEngine.AI.NavMeshPath();
            _timer = 0;
            _currentWalkSpeed = RandomRange(_walkSpeed.Min, _walkSpeed.Max);
            // When waiting, _running stays unset until Waiting ends, and that first pause moves on
            // past the closest waypoint to the next one.
            bool shouldWait = _startWaiting || RandomRange(0, 1) <= _waitChance;
            if (shouldWait) {
                _currentPoint = -1;

                StartCoroutine(Waiting());
                return;
            }
            _currentWaypointPosition = _currentWaypoint.RandomPosition;

            if (UnityEngine.AI.NavMesh.CalculatePath(transform.position, _currentWaypointPosition, UnityEngine.AI.NavMesh.AllAreas, _path)) {
                _running = true;
                _currentPoint = 0;
                _targetPosition = _path.corners[_currentPoint];
            } else {
                _running = false;
            }
        }

        IEnumerator Waiting() {
            float waitTime = RandomRange(_waitInterval.Min, 
                                         _waitInterval.Max);
            _waiting = true;
            yield return new WaitForSeconds(waitTime);
            // A Disable during the pause cleared _waiting, so the character stays still.
            if (!_waiting) yield break;
            _waiting = false;
            _running = true;
            // Moves on to the next link and flags the path for a recompute on the next physics
            // step.
            _currentWaypoint = NextWaypoint;
            _recalculatePath = true;
        }

        float RandomRange(float min, float max) {
            // Uses the level's shared generator when one exists, otherwise Unity's global one.
            if (RandomMission.RandomLevelController.Random != null) {
                return RandomMission.RandomLevelController.Random.Range(min, max);
            } else {
                return UnityEngine.Random.Range(min, max);
            }
        }

        RandomMission.LinkedWaypoint GetClosestPoint() {
            var points = LevelController.Instance.LinkedWaypoints;
            Vector3 pos = transform.position;
            return points.MinBy(p => (p.transform.position - pos).magnitude);
        }
    }
}
