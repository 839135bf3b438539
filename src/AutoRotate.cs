/*
 * Spins its object every frame by _speed degrees per second around each axis; with
 * _ignoreTimeScale set it uses unscaled time, so it keeps turning when the time scale is zero.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {

	#region Serialize Fields

	// public properties.
	public bool _ignoreTimeScale;

	public Vector3 _speed = new Vector3(0, 40, 0);

	#endregion // Serialize Fields

	#region Unity Methods

	public void Update() {
		if (!_ignoreTimeScale) {
			transform.Rotate(_speed * Time.deltaTime);
		} else {
			transform.Rotate(_speed * Time.unscaledDeltaTime);
		}
	}
}
#endregion // Unity Methods
