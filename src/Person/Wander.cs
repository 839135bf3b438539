/*
 * Drives a Rigidbody in a random wander across the horizontal plane. Enable starts a coroutine
 * that, after random delays, sets the shared _moveDirection to zero or to a random unit direction.
 * FixedUpdate reads that field, replacing it with a heading toward the Volume's center when the
 * body is outside it, or with zero during a damage reaction. It then pushes velocity toward the
 * target and turns to face the motion. Disable clears the flag, which ends the coroutine loop
 * after its current wait.
 */
using UnityEngine;
using System.Collections;

namespace Person
{
    public class Wander : Movement
    {
        [SerializeField]
        private float _moveSpeed = 1.5f;
        [SerializeField]
        private float _acceleration = 4f;
        [SerializeField]
        private float _changeMinTime = 1f;
        [SerializeField]
        private float _changeMaxTime = 5f;
        [SerializeField]
        private float _stopChance = .5f;
        [SerializeField]
        private float _rotationSpeed = 5f;
        [SerializeField]
        private Volume _moveSpace;

        private Vector2 _moveDirection;

        private bool _enabled;

        private void FixedUpdate()
        {
            if (!_enabled)
                return;

            // The containment test uses the full box, height included, so leaving it vertically
            // also triggers the steer back toward the center.
            if (_moveSpace != null && !_moveSpace.Contains(transform.position))
            {
                Vector3 dir = _moveSpace.Center - transform.position;
                Vector2 moveSpaceDirection = new Vector2(dir.x, dir.z);
                _moveDirection = moveSpaceDirection.normalized;
            }
            if (_onDamageReaction)
                _moveDirection = Vector2.zero;

            // A zero direction applies no force, so a stop only removes the push and the body
            // keeps whatever velocity other forces leave it.
            if (_moveDirection != Vector2.zero)
            {
                // Force is the gap between target and current velocity times _acceleration, e.g.
                // target 1.5 on x with current 0.5 gives (1.5 − 0.5) × 4 = 4 m/s². The target's y
                // is 0, so vertical velocity is pulled toward zero too.
                GetComponent<Rigidbody>().AddForce((new Vector3(_moveDirection.x, 0, _moveDirection.y) * _moveSpeed -
                    GetComponent<Rigidbody>().velocity) * _acceleration, ForceMode.Acceleration);
            }

            Vector3 horizontalVelocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0, GetComponent<Rigidbody>().velocity.z);
            // This guard stops LookRotation from being given a zero vector when the body is at
            // rest.
            if (horizontalVelocity != Vector3.zero)
            {
                // With a 0.02 s step and speed 5, each step moves 10% of the remaining angle
                // toward the heading.
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(horizontalVelocity), _rotationSpeed * Time.deltaTime);
            }
        }

        public override void Enable()
        {
            base.Enable();
            _enabled = true;
            StartCoroutine(Movement());
        }

        public override void Disable()
        {
            base.Disable();
            _enabled = false;
            _moveDirection = Vector2.zero;
        }

        private IEnumerator Movement()
        {
            // While enabled, picks a new direction or a stop after each random delay between the
            // min and max times.
            while (_enabled)
            {
                yield return new WaitForSeconds(Random.Range(_changeMinTime, _changeMaxTime));
                if (Random.value < _stopChance)
                    _moveDirection = Vector3.zero;
                else
                    _moveDirection = Random.insideUnitCircle.normalized;
            }
        }
    }
}
