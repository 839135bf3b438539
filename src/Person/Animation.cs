/*
 * Runs a legacy Animation clip as a movement mode. Enabling makes the Rigidbody kinematic so the
 * clip moves the transform, and disabling stops playback and hands control back to physics. While
 * the clip plays, LateUpdate can turn the object to face its horizontal travel, measured from the
 * position it recorded on the previous frame.
 */
using UnityEngine;

namespace Person
{
    public class Animation : Movement
    {
        [SerializeField] private string _animationName;
        [SerializeField] private WrapMode _wrapMode;
        [SerializeField] private bool _overrideRotation;
        [SerializeField] private float _playbackSpeed = 1;
        [SerializeField] private float _rotationSpeed = 5;

        private Vector3 _lastPosition;

        public override void Enable()
        {
            base.Enable();

            // Kinematic so physics does not fight the animated transform.
            GetComponent<Rigidbody>().isKinematic = true;
            var animation = GetComponent<UnityEngine.Animation>();
            animation.Play();

            // Seeds the previous position so the first LateUpdate measures real movement.
            _lastPosition = transform.position;

            if (string.IsNullOrEmpty(_animationName))
                return;
            
            animation[_animationName].wrapMode = _wrapMode;

            if (_playbackSpeed != 1)
            {
                animation[_animationName].speed = _playbackSpeed;
                
                if (_playbackSpeed > 0)
                    animation[_animationName].time = 0;
                // Reverse playback starts at the end: speed -2 on a 3 second clip starts at 3 and
                // reaches 0 after 1.5 seconds.
                if (_playbackSpeed < 0)
                    animation[_animationName].time = animation[_animationName].length;
            }
        }

        public void LateUpdate()
        {
            var animation = GetComponent<UnityEngine.Animation>();

            if (animation.isPlaying)
            {
                //Override rotation of certain animations.
                if (_overrideRotation == false)
                    return;

                var difference = transform.position - _lastPosition;
                // Height changes are dropped so the object only turns about the vertical axis.
                difference.y = 0;

                // The zero check skips LookRotation when there was no horizontal movement. With a
                // speed of 5 and a 0.02 second frame, each frame blends 10% toward the travel
                // direction.
                if (difference != Vector3.zero)
                    transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(difference),
                        _rotationSpeed * Time.deltaTime);

                _lastPosition = transform.position;
            }
        }

        public override void Disable()
        {
            GetComponent<UnityEngine.Animation>().Stop();
            GetComponent<Rigidbody>().isKinematic = false;            
        }
    }
}
