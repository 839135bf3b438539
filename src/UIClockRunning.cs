/*
 * Each frame, orbits this object around _ro's position on the z axis at _clockSpeed degrees per
 * second.
 */
using UnityEngine;

public class UIClockRunning : MonoBehaviour 
{
    [SerializeField] private Transform _ro;
    [SerializeField] private float _clockSpeed = 10f;

    private void Update ()
    {
        this.transform.RotateAround (this._ro.position, Vector3.forward, -this._clockSpeed * Time.deltaTime);
    }
}
