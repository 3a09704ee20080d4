/*
 * Plays the LostAndFound scene through a Host. Each test seeds Random, builds the scene and
 * advances it with host.Wait, Press, Execute or Engine.Run and Frame. It then reads the outcome
 * from the References and LevelSpawner singletons, the crowd's CharacterControllers and statics
 * such as Time.timeScale. Start and StartRound set up the preview or a running round. AimAt and
 * Shoot steer Input.mousePosition onto a moving character until a ray from the main camera hits
 * it, then fire. Characters may be destroyed between frames, so they are checked with Unity's ==
 * null.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LostAndFound;
using PelraRen.Template;
using Player;
using UnityEngine;
using Xunit;
using CharacterController = LostAndFound.CharacterController;

namespace Tests
{
    /// <summary>The game, played through the Player's LostAndFound scene.</summary>
    public class GameTests
    {
        /// <summary>
        /// Random is seeded before the Host builds the scene, so for a given seed its rolls repeat,
        /// which the tests passing 3 or 5 depend on. The 0.1 s wait runs the first frames, so the
        /// singletons and crowd exist before a test reads them.
        /// </summary>
        private static Host Start(int seed = 7)
        {
            Random.InitState(seed);
            var host = new Host(Scenes.LostAndFound);
            host.Wait(0.1f);
            return host;
        }

        /// <summary>
        /// The move and click at 640, 700 start the round, as
        /// FireOnThePreviewStartsTheRoundAndTheCountdown checks. The Host's replies are dropped.
        /// </summary>
        private static Host StartRound(int seed = 7)
        {
            var host = Start(seed);
            host.Execute("mouse 640 700", TextWriter.Null);
            host.Execute("press Mouse0", TextWriter.Null);
            return host;
        }

        /// <summary>
        /// The only disabled CharacterController is the preview, so this leaves the characters out
        /// in the scene.
        /// </summary>
        private static CharacterController[] Crowd() =>
            Object.FindObjectsOfType<CharacterController>().Where(c => c.enabled).ToArray();

        /// <summary>Moves the mouse onto the character until the camera's ray hits it first.</summary>
        private static bool AimAt(Host host, CharacterController character)
        {
            // Re-aims on each of up to six frames, since the character keeps walking. It counts as
            // aimed only when x is on screen and the nearest collider within 100 units along the
            // camera ray sits four transforms below the character, so another character in front
            // gives false.
            for (int i = 0; i < 6 && character != null; i++)
            {
                Input.mousePosition = Host.ScreenPoint(character);
                host.Wait(1f / 60f);
            }
            return character != null && Input.mousePosition.x > 0 && Input.mousePosition.x < Screen.width
                && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, 100)
                && hit.collider.transform.parent.parent.parent.parent == character.transform;
        }

        /// <summary>
        /// pick runs again on each try because the crowd changes. A failed try also waits 0.1 s,
        /// and after 600 of them the test fails. One press of Mouse0 fires, and the caller checks
        /// what that did.
        /// </summary>
        private static void Shoot(Host host, System.Func<CharacterController> pick)
        {
            for (int tries = 0; tries < 600; tries++)
            {
                var character = pick();
                if (character != null && AimAt(host, character))
                {
                    host.Press(KeyCode.Mouse0);
                    return;
                }
                host.Wait(0.1f);
            }
            Assert.Fail("nothing to aim at");
        }

        [Fact]
        public void StartsOnThePreviewWithTheCrowdWalking()
        {
            Start();
            var refs = References.instance;
            var spawner = LevelSpawner.instance;
            Assert.Equal(MenuState.Instructions, refs.menuManager.MenuState);
            Assert.False(refs.runMessage.enabled);
            Assert.False(refs.timeMessage.enabled);
            Assert.Equal(BaseCRTEffect.Preset.GreenTerminal, refs.crtEffect.predefinedModel);
            Assert.True(refs.mainTheme.isPlaying && refs.backgroundSfx.isPlaying);
            Assert.Equal("Wait for target", spawner.targetText.text);
            // Exactly one CharacterController is disabled: the preview, placed at the origin of
            // the object named Preview Position.
            var preview = Object.FindObjectsOfType<CharacterController>().Single(c => !c.enabled);
            Assert.Equal("Preview Position", preview.transform.parent.name);
            Assert.Equal(Vector3.zero, preview.transform.localPosition);
            Assert.Equal(10, Crowd().Length);
            Assert.All(Crowd(), c => Assert.True(c.characterMovement.enabled));
        }

        [Fact]
        public void FireOnThePreviewStartsTheRoundAndTheCountdown()
        {
            var host = StartRound();
            var refs = References.instance;
            Assert.Equal(MenuState.GameRun, refs.menuManager.MenuState);
            Assert.Equal(BaseCRTEffect.Preset.Default, refs.crtEffect.predefinedModel);
            Assert.True(refs.runMessage.enabled && refs.timeMessage.enabled);
            // Just under 30 s are left right after the click, so 2.5 s of Engine.Run takes 29.9xx
            // to 27.4xx.
            Assert.Matches(@"^00:29:9\d\d$", refs.timeMessage.text);
            Engine.Run(2.5f);
            Assert.Matches(@"^00:27:4\d\d$", refs.timeMessage.text);
            Assert.Equal(0, host.Failures);
        }

        [Fact]
        public void BystandersSpawnAtTheNextDepthWalkPauseAndLeave()
        {
            // With seed 3, one walker appears after 1 s at depth deeps[10], named by that depth
            // and with its local z equal to it; 1 s later one appears at deeps[11].
            var host = Start(3);
            var spawner = LevelSpawner.instance;
            host.Wait(1f);
            var walker = Crowd().Single(c => c.name == "Character (" + spawner.deeps[10] + ")");
            Assert.Equal(spawner.deeps[10], walker.transform.localPosition.z, 4);
            host.Wait(1f);
            Assert.Single(Crowd(), c => c.name == "Character (" + spawner.deeps[11] + ")");

            bool paused = false, walked = false;
            float lastX = walker.transform.position.x;
            // This runs for up to 3600 frames. Idle with x unchanged counts as a pause, and any
            // change in x counts as a step. Each step must follow the sign of the walker's forward
            // x and stay within ±12, and the walker must end destroyed.
            for (int frame = 0; frame < 60 * 60 && walker != null; frame++)
            {
                Engine.Frame();
                if (walker == null) break;
                float x = walker.transform.position.x;
                if (walker.characterMovement.IsIdle && x == lastX) paused = true;
                else if (x != lastX)
                {
                    walked = true;
                    Assert.Equal(System.Math.Sign(x - lastX), System.Math.Sign(walker.transform.forward.x));
                    Assert.InRange(x, -12.001f, 12.001f);
                }
                lastX = x;
            }
            Assert.True(walked && paused);
            Assert.True(walker == null);
        }

        [Fact]
        public void NoBystanderWearsTheTargetsWholeLook()
        {
            Start();
            string preview = Host.Look(Object.FindObjectsOfType<CharacterController>().Single(c => !c.enabled));
            // After 2000 Spawn(-1) calls, no character left in the crowd may have the preview's
            // exact Look string.
            for (int i = 0; i < 2000; i++) LevelSpawner.instance.Spawn(-1);
            Assert.DoesNotContain(preview, Crowd().Select(Host.Look));
        }

        [Fact]
        public void APresetBackwardWalkerCrossesFromTheEndAndPausesOnlyOnARollThatPasses()
        {
            var host = Start(5);
            // The prefab's movement is edited before Spawn, so the new walker takes forward -1 and
            // this idle setting. It starts at the far end, x = 12.
            var prefab = LevelSpawner.instance.characterPrefab.characterMovement;
            prefab.forward = -1;
            prefab.idle = new Vector2(0.02f, 1f);
            LevelSpawner.instance.Spawn(-1);
            var walker = Crowd().Single(c => c.name == "Character (-1)");
            Assert.Equal(12f, walker.transform.position.x, 3);
            bool paused = false;
            // Any of the 300 frames leaving x unchanged would be a pause. With seed 5 none occurs,
            // and the walker ends within ±11.
            for (int frame = 0; frame < 60 * 5; frame++)
            {
                float x = walker.transform.position.x;
                host.Wait(1f / 60f);
                paused |= walker.transform.position.x == x;
            }
            Assert.False(paused);
            Assert.InRange(walker.transform.position.x, -11f, 11f);
        }

        [Fact]
        public void TheTargetAppearsOnceWearingThePreviewAndCanEscape()
        {
            var host = StartRound();
            var spawner = LevelSpawner.instance;
            // The loop below polls every 0.1 s until the target is out. The target must be the one
            // Target-tagged character and must wear the preview's exact Look.
            string preview = Host.Look(Object.FindObjectsOfType<CharacterController>().Single(c => !c.enabled));
            while (!spawner.TargetSpawned) host.Wait(0.1f);
            var target = Crowd().Single(c => c.CompareTag("Target"));
            Assert.Equal(preview, Host.Look(target));
            Assert.Equal("Target in", spawner.targetText.text);
            while (target != null) host.Wait(0.5f);
            // Once the target walks off and is destroyed, the text reads Target escaped and no
            // Target remains.
            Assert.Equal("Target escaped", spawner.targetText.text);
            Assert.DoesNotContain(Crowd(), c => c.CompareTag("Target"));
        }

        [Fact]
        public void ShootingTheTargetWins()
        {
            var host = StartRound();
            // Until the target spawns the picker returns null, so Shoot keeps waiting. The hit
            // then slows time to a quarter and narrows the view to 18 degrees.
            Shoot(host, () => Crowd().FirstOrDefault(c => c.CompareTag("Target")));
            var refs = References.instance;
            Assert.Equal(0.25f, Time.timeScale);
            Assert.Equal(18f, Camera.main.fieldOfView, 3);
            Assert.True(LevelSpawner.instance.shoted);
            // Counting from the shot: a Worm clone exists by 6.5 s, the win screen shows with time
            // back at 1 by 10.5 s, and time stops at 0 by 15.6 s.
            host.Wait(6.5f);
            Assert.NotNull(Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Worm(Clone)"));
            host.Wait(4f);
            Assert.Equal(MenuState.GameWin, refs.menuManager.MenuState);
            Assert.Equal("You <color=\"green\">got it</color>!!\n GOOD JOB", refs.winMessage.text);
            Assert.Equal(1f, Time.timeScale);
            host.Wait(5.1f);
            Assert.Equal(0f, Time.timeScale);
        }

        /// <summary>
        /// A bystander here is a Character still moving with x strictly inside -6..6, nearer the
        /// middle than the ±12 ends.
        /// </summary>
        private static CharacterController Bystander() => Crowd().FirstOrDefault(c => c.CompareTag("Character")
            && c.characterMovement.enabled && c.transform.position.x > -6 && c.transform.position.x < 6);

        private static int Blood() => Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name == "Blood(Clone)");

        [Fact]
        public void ShootingABystanderLoses()
        {
            var host = StartRound();
            Shoot(host, Bystander);
            Assert.Equal(1, Blood());
            // A second shot during the slow motion, at any bystander in the close-up, is not taken.
            int next = 0;
            // next++ modulo the count moves each try on to the next living character, so whichever
            // one can be hit first is shot. GameRun and a single Blood afterwards show that this
            // shot was ignored.
            Shoot(host, () =>
            {
                var living = Crowd().Where(c => c.characterMovement.enabled).ToArray();
                return living[next++ % living.Length];
            });
            Assert.Equal(MenuState.GameRun, References.instance.menuManager.MenuState);
            Assert.Equal(1, Blood());
            host.Wait(6.5f);
            var refs = References.instance;
            Assert.Equal(MenuState.GameOver, refs.menuManager.MenuState);
            Assert.Equal("You kill an <color=\"red\">innocent</color>!!!\nINCOMPETENT", refs.overMessage.text);
        }

        [Fact]
        public void TheCountdownRunningOutLoses()
        {
            var host = StartRound();
            // At 29 s the round still runs. By 30.5 s the countdown has run out, the timer text is
            // hidden and the escaped-target loss shows.
            host.Wait(29f);
            Assert.Equal(MenuState.GameRun, References.instance.menuManager.MenuState);
            host.Wait(1.5f);
            Assert.Equal(MenuState.GameOver, References.instance.menuManager.MenuState);
            Assert.Equal("Target <color=\"red\">escaped</color>!!!\nWE ARE DOOMED", References.instance.overMessage.text);
            Assert.False(LevelSpawner.instance.timerText.enabled);
            // Once the round is over a shot is not taken.
            Shoot(host, Bystander);
            host.Wait(2f);
            Assert.Equal((0, 1f), (Blood(), Time.timeScale));
            Assert.StartsWith("Target", References.instance.overMessage.text);
        }

        [Fact]
        public void TheCrosshairFollowsTheMouseAndTheCameraYaws()
        {
            var host = Start();
            var crosshair = Object.FindObjectsOfType<UnityEngine.UI.Image>().Single(i => i.name == "Crosshair");
            // Mouse x of 0, 640 and 1280 gives yaws of 350 (-10 wrapped into 0..360), 0 and 10, so
            // the camera turns up to 10 degrees either side of x = 640. The crosshair sits on the
            // mouse point.
            foreach (var (x, yaw) in new[] { (0f, 350f), (640f, 0f), (1280f, 10f) })
            {
                host.Execute("mouse " + x + " 300", TextWriter.Null);
                host.Wait(1f / 60f);
                Assert.Equal(new Vector3(x, 300, 0), crosshair.transform.position);
                Assert.Equal(yaw, Camera.main.transform.eulerAngles.y, 2);
            }
        }

        [Fact]
        public void TheAmbientEffectsRun()
        {
            var host = Start();
            var fog = Object.FindObjectsOfType<MeshRenderer>().Single(r => r.name == "Fog").sharedMaterial;
            var lamp = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Lamp");
            var floor = Object.FindObjectsOfType<MeshRenderer>().Single(r => r.name == "Floor");
            float lowest = 1, highest = 0, lastYaw = lamp.localRotation.eulerAngles.y;
            for (int i = 0; i < 60 * 5; i++)
            {
                host.Wait(1f / 60f);
                lowest = System.Math.Min(lowest, fog.color.a);
                highest = System.Math.Max(highest, fog.color.a);
            }
            Assert.Equal(0.2f, lowest, 2);
            Assert.Equal(0.8f, highest, 2);
            Assert.NotEqual(lastYaw, lamp.localRotation.eulerAngles.y);
            float yaw = lamp.localRotation.eulerAngles.y;
            // The lamp's yaw has changed and stays within 20 degrees of 0, which eulerAngles gives
            // as 0..20 or 340..360.
            Assert.True(yaw <= 20.01f || yaw >= 339.99f);
            // Reading floor.material gives the renderer its own copy, which the later read sees
            // too. Its x offset is 0.2..0.3 about 5.1 s in and within 0..1 16 s later.
            Assert.InRange(floor.material.mainTextureOffset.x, 0.2f, 0.3f);
            host.Wait(16f);
            Assert.InRange(floor.material.mainTextureOffset.x, 0f, 1f);
        }

        [Fact]
        public void PauseClearAndQuitKeys()
        {
            var host = StartRound();
            host.Press(KeyCode.P);
            Assert.Equal(0f, Time.timeScale);
            host.Press(KeyCode.P);
            Assert.Equal(1f, Time.timeScale);

            var oldReferences = References.instance;
            PlayerPrefs.SetInt("Kept", 1);
            // Delete wipes PlayerPrefs and reloads. The old References is destroyed at once, and
            // 0.1 s later a fresh scene is on Instructions with ten walkers.
            host.Press(KeyCode.Delete);
            Assert.False(PlayerPrefs.HasKey("Kept"));
            Assert.True(oldReferences == null);
            host.Wait(0.1f);
            Assert.Equal(MenuState.Instructions, References.instance.menuManager.MenuState);
            Assert.Equal(10, Crowd().Length);

            var output = new StringWriter();
            // Each of these two commands makes the Host print one line starting with Commands:, so
            // two are counted.
            host.Execute("press Fire", output);
            host.Execute("wait", output);
            Assert.Equal(2, Regex.Matches(output.ToString(), "^Commands: ", RegexOptions.Multiline).Count);
            host.Execute("press Escape", output);
            Assert.True(host.Quit);
            Assert.Contains("Application quit.", output.ToString());
        }

        [Fact]
        public void TheCrtEffectProcessesEveryFrame()
        {
            var host = Start();
            var crt = References.instance.crtEffect;
            // Three frames add exactly three processed frames. Each goes from a screen-wide source
            // to the screen (null destination), with the GreenTerminal preset shown on the
            // instructions.
            int before = crt.ProcessedFrames;
            host.Wait(3 / 60f);
            Assert.Equal(before + 3, crt.ProcessedFrames);
            Assert.Null(crt.LastDestination);
            Assert.Equal(Screen.width, crt.LastSource.width);
            Assert.Equal(BaseCRTEffect.Preset.GreenTerminal, crt.LastPreset);

            // A camera built with a StandaloneCRTEffect is processed each frame from its creation.
            // Its own target texture, sized to the screen, is the source, and the destination is
            // null.
            var standaloneCamera = Scenes.Create("Standalone", null, default, typeof(Camera), typeof(StandaloneCRTEffect));
            var standalone = standaloneCamera.GetComponent<StandaloneCRTEffect>();
            host.Wait(2 / 60f);
            Assert.Equal(2, standalone.ProcessedFrames);
            var texture = standaloneCamera.GetComponent<Camera>().targetTexture;
            Assert.Same(texture, standalone.LastSource);
            Assert.Equal((Screen.width, Screen.height), (texture.width, texture.height));
            Assert.Null(standalone.LastDestination);
        }
    }
}
