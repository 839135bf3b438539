using System.Collections.Generic;
using Person;
using UnityEngine;
using Xunit;
using static Sniper.Tests.Inspector;

namespace Sniper.Tests
{
    public class SceneComponentTests : EngineTest
    {
        [Fact]
        public void AutoRotateTurnsBySpeedTimesScaledOrUnscaledTime()
        {
            var scaled = new GameObject("Scaled").AddComponent<AutoRotate>();
            var unscaled = new GameObject("Unscaled").AddComponent<AutoRotate>();
            unscaled._ignoreTimeScale = true;
            Time.timeScale = 0.5f;

            EngineLoop.Frame(1f);

            Assert.Equal(20f, scaled.transform.eulerAngles.y, 3);
            Assert.Equal(40f, unscaled.transform.eulerAngles.y, 3);
        }

        static ZombieSoundController Zombie(AudioClip[] clips)
        {
            var go = Prefab("Zombie", typeof(AudioSource));
            var sound = go.AddComponent<ZombieSoundController>();
            Set(sound, "_auPlay", go.GetComponent<AudioSource>());
            Set(sound, "_dieClip", clips[0]);
            Set(sound, "_hurtClip", clips[1]);
            Set(sound, "_spawnClip", clips[2]);
            Set(sound, "_attackClip", clips[3]);
            go.SetActive(true);
            return sound;
        }

        static AudioClip[] Clips() { return new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() }; }

        [Fact]
        public void ZombieSoundControllerPlaysEachOfItsClips()
        {
            var clips = Clips();
            var zombie = Zombie(clips);

            zombie.PlayZombieDieSound();
            zombie.PlayZombieHurtSound();
            zombie.PlaySpawnSound();
            zombie.PlayAttackSound();

            Assert.Equal(clips, zombie.GetComponent<AudioSource>().OneShots);
        }

        [Fact]
        public void OnlyTheDeathSoundLayersOverASourceThatPlaysTheHurtClip()
        {
            var clips = Clips();
            var zombie = Zombie(clips);
            var source = zombie.GetComponent<AudioSource>();
            source.clip = clips[1];
            source.Play();

            zombie.PlayZombieHurtSound();
            zombie.PlaySpawnSound();
            zombie.PlayAttackSound();
            zombie.PlayZombieDieSound();

            Assert.Equal(new[] { clips[0] }, source.OneShots);
        }

        [Fact]
        public void GetOrAddComponentAddsOnlyWhenMissing()
        {
            var go = new GameObject("Holder");
            var added = go.transform.GetOrAddComponent<AudioSource>();
            Assert.Same(added, go.transform.GetOrAddComponent<AudioSource>());
            Assert.Single(go.GetComponents<AudioSource>());
        }

        [Fact]
        public void EnabledAllSetsTheObjectAndItsChildren()
        {
            var parent = new GameObject("Parent").AddComponent<Animator>();
            var child = new GameObject("Child").AddComponent<Animator>();
            child.transform.SetParent(parent.transform);

            parent.EnabledAll(false);

            Assert.False(parent.enabled);
            Assert.False(child.enabled);
        }

        [Fact]
        public void SortComponentByDistancePutsTheNearestFirst()
        {
            var list = new List<Transform>();
            foreach (float z in new[] { 5f, -1f, 3f })
            {
                var t = new GameObject("At" + z).transform;
                t.position = new Vector3(0, 0, z);
                list.Add(t);
            }

            list.SortComponentByDistance();

            Assert.Equal(new[] { -1f, 3f, 5f }, list.ConvertAll(t => t.position.z));
        }
    }
}
