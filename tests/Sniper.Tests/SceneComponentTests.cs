/*
 * Tests small scene components and extension methods inside EngineTest's engine loop. These
 * include rotation by time, one-shot zombie sounds, adding a component only when missing, enabling
 * a whole hierarchy, sorting by distance, reload states that set Animator speed, a transformed
 * bounding volume, and a camera fitted between two markers. Components are wired by direct field
 * writes or through the statically imported Prefab and Set. Each test checks the result after a
 * frame or a direct call.
 */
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
            // The unscaled rotator ignores Time.timeScale.
            unscaled._ignoreTimeScale = true;
            Time.timeScale = 0.5f;

            // After one 1 s frame at timeScale 0.5, the scaled rotator turns 20 degrees and the
            // unscaled one 40. Together these imply a speed of 40 degrees per second.
            EngineLoop.Frame(1f);

            Assert.Equal(20f, scaled.transform.eulerAngles.y, 3);
            Assert.Equal(40f, unscaled.transform.eulerAngles.y, 3);
        }

        /// <summary>
        /// The clips are wired in order: die, hurt, spawn, attack. That matches the call order in
        /// the first sound test, so the recorded one-shots equal the array.
        /// </summary>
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

            // OneShots records each PlayOneShot clip in call order.
            Assert.Equal(clips, zombie.GetComponent<AudioSource>().OneShots);
        }

        [Fact]
        public void OnlyTheDeathSoundLayersOverASourceThatPlaysTheHurtClip()
        {
            var clips = Clips();
            var zombie = Zombie(clips);
            var source = zombie.GetComponent<AudioSource>();
            // With the source already playing the hurt clip, the hurt, spawn and attack calls add
            // nothing; only the die clip is layered on top.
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
            // A second call returns the existing source instead of adding one, which leaves
            // exactly one AudioSource.
            Assert.Same(added, go.transform.GetOrAddComponent<AudioSource>());
            Assert.Single(go.GetComponents<AudioSource>());
        }

        [Fact]
        public void EnabledAllSetsTheObjectAndItsChildren()
        {
            var parent = new GameObject("Parent").AddComponent<Animator>();
            var child = new GameObject("Child").AddComponent<Animator>();
            child.transform.SetParent(parent.transform);

            // Called on the parent's Animator, it also disables the child's Animator.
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

            // All three points lie on the z axis, so the order -1, 3, 5 matches distances 1, 3, 5
            // from the origin.
            Assert.Equal(new[] { -1f, 3f, 5f }, list.ConvertAll(t => t.position.z));
        }

        /// <summary>
        /// Reload has length 2 and carries PersonRifleReloadBehaviour; WeaponReload has length 1
        /// and carries WeaponReloadBehaviour; Idle has no behaviour. The start speed and
        /// ReloadDuration come from the caller.
        /// </summary>
        static Animator Rifleman(float speed, float reloadDuration)
        {
            var controller = new RuntimeAnimatorController();
            controller.AddState("Reload", 2f, ScriptableObject.CreateInstance<PersonRifleReloadBehaviour>());
            controller.AddState("WeaponReload", 1f, ScriptableObject.CreateInstance<WeaponReloadBehaviour>());
            controller.AddState("Idle", 1f);
            var animator = new GameObject("Rifleman").AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            animator.speed = speed;
            animator.SetFloat("ReloadDuration", reloadDuration);
            return animator;
        }

        [Fact]
        public void ReloadStatesSetTheAnimatorsSpeedAndRestoreItOnLeaving()
        {
            var animator = Rifleman(1.5f, 0.5f);

            animator.Play("Reload");
            // A 2 s Reload fitted into a 0.5 s duration gives speed 2 / 0.5 = 4. Leaving for Idle
            // restores the earlier 1.5.
            Assert.Equal(4f, animator.speed);
            animator.Play("Idle");
            Assert.Equal(1.5f, animator.speed);

            animator.Play("WeaponReload");
            animator.speed = 3f;
            animator.Play("Idle");
            // Leaving WeaponReload sets speed 1, not the 1.5 from before it or the 3 set while it
            // played.
            Assert.Equal(1f, animator.speed);
        }

        [Fact]
        public void AReloadWithoutADurationKeepsTheSpeed()
        {
            var animator = Rifleman(1.5f, 0f);
            animator.Play("Reload");
            // With ReloadDuration 0, entering Reload leaves the speed at 1.5.
            Assert.Equal(1.5f, animator.speed);
        }

        [Fact]
        public void VolumeContainsPointsInItsTransformedBoxAndPicksPointsInside()
        {
            var volume = Prefab("Volume").AddComponent<Volume>();
            // A 2×2×2 box at the origin, moved to x = 10 and scaled 2 on x, spans x 8 to 12 and y
            // -1 to 1. That puts (11.5, 0.5) inside, (12.5, 0) outside on x and (10, 1.5) outside
            // on y.
            Set(volume, "_bounds", new Bounds(Vector3.zero, new Vector3(2, 2, 2)));
            volume.transform.position = new Vector3(10, 0, 0);
            volume.transform.localScale = new Vector3(2, 1, 1);
            volume.gameObject.SetActive(true);

            Assert.True(volume.Contains(new Vector3(11.5f, 0.5f, 0)));
            Assert.False(volume.Contains(new Vector3(12.5f, 0, 0)));
            Assert.False(volume.Contains(new Vector3(10, 1.5f, 0)));

            Assert.Equal(new Vector3(10, 0, 0), volume.Center);
            Assert.Equal(new Vector3(10, 0, 0), volume.TransformedBound.center);

            // With a fixed seed the draws repeat. Every point lies in RawBounds, and the
            // x-not-equal-to-y check shows the axes are not drawn from one shared value.
            Random.InitState(7);
            var points = new List<Vector3>();
            for (int i = 0; i < 20; i++) points.Add(volume.RandomPoint);
            Assert.All(points, p => Assert.True(volume.RawBounds.Contains(p)));
            Assert.Contains(points, p => p.x != p.y);
        }

        [Fact]
        public void CameraViewPortFitsTheCameraBetweenItsMarkers()
        {
            var source = new GameObject("Main").AddComponent<Camera>();
            source.orthographic = true;
            source.transform.position = new Vector3(0, 0, -10);
            Transform topLeft = new GameObject("TopLeft").transform, bottomRight = new GameObject("BottomRight").transform;
            // The source camera keeps its default orthographic size of 5, so it sees ±5 vertically
            // and ±5 × aspect horizontally. Markers at half those extents frame the middle half,
            // giving a rect of 0.25, 0.25, 0.5, 0.5; the size 3 equals fullSize 6 times the rect
            // height 0.5.
            float halfWidth = 5f * Screen.width / Screen.height;
            topLeft.position = new Vector3(-halfWidth / 2, 2.5f, 0);
            bottomRight.position = new Vector3(halfWidth / 2, -2.5f, 0);
            var go = Prefab("View", typeof(Camera));
            var view = go.AddComponent<UGUICameraViewPort>();
            view.fullSize = 6f;
            view.sourceCamera = source;
            view.topLeft = topLeft;
            view.bottomRight = bottomRight;
            go.SetActive(true);
            var camera = go.GetComponent<Camera>();

            EngineLoop.Frame(0.1f);
            Assert.Equal(0.25f, camera.rect.x, 4);
            Assert.Equal(0.25f, camera.rect.y, 4);
            Assert.Equal(0.5f, camera.rect.width, 4);
            Assert.Equal(0.5f, camera.rect.height, 4);
            Assert.Equal(3f, camera.orthographicSize, 4);

            // Once a marker is inactive, the next frame disables the fitted camera.
            topLeft.gameObject.SetActive(false);
            EngineLoop.Frame(0.1f);
            Assert.False(camera.enabled);
        }
    }
}
