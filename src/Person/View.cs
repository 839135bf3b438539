/*
 * Lets a character notice others: each frame every watched object is tested for range,
 * field-of-view angle and an optional line-of-sight ray, and mission actions run when one is seen.
 * A dead Person that is seen is marked done, raises this character's awareness and triggers the
 * assassination action, and other code can shrink the list or the range at run time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Person
{
public class View : MonoBehaviour {

    /// <summary>
    /// Objects to watch; if left empty, Start fills it with every other PersonTarget in the scene.
    /// </summary>
    [SerializeField] private GameObject[] _viewList;
    [SerializeField] private Mission.Action _onEnteredInSight;
    [SerializeField] private Mission.Action _onSawAssassination;

    [SerializeField] private float _fieldOfView = 90;
    [SerializeField] private float _headHeight = 1.6f;
    [SerializeField] private LayerMask _viewRaymask;
    [SerializeField] private float _viewMaxDistance = 80;
    [SerializeField] private bool _increaseAwarenessLevel = true;
    /// <summary>
    /// With this set and _visibilityMask non-zero, sightings only count while the player can see
    /// this character's head.
    /// </summary>
    [SerializeField] private bool _excuteOnlyWhenVisibleByPlayer;
    [SerializeField] private LayerMask _visibilityMask;

    /// <summary>
    /// One flag per _viewList slot, set once a dead body there has been seen so that it is reported
    /// only once.
    /// </summary>
    private bool[] _viewDone;
    // Use this for initialization
    void Start() {
        if (_viewList.Length == 0) {
            var others = new List<GameObject>();
            var targets = FindObjectsOfType<PersonTarget>();
            for (int i = 0; i < targets.Length; i++) {
                // Skips this character's own PersonTarget so it never watches itself.
                if (targets[i].gameObject != gameObject) {
                    others.Add(targets[i].gameObject);
                }
            }
            _viewList = others.ToArray();
        }
        _viewDone = new bool[_viewList.Length];
        for (int i = 0; i < _viewList.Length; i++) {
            _viewDone[i] = false;
        }
    }

    bool IsVisible() {
        if (_visibilityMask == 0 || !_excuteOnlyWhenVisibleByPlayer) {
            return true;
        }
        Vector3 origin = LevelController.Instance.Player.transform.position;
        Person person = GetComponent<Person>();
        Vector3 target = person.HeadHitCollider.transform.position - origin;

        RaycastHit hit = new RaycastHit();
        bool visible = false;
        // The ray stops at the head, so anything on the mask in between blocks the view; only a
        // first hit on the head collider counts.
        if (Physics.Raycast(origin, target, out hit, target.magnitude, _visibilityMask)) {
            if (hit.collider == person.HeadHitCollider) {
                visible = true;
            }
        }
        Debug.DrawRay(origin, target, visible ? Color.green : Color.red, visible ? 5 : 0);
        return visible;
    }

    // Update is called once per frame
    void Update() {
        for (int i = 0; i < _viewList.Length; i++) {
            var viewEntity = _viewList[i];
            if (!_viewDone[i] && VerifySight(viewEntity.transform)) {
                // This is break, not continue: when the player cannot see this character, the rest
                // of the list is not checked this frame either.
                if (IsVisible() == false) {
                    break;
                }

                // Runs on every frame the object stays in sight, since only dead targets are ever
                // marked done.
                _onEnteredInSight.PerformAction(gameObject);

                var person = viewEntity.GetComponent<Person>();
                if (person != null && person.IsAlive == false) {
                    _viewDone[i] = true;
                    if (_increaseAwarenessLevel) {
                        // A Person still dying counts as a witnessed death; one already dead
                        // counts as a found body.
                        if (person.Dying) {
                            GetComponent<PersonTarget>().WitnessDeath();
                        } else {
                            GetComponent<PersonTarget>().FindBody();
                        }
                    }
                    _onSawAssassination.PerformAction(gameObject);
                }
            }
        }
    }

    bool VerifySight(Transform target) {
        Vector3 diff = target.position - transform.position;
        if (diff.magnitude > _viewMaxDistance) {
            return false;
        }

        // Half the field of view is allowed on each side of forward: with 90, anything more than
        // 45 degrees off is unseen.
        if (Vector3.Angle(diff, transform.forward) > _fieldOfView / 2) {

            return false;
        }

        if (_viewRaymask.value == 0) {
            return true;
        }

        // Cast from head height along the body-to-body offset, as far as the target's distance;
        // the first hit must be the target's own transform, so a blocker or no hit means unseen.
        Ray ray = new Ray(transform.position + Vector3.up * _headHeight, diff);
        RaycastHit hit = new RaycastHit();
        Debug.DrawRay(ray.origin, ray.direction * diff.magnitude, Color.red);
        if (Physics.Raycast(ray, out hit, diff.magnitude, _viewRaymask)) {
            if (hit.transform == target) {
                Debug.DrawRay(ray.origin, ray.direction * diff.magnitude, Color.red);
                return true;
            } else {
                return false;
            }
        }

        return false;
    }
    /// <summary>
    /// Lowers the range by amount; once it is negative, the distance check fails for every object.
    /// </summary>
    public void ReduceSightBy(float amount) {
        _viewMaxDistance -= amount;
    }

    public void RemoveFromViewList(GameObject toRemove) {
        bool absent = true;
        for (int i = 0; i < _viewList.Length; i++) {
            if (_viewList[i] == toRemove) {
                absent = false;
            }
        }
        if (absent) {
            return;
        }

        GameObject[] newList = new GameObject[_viewList.Length - 1];
        bool[] newDone = new bool[newList.Length];
        int skip = 0;
        for (int i = 0; i < _viewList.Length; i++) {
            if (_viewList[i] == toRemove) {
                // Each removed entry shifts every later entry, and its flag, one slot left in the
                // shorter arrays.
                skip--;
            } else {
                newList[i + skip] = _viewList[i];
                // _viewDone is null if this runs before Start, and the flags then start false.
                // Example: removing B from [A,B,C] gives [A,C], with C's flag moving from slot 2
                // to slot 1.
                newDone[i + skip] = _viewDone != null && _viewDone[i];
            }
        }
        _viewList = newList;
        _viewDone = newDone;
    }

    void OnDrawGizmos() {
        // Editor guide: two 10-unit rays mark the edges of the field of view around the local up
        // axis.
        Gizmos.DrawRay(transform.position, Quaternion.AngleAxis(_fieldOfView / 2, transform.up) * transform.forward * 10);
        Gizmos.DrawRay(transform.position, Quaternion.AngleAxis(-_fieldOfView / 2, transform.up) * transform.forward * 10);
    }
}


}
