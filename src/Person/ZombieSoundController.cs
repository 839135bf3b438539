/*
 * Plays zombie sound clips as one-shots through one serialized AudioSource, and skips any clip
 * that is left unassigned.
 */
using UnityEngine;

namespace Person
{
    public class ZombieSoundController : MonoBehaviour
    {
        [SerializeField] private AudioSource _auPlay;

        [SerializeField] private AudioClip _dieClip;

        [SerializeField] private AudioClip _hurtClip;

        [SerializeField] private AudioClip _spawnClip;

        [SerializeField] private AudioClip _attackClip;

        void Start()
        {
        }

        void OnDestroy()
        {
        }

        public void PlayZombieDieSound()
        {
            if (_dieClip)
            {
                _auPlay.PlayOneShot(_dieClip);
            }
        }

        public void PlayZombieHurtSound()
        {
            // PlayOneShot does not change the source's clip, so this check only compares against
            // the clip assigned to the source itself.
            if (_hurtClip && _auPlay.clip != _hurtClip)
            {
                _auPlay.PlayOneShot(_hurtClip);
            }
        }

        public void PlaySpawnSound()
        {
            // Spawn and attack sounds are dropped, not queued, while the source reports that it is
            // playing.
            if (!_auPlay.isPlaying && _spawnClip)
            {
                _auPlay.PlayOneShot(_spawnClip);
            }
        }

        public void PlayAttackSound()
        {
            if (_attackClip && !_auPlay.isPlaying)
            {
                _auPlay.PlayOneShot(_attackClip);
            }
        }
    }
}
