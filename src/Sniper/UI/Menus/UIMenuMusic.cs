/*
 * Plays the menu music track and one-shot interface sounds through the Music player, using clips
 * from a serialized resources asset that SetData can replace. The track starts when the app raises
 * MenusLoaded while it is in the Menus state. _isPlaying and _currentAudio record what is playing,
 * so a repeated Play resumes and fades the same track back in instead of restarting it.
 */
using Framework;
using TelneDor.Audio.Loader;
using UnityEngine;

namespace Sniper.UI.Menus
{
    public class UIMenuMusic : MonoBehaviour
    {
        private const float FadeDuration = 2;

        [SerializeField]
        private MenuMusicResoucesData _data;

        private bool _isPlaying;
        private IAudioClipInfo _currentAudio;

     
        /// <summary>
        /// Does nothing in any app state other than Menus.
        /// </summary>
        public void Play()
        {
            if(App.State == App.AppState.Menus)
            {
                Play(_data.MenuMusic);
            }
        }

        public void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so the static event stops calling this
            // component once it is destroyed.
            App.MenusLoaded += AppOnMenusLoaded;
        }

        private void AppOnMenusLoaded()
        {
            Play();
        }

        private void Play(IAudioClipInfo music)
        {
            // Restarts from the beginning when nothing is marked as playing or a different track
            // is requested. Otherwise the same track is unpaused, for example after Pause, and
            // faded up to its own volume over FadeDuration.
            if (!_isPlaying || music != _currentAudio)
            {
                Music.Stop();
                _currentAudio = music;
                Music.Play(music);

                _isPlaying = true;
            }
            else
            {
                Music.UnPause();
                Music.FadeVolume(_currentAudio.Volume, FadeDuration);
            }
        }

        public void PlayBackButtonClip()
        {
            Music.Play(_data.ButtonPressClip.Clip, _data.ButtonPressClip.Volume);
        }

        public void PlayButtonClick()
        {
            Music.Play(_data.ButtonPressClip.Clip, _data.ButtonPressClip.Volume);
        }

        /// <summary>
        /// Fades out but never pauses or stops the track; the track is marked stopped, so a later
        /// Play starts the music again from the beginning.
        /// </summary>
        public void Stop()
        {
            Music.FadeVolume(0, FadeDuration);
            _isPlaying = false;
        }

        public void PlayUISound(AudioClip clip, float volume)
        {
            Music.Play(clip, volume);
        }



        public void PlayUISound(AudioClipInfo clipInfo)
        {
            PlayUISound(clipInfo.Clip, clipInfo.Volume);
        }

        public void PlayChangeLevelClip()
        {
            // These optional clips play only when a clip is assigned. The reward, options, equip
            // and wheel sounds below play without this check.
            if (_data.ChangeLevelClip.Clip)
            {
                PlayUISound(_data.ChangeLevelClip);
            }
        }


        public void PlayChangeRegionClip()
        {
            if (_data.ChangeRegionClip.Clip)
            {
                PlayUISound(_data.ChangeRegionClip);
            }
        }
        public void PlayMissionStartSound()
        {
            if(_data.MenuMissionStartClip.Clip)
            {
                PlayUISound(_data.MenuMissionStartClip);
            }
        }

        public void UncacheUnusedBundles()
        {
        }

        public void PlayGetRewardSound()
        {
            PlayUISound(_data.GetRewardClip);
        }

        public void PlayOpenOptionsSound()
        {
            PlayUISound(_data.OpenOptionsClip);
        }

        public void PlayEquipWeaponSound()
        {
            PlayUISound(_data.EquipWeaponClip);
        }

        public void PlayWheelRoSound()
        {
            PlayUISound(_data.WheelRoClip);
        }

        public void Pause()
        {
            Music.Pause();
        }

        public void Unpause()
        {
            Music.UnPause();
        }

        /// <summary>
        /// Sets the sounds as the editor would on App's object.
        /// </summary>
        public void SetData(MenuMusicResoucesData data)
        {
            _data = data;
        }

        private void OnDestroy()
        {
            App.MenusLoaded -= AppOnMenusLoaded;
        }
    }
}
