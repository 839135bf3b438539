/*
 * A shootable target that registers with the level controller on Start and can patrol back and
 * forth along x between two bounds. A head hit or a high body hit takes it down at once, and a low
 * body hit takes it down only on the second one. Going down plays the "Hit" animation trigger and
 * reports the elimination to the level controller. It then hides the object after _hitFeedbackTime
 * seconds.
 */
using UnityEngine;

namespace RandomMission
{
	public class RangeTarget : MonoBehaviour
	{
		[SerializeField]
		private float _hitFeedbackTime = 0.5f;
		[SerializeField]
		private float _movingSpeedAccel = 1f;
		
		private Animator _animator;
		private bool _lowHit, _disabled;

		private bool _moving;
		private float _movingSpeed;
		private Vector3 _currentVelocity;
		private Vector3 _startPosition;
		private Vector3 _maxPosition;
		private Vector3 _minPosition;
		private bool _movingRight;

		public bool IsDisabled
		{
			get {
				return _disabled;
			}
		}

		public bool Moving
		{
			get {
				return _moving;
			}
			set {
				_moving = value;
			}
		}

		void Start()
		{
			_animator = GetComponent<Animator>();
			LevelController.Instance.RegisterTarget(gameObject);
		}

		void Update()
		{
			if( Moving )
			{
				if( _movingRight )
				{
					// SmoothDamp's smooth time is 1/_movingSpeedAccel, so an accel of 2 gives 0.5
					// s, and _movingSpeed caps the speed.
					transform.position = Vector3.SmoothDamp(transform.position, _maxPosition, ref _currentVelocity, (1f / _movingSpeedAccel), _movingSpeed);
					// SmoothDamp slows as it nears its goal, so the turn happens within 0.05 units
					// of the bound rather than at the bound itself.
					if( transform.position.x > (_maxPosition.x - 0.05f) )
					{
						_movingRight = false;
					}
				}
				else
				{
					transform.position = Vector3.SmoothDamp(transform.position, _minPosition, ref _currentVelocity, (1f / _movingSpeedAccel), _movingSpeed);
					if( transform.position.x < (_minPosition.x + 0.05f) )
					{
						_movingRight = true;
					}
				}
			}
		}

		public void SetMoving( float min, float max, float speed )
		{
			_movingSpeed = speed;
			_startPosition = transform.position;
			// The bounds always contain the start x: with start 3, min 5 and max 8, the patrol
			// runs from 3 to 8.
			_maxPosition = new Vector3 (Mathf.Max (_startPosition.x, max), _startPosition.y, _startPosition.z);
			_minPosition = new Vector3 (Mathf.Min (_startPosition.x, min), _startPosition.y, _startPosition.z);
			_movingRight = Random.value > 0.5f;
			// Clearing the velocity keeps motion from a previous call from carrying into the new
			// patrol.
			_currentVelocity = Vector3.zero;
			Moving = true;
		}

		void OnHeadHit()
		{
			// A head hit on a target already down is no headshot.
			if( _disabled )
				return;
			LevelController.Instance.ComputeHeadshot();
			Disable();
		}

		void OnBodyHitHight()
		{
			Disable();
		}

		void OnBodyHitLow()
		{
			if( _disabled )
				return;
		
			// The first low hit only marks the target, and the second takes it down.
			if (!_lowHit)
				_lowHit = true;
			else
				Disable ();
		}

		private void Disable()
		{
			// This guard reports each target's elimination at most once, whatever the mix of hits.
			if( _disabled )
				return;

			_animator.SetTrigger ("Hit");
			_disabled = true;
			LevelController.Instance.OnTargetEliminated(gameObject);
			Invoke ("OnEndedHitFeedback", _hitFeedbackTime);
		}

		void OnEndedHitFeedback()
		{
			gameObject.SetActive (false);
		}
	}
}
