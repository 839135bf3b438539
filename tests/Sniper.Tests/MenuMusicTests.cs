using System.Linq;
using Framework;
using UnityEngine;
using Xunit;

namespace Sniper.Tests
{
    public class MenuMusicTests : EngineTest
    {
        /// <summary>
        /// Index 0 is the music source and index 1 the one-shot sounds. Callers rely on that order.
        /// </summary>
        static AudioSource[] Sources()
        {
            return Object.FindObjectOfType<Music>().GetComponents<AudioSource>();
        }

        [Fact]
        public void MenuMusicStartsWhenTheMenusLoadAndEachUiSoundPlaysItsClip()
        {
            StartGame();
            var music = Sources()[0];
            var sounds = Sources()[1];
            Assert.True(music.isPlaying);
            Assert.Equal("MenuTheme", music.clip.name);
            Assert.Equal(0.6f, music.volume, 3);

            App.MenuMusic.PlayBackButtonClip();
            App.MenuMusic.PlayButtonClick();
            App.MenuMusic.PlayGetRewardSound();
            App.MenuMusic.PlayOpenOptionsSound();
            App.MenuMusic.PlayEquipWeaponSound();
            App.MenuMusic.PlayWheelRoSound();
            // The back button and a plain click both play ButtonPress.
            Assert.Equal(new[] { "ButtonPress", "ButtonPress", "GetReward", "OpenOptions", "EquipWeapon", "WheelRotate" },
                sounds.OneShots.Select(c => c.name));

            App.MenuMusic.Pause();
            Assert.False(music.isPlaying);
            App.MenuMusic.Unpause();
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void StopFadesTheMusicOutAndPlayStartsItAgainAtItsVolume()
        {
            StartGame();
            var music = Sources()[0];
            App.MenuMusic.Stop();
            EngineLoop.Run(1f);
            // A second into the fade the volume is near half of 0.6. It reaches 0 by 2.1 seconds.
            Assert.InRange(music.volume, 0.25f, 0.35f);
            EngineLoop.Run(1.1f);
            Assert.Equal(0f, music.volume);

            // Play restores the full 0.6 at once rather than fading in.
            App.MenuMusic.Play();
            Assert.Equal(0.6f, music.volume, 3);
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void OptionalMenuClipsPlayNothingWhenTheDataHasNone()
        {
            StartGame();
            // These clips are absent in this data, so the calls queue nothing.
            App.MenuMusic.PlayChangeLevelClip();
            App.MenuMusic.PlayChangeRegionClip();
            App.MenuMusic.PlayMissionStartSound();
            Assert.Empty(Sources()[1].OneShots);
        }
    }
}
