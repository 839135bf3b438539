/*
 * Picks a random target count at Start and derives a time limit from it, which it passes to the
 * level controller. The MissionStart event starts the countdown, fills the HUD and subscribes to
 * eliminations. Each elimination lowers the count, and reaching zero fires _onTargetCounterEnded,
 * optionally after a delay. The timer running out fires _onTimerEnded.
 */
using UnityEngine;
using TelneDor.Util;

namespace RandomMission
{
	public class TargetCounter : MonoBehaviour
	{
		[SerializeField]
		private Utils.Range _targetsToKill;
		[SerializeField]
		private float _secondsPerTarget;
		[SerializeField]
		private float _extraSeconds;
		[SerializeField]
		private bool _showCountOnHUD=true;
		[SerializeField]
		private string _hudCounterKey;
		[SerializeField]
		private string _hudTimerKey;
		[SerializeField]
		private float _targetCounterEndedDelay;
		
		[SerializeField]
		private Mission.Action _onTargetCounterEnded;
		[SerializeField]
		private Mission.Action _onTimerEnded;

		private int _totalTargets;
		private float _timer;
		private bool _running;

		public int TotalTargets
		{
			get {
				return _totalTargets;
			}
		}

		public float TotalTime
		{
			get {
				// This returns the live timer, so it equals the full limit only until the
				// countdown starts.
				return _timer;
			}
		}
		
		void Start()
		{
			_totalTargets = _targetsToKill.RandomInt;
			// With 5 targets, 4 seconds per target and 10 extra seconds, the limit is 30 seconds.
			_timer = _secondsPerTarget * _totalTargets + _extraSeconds;
			LevelController.Instance.TargetTime = _timer;
			EventManager.Instance.NotifyEvent += HandleNotifyEvent;
		}

		void Update()
		{
			if( _running )
			{
				_timer -= Time.deltaTime;
				if( _showCountOnHUD )
				{
					LevelController.Instance.HUD.OnScreenInfo2Content = Utils.ConvertToTimer(_timer);
				}
				// The timer ends once: clearing _running stops the count.
				if( _timer <= 0 )
				{
					_running = false;
					_onTimerEnded.PerformAction(gameObject);
					return;
				}
			}
		}

		void OnDestroy()
		{
			if( LevelController.Instance != null )
			{
				// Both singletons are checked because either may already be gone when this object
				// is destroyed.
				LevelController.Instance.TargetEliminated -= OnTargetEliminated;
			}
			if( EventManager.Instance != null )
			{
				EventManager.Instance.NotifyEvent -= HandleNotifyEvent;
			}
		}

		void HandleNotifyEvent (EventManager.Event ev)
		{
			if( ev.eventType == EventManager.EventType.MissionStart )
			{
				_running = true;
				if( _showCountOnHUD )
				{
					LevelController.Instance.HUD.ShowOnScreenInfo1 = true;
					LevelController.Instance.HUD.OnScreenInfoCaption = _hudCounterKey;
					LevelController.Instance.HUD.OnScreenInfoCotent = _totalTargets.ToString();
					LevelController.Instance.HUD.ShowOnScreenInfo2 = true;
					LevelController.Instance.HUD.OnScreenInfo2Caption = _hudTimerKey;
					LevelController.Instance.HUD.OnScreenInfo2Content = _timer.ToString();
				}
				// Subscribing only here means eliminations before the mission starts are not
				// counted.
				LevelController.Instance.TargetEliminated += OnTargetEliminated;
			}
		}

		void OnTargetEliminated (GameObject target, int count)
		{
			// The count is clamped so extra eliminations cannot drive it below zero.
			_totalTargets = Mathf.Max (0, _totalTargets - 1);
			if( _showCountOnHUD )
			{
				LevelController.Instance.HUD.OnScreenInfoCotent = _totalTargets.ToString();
			}
			if( _totalTargets <= 0 )
			{
				if( _targetCounterEndedDelay > 0 )
					Invoke ("TargetEndedFeedBack", _targetCounterEndedDelay);
				else
					TargetEndedFeedBack ();
			}
		}

		void TargetEndedFeedBack ()
		{
			_onTargetCounterEnded.PerformAction(gameObject);
		}
	}
}
