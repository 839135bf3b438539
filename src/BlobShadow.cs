/*
 * Keeps a shadow object on the ground below its parent by casting a ray straight down and placing
 * itself just above the hit point, and hides its renderer when nothing within _maxDistance is hit.
 * Non-static instances join a shared static list while enabled. When the quality setting for
 * single updates is on, only the instance at the shared index snaps in a given frame. That
 * instance then advances the index in LateUpdate, after every Update has compared against the same
 * index, so the instances take turns frame by frame.
 */
using System.Collections.Generic;
using TelneDor.Util;
using UnityEngine;

// This script shold be attached to an entity child for light affect pitcher

public class BlobShadow : MonoBehaviour {
	[SerializeField] float _maxDistance;
	[SerializeField] LayerMask _layerMask;
	Vector3 _offset;

	static int _currentBlobUpdate;
	bool _shouldIncreaseCurrent;
	static List<BlobShadow> _allBlobs = new List<BlobShadow>();

	static BlobShadow CurrentBlobToUpdate {
		get {
			// The index wraps around the list on each read; for example, with 3 registered shadows
			// an index of 3 becomes 0.
			_currentBlobUpdate %= _allBlobs.Count;
			return _allBlobs[_currentBlobUpdate];
		}
	}

	void Awake() {
		// The ray starts at the shadow's resting spot in the parent's space, raised 0.02 units so
		// it begins just above the ground it is looking for.
		_offset = transform.localPosition + Vector3.up * 0.02f;
	}

	public void OnEnable() {
        // Static shadows are never snapped, so they take no turn in the round-robin.
        if (!gameObject.isStatic) _allBlobs.Add(this);
    }

    public void OnDisable() {
        _allBlobs.Remove(this);
    }

    void Update() {
		if (gameObject.isStatic) return;

		if (App.Quality.SingleBlobShadownUpdate) {
			if (CurrentBlobToUpdate == this) {
				SnapOnGround();
				_shouldIncreaseCurrent = true;
			}
		} else {
			SnapOnGround();
		}
    }

    public void LateUpdate() {
        if (_shouldIncreaseCurrent) {
			_currentBlobUpdate++;
			// Clears the flag again, so the shared index moves forward once for each turn this
			// shadow takes.
			_shouldIncreaseCurrent = !_shouldIncreaseCurrent;
		}
    }

	void SnapOnGround() {
		RaycastHit hit = new RaycastHit();

		if (Physics.Raycast(transform.parent.TransformPoint(_offset), Vector3.down, out hit, _maxDistance, _layerMask)) {
			GetComponent<Renderer>().enabled = true;

			// The shadow sits 0.08 units above the surface it hit, and it faces down with its up
			// direction along the parent's forward, so it turns with the parent's heading.
			transform.position = hit.point + Vector3.up * 0.08f;
			transform.rotation = Quaternion.LookRotation(Vector3.down, transform.parent.forward);
		} else {
			GetComponent<Renderer>().enabled = false;
		}
	}

	public void OnKill() {
		gameObject.SetActiveFast(false);
	}
}
