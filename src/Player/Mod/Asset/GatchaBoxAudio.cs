/*
 * Loads four audio clips, named in the inspector, from asset bundles and exposes them through
 * read-only properties. LoadAudio starts a coroutine on App.ModManager only while any clip is
 * still missing. The coroutine fetches the clips in a fixed order, one at a time, so the
 * properties may return null until it has finished.
 */
using System.Collections;
using UnityEngine;

namespace Player.Mod.Asset
{
    [System.Serializable]
    public class GatchaBoxAudio
    {
        [SerializeField, UnityObjectPicker(typeof(AudioClip))] string _gatchaStartName;
        [SerializeField, UnityObjectPicker(typeof(AudioClip))] string _gatchaBoxOpenName;
        [SerializeField, UnityObjectPicker(typeof(AudioClip))] string _gatchaModDeliveredName;
        [SerializeField, UnityObjectPicker(typeof(AudioClip))] string _GatchaModMovementName;

        AudioClip _loadedGatchaStart;
        AudioClip _loadedGatchaBoxOpen;
        AudioClip _loadedGatchaModDelivered;
        AudioClip _loadedGatchaModMovement;

        /// <summary>
        /// True only when all four clips are non-null, so after a partial load LoadAudio starts
        /// loading again.
        /// </summary>
        bool WasLoaded => _loadedGatchaStart != null && _loadedGatchaBoxOpen != null && _loadedGatchaModDelivered != null && _loadedGatchaModMovement != null;
        public AudioClip GatchaStart => _loadedGatchaStart;
        public AudioClip GatchaBoxOpen => _loadedGatchaBoxOpen;
        public AudioClip GatchaModDelivered => _loadedGatchaModDelivered;
        public AudioClip GatchaModMovement => _loadedGatchaModMovement;

        public void LoadAudio()
        {
            if (!WasLoaded)
                App.ModManager.StartCoroutine(LoadAudioAsset());
        }

        IEnumerator LoadAudioAsset()
        {
            // Each loop retries the same name once per frame until the lookup returns non-null,
            // and only then moves on to the next clip.
            while (_loadedGatchaStart == null)
            {
                _loadedGatchaStart = App.Bundles.LoadAsset<AudioClip>(_gatchaStartName);
                yield return null;
            }
            while (_loadedGatchaBoxOpen == null)
            {
                _loadedGatchaBoxOpen = App.Bundles.LoadAsset<AudioClip>(_gatchaBoxOpenName);
                yield return null;
            }
            while (_loadedGatchaModDelivered == null)
            {
                _loadedGatchaModDelivered = App.Bundles.LoadAsset<AudioClip>(_gatchaModDeliveredName);
                yield return null;
            }
            while (_loadedGatchaModMovement == null)
            {
                _loadedGatchaModMovement = App.Bundles.LoadAsset<AudioClip>(_GatchaModMovementName);
                yield return null;
            }
        }
    }
}
