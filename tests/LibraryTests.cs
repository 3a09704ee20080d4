/*
 * Drives camera, energy, input, bar, text, fade, alpha-curve, audio, popup and bullet components
 * through the engine and checks the results frame by frame. Each test builds its objects inside a
 * Host through Scene, which hands the built tuple back. The test then calls the components'
 * methods directly, or advances time with Engine.Frame and Engine.Run, before asserting on
 * positions, colours, texts or flags. Components are configured by chained Set calls that take a
 * field name as a string, so these strings have to match the components' own fields. Time-based
 * checks depend on the order of the Run calls, since each one adds to the time the earlier ones
 * already ran.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRen.Audio;
using PelraRen.Effect.Camera;
using PelraRen.Energy;
using PelraRen.Input;
using PelraRen.Utility;
using PelraRen.Ux;
using PelraRen.Weapon;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Effect, Energy, Input, Ux and Weapon components on scene objects, driven by the engine.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// Runs the builder inside a new Host and returns what it built, through the captured
        /// local. The value is only filled in if the Host constructor invokes the builder before it
        /// returns; otherwise default(T) comes back and the test fails on a null component.
        /// </summary>
        private static T Scene<T>(System.Func<T> build)
        {
            T built = default;
            new Host(() => built = build());
            return built;
        }

        /// <summary>
        /// Makes a bare named object with no parent at the given world position and returns its
        /// Transform, for cameras, targets and hit points.
        /// </summary>
        private static Transform At(string name, Vector3 position) => Scenes.Create(name, null, position).transform;

        [Fact]
        public void CameraDistanceFollowAndLimitMoveTheCamera()
        {
            var (camera, target, distance, follow, smooth, limit) = Scene(() =>
            {
                var cam = At("Camera", Vector3.zero);
                var aim = At("Target", new Vector3(10, 1, 1));
                return (cam, aim,
                    Scenes.Add<CameraDistance>("Distance").Set("targetCamera", cam).Set("target", aim).Set("maxDistance", 5f),
                    Scenes.Add<CameraFollow>("Follow").Set("targetCamera", cam).Set("target", aim).Set("pivot", new Vector3(0, 2, -5)),
                    Scenes.Add<CameraFollow>("Smooth").Set("targetCamera", cam).Set("target", aim).Set("followType", FollowType.SmoothDamp).Set("smoothTime", Vector3.one * 0.3f),
                    Scenes.Add<CameraLimit>("Limit").Set("targetCamera", cam).Set("axis", Axis.Vertical).Set("minimum", -1f).Set("maximum", 2f));
            });
            // With the camera at the origin, the target at (10, 1, 1) and maxDistance 5, the
            // camera ends at (5, 0, 0): five units short of the target along x, with y and z
            // unchanged.
            distance.Apply(0.1f);
            Assert.Equal(new Vector3(5, 0, 0), camera.position);
            // With the target moved to x -10, the camera follows to x -5, again 5 short on the
            // target's side.
            target.position = new Vector3(-10, 1, 1);
            distance.Apply(0.1f);
            Assert.Equal(new Vector3(-5, 0, 0), camera.position);
            // Follow puts the camera at the target plus the pivot: (-10, 1, 1) + (0, 2, -5) =
            // (-10, 3, -4).
            follow.Apply(0.1f);
            Assert.Equal(new Vector3(-10, 3, -4), camera.position);
            // After one frame the smooth-damp follow has left the origin but not reached x -10, so
            // it covers only part of the way per step.
            camera.position = Vector3.zero;
            Engine.Frame();
            smooth.Apply(Time.deltaTime);
            Assert.InRange(camera.position.x, -9.9f, -0.01f);
            // Three hundred more steps let the damping settle exactly on the target position.
            for (int i = 0; i < 300; i++) smooth.Apply(Time.deltaTime);
            Assert.True(target.position == camera.position);
            // The vertical limit runs from -1 to 2: a y of 5 is clamped to 2, and a y of -3 to -1.
            camera.position = new Vector3(0, 5, 0);
            limit.Apply(0.1f);
            Assert.Equal(2f, camera.position.y);
            camera.position = new Vector3(0, -3, 0);
            limit.Apply(0.1f);
            Assert.Equal(-1f, camera.position.y);
        }

        [Fact]
        public void CameraZoomRunsItsCurveOverTimeByStepsAndToTheMaximum()
        {
            var (camera, zoom) = Scene(() =>
            {
                // The normalized curve spans 2 seconds and 8 units, so from z -10 a full zoom in
                // reaches -2; with 4 steps, each step is 2 units.
                var cam = At("Camera", new Vector3(0, 0, -10));
                var curve = new AnimationCurveNormalized { duration = 2f, maxValue = 8f };
                return (cam, Scenes.Add<CameraZoom>("Zoom").Set("targetCamera", cam).Set("curveNormalized", curve).Set("steps", 4));
            });
            // Half the curve's 2 s duration moves half of the 8 units: -10 + 4 = -6. A longer
            // Apply stops at the curve's end: -10 + 8 = -2.
            zoom.ZoomIn();
            zoom.Apply(1f);
            Assert.Equal(-6f, camera.position.z, 4);
            zoom.Apply(5f);
            Assert.Equal(-2f, camera.position.z, 4);
            // Zooming out for 0.5 s of the 2 s curve takes back a quarter of 8: -2 - 2 = -4. The
            // next Apply of 5 s returns to the start.
            zoom.ZoomOut();
            zoom.Apply(0.5f);
            Assert.Equal(-4f, camera.position.z, 4);
            zoom.Apply(5f);
            // A step out from the start of the curve has nowhere to go.
            zoom.StepOut();
            zoom.Apply(0f);
            Assert.Equal(-10f, camera.position.z, 4);
            // One of the 4 steps in covers 8 / 4 = 2 units: -10 + 2 = -8.
            zoom.StepIn();
            zoom.Apply(0f);
            Assert.Equal(-8f, camera.position.z, 4);
            zoom.ZoomMax(true);
            zoom.Apply(0f);
            // The camera is moved to the origin, yet after a second of zooming to the maximum it
            // sits at -2 = -10 + 8. So the zoom writes z from its starting -10, not from the
            // camera's current position.
            camera.position = Vector3.zero;
            zoom.Apply(1f);
            Assert.Equal(-2f, camera.position.z, 4);
        }

        [Fact]
        public void EnergyStaysWithinItsRangeAndWeakPointsDrainIt()
        {
            var (energy, weakPoint) = Scene(() =>
            {
                var e = Scenes.Add<AEnergy>("Energy").Set("maxEnergy", 50f);
                return (e, Scenes.Add<AWeakPoint>("Weak Point").Set("energy", e));
            });
            // A new energy starts full: 50 of 50, normalized 1.
            Assert.Equal((50f, 1f), (energy.ActualEnergy, energy.Normalize));
            // The weak point passes its damage to the energy: 50 - 20 = 30, normalized 30 / 50 =
            // 0.6.
            weakPoint.Damage(20);
            Assert.Equal(30f, energy.ActualEnergy);
            Assert.Equal(0.6f, energy.Normalize, 5);
            // Modify clamps to the range: 30 + 100 stops at the maximum of 50, and 50 - 80 stops
            // at 0.
            energy.Modify(100);
            Assert.Equal(50f, energy.ActualEnergy);
            energy.Modify(-80);
            Assert.Equal(0f, energy.ActualEnergy);
        }

        [Fact]
        public void InputsReportKeysAxesAndSimulation()
        {
            var (key, mouse, axis, pad, pad2) = Scene(() => (
                Scenes.Add<KeyboardButton>("Key").Set("keyCode", KeyCode.Space),
                Scenes.Add<MouseButton>("Mouse").Set("mouseCode", MouseCode.Right),
                Scenes.Add<Axis1DButton>("Axis"),
                Scenes.Add<PadAxis1D>("Pad").Set("axis", "Vertical"),
                Scenes.Add<PadAxis2D>("Pad 2D")));
            IButton[] buttons = { key, mouse };
            // For each button, Edges writes D, H and U for GetDown, Get and GetUp, or a dash where
            // that one is false, and joins the buttons with a space.
            string Edges() => string.Join(" ", buttons.Select(b => (b.GetDown() ? "D" : "-") + (b.Get() ? "H" : "-") + (b.GetUp() ? "U" : "-")));
            // Space drives the keyboard button and Mouse1 drives the right mouse button; both are
            // set together each frame.
            var codes = new[] { KeyCode.Space, KeyCode.Mouse1 };
            var seen = new List<string>();
            foreach (bool down in new[] { true, true, false, false })
            {
                foreach (var code in codes) Input.SetKey(code, down);
                Engine.Frame();
                seen.Add(Edges());
            }
            // Press, hold, release and rest give one state per frame: down and held on the press
            // frame, held only while kept, up on the release frame, and nothing after.
            Assert.Equal(new[] { "DH- DH-", "-H- -H-", "--U --U", "--- ---" }, seen);
            // A simulated press reports down, held and up at once, without a frame passing; ending
            // the simulation clears all three.
            key.StartSimulate(true);
            mouse.StartSimulate(true);
            Assert.Equal("DHU DHU", Edges());
            key.EndSimulate();
            mouse.EndSimulate();
            Assert.Equal("--- ---", Edges());

            var phases = new List<(float, float, float)>();
            // Each value is set and then one frame is run. The axis button reports the sign of the
            // press as -1 or 1 in whatever phase it is in, so -0.5 after a held -1 already counts
            // as the release, reported as -1.
            foreach (float value in new[] { -1f, -1f, -0.5f, 0f, 1f, 1f, 0f, 0f, 1f, 0f, 0f })
            {
                Input.SetAxis("Horizontal", value);
                Engine.Frame();
                phases.Add((axis.GetDown(), axis.Get(), axis.GetUp()));
            }
            // A press held and let go part way, a press let go straight to rest, then a one-frame tap.
            Assert.Equal(new[] { (-1f, 0f, 0f), (0f, -1f, 0f), (0f, 0f, -1f), (0f, 0f, 0f), (1f, 0f, 0f), (0f, 1f, 0f), (0f, 0f, 1f),
                (0f, 0f, 0f), (1f, 0f, 0f), (0f, 0f, 1f), (0f, 0f, 0f) }, phases);

            // PadAxis1D reads the named Vertical axis, and PadAxis2D returns Horizontal as x and
            // Vertical as y; both are read straight away, without a frame.
            Input.SetAxis("Vertical", 0.25f);
            Input.SetAxis("Horizontal", -0.5f);
            Assert.Equal((0.25f, new Vector2(-0.5f, 0.25f)), (pad.Get(), pad2.Get()));
            // A simulated value overrides the axis reading; after EndSimulate, the 1D pad reads
            // 0.25 from the axis again.
            pad.StartSimulate(2f);
            pad2.StartSimulate(Vector2.one);
            Assert.Equal((2f, Vector2.one), (pad.Get(), pad2.Get()));
            pad.EndSimulate();
            Assert.Equal(0.25f, pad.Get());
        }

        [Fact]
        public void BarsShowThatManyIconsAndThePlusPastThem()
        {
            var (icons, plus, bar, cap) = Scene(() =>
            {
                var images = Enumerable.Range(0, 3).Select(i => Scenes.Ui<Image>("Icon " + i)).ToList();
                var more = Scenes.Ui<Image>("Plus");
                return (images, more, Scenes.Add<AImageBar>("Bar").Set("icons", images),
                    Scenes.Add<CapImageBar>("Cap").Set("icons", images).Set("plus", more));
            });
            // With three icons, a value of 2 shows the first two and hides the third.
            bar.Set(2);
            Assert.Equal(new[] { true, true, false }, icons.Select(i => i.gameObject.activeSelf));
            // For 4, the cap bar shows all three icons and the plus icon too, because 4 is more
            // than there are icons; at exactly 3 the plus is hidden.
            cap.Set(4);
            Assert.True(icons.All(i => i.gameObject.activeSelf) && plus.gameObject.activeSelf);
            cap.Set(3);
            Assert.False(plus.gameObject.activeSelf);
        }

        [Fact]
        public void TextsRefreshShowEnergyAndTypeTheirStory()
        {
            var (tmp, tmpRefresh, text, textRefresh, writer) = Scene(() =>
            {
                // TextEnergy writes through the TMP refresh into the label. The typewriter writes
                // through its own UITextRefresh into the same UI Text as UI Refresh, so both kinds
                // of check read one text.
                var label = Scenes.Label("Label");
                var uiText = Scenes.Ui<Text>("Text");
                var refresh = Scenes.Add<TMProRefresh>("Refresh").Set("textToUpdate", label);
                Scenes.Add<TextEnergy>("Energy").Set("energyText", refresh).Set("maxEnergy", 80f);
                return (label, refresh, uiText, Scenes.Add<UITextRefresh>("UI Refresh").Set("textToUpdate", uiText),
                    Scenes.Add<TextTypeWriter>("Writer").Set("textRefresh", Scenes.Add<UITextRefresh>("Story").Set("textToUpdate", uiText)).Set("story", "abc").Set("delay", 0.1f));
            });
            // After one frame the label shows 80, the maxEnergy set on TextEnergy.
            Engine.Frame();
            Assert.Equal("80", tmp.text);
            // Initialize empties the text, for both kinds of refresh.
            tmpRefresh.Initialize();
            Assert.Equal("", tmp.text);
            textRefresh.Text = "hello";
            Assert.Equal("hello", text.text);
            textRefresh.Initialize();
            Assert.Equal("", textRefresh.Text);

            // Play shows the first letter at once, then one more letter per 0.1 s delay. Running
            // 0.3 s, more than the last letter needs, still ends at abc.
            writer.Play();
            Assert.Equal("a", text.text);
            Engine.Run(0.1f);
            Assert.Equal("ab", text.text);
            Engine.Run(0.3f);
            Assert.Equal("abc", text.text);
        }

        [Fact]
        public void FaderAndWipeRunTheirCurvesInAndOut()
        {
            var (image, fader, top, bottom, wipe, topWipe) = Scene(() =>
            {
                var faded = Scenes.Ui<Image>("Faded");
                // Top and Bottom sit under a RectTransform canvas, with Top 100 units up; the Top
                // Wipe, of type 0, holds only its own Lid image.
                var canvas = Scenes.Create("Canvas", null, default, typeof(RectTransform)).transform;
                var up = Scenes.Ui<Image>("Top", canvas);
                up.transform.localPosition = new Vector3(0, 100, 0);
                var down = Scenes.Ui<Image>("Bottom", canvas);
                return (faded, Scenes.Add<ImageFader>("Fader").Set("image", faded).Set("curve", AnimationCurve.Linear(0, 0, 1, 1)).Set("fadeAtStart", true),
                    up, down, Scenes.Add<ImageWipe>("Wipe").Set("images", new List<Image> { up, down }).Set("curve", AnimationCurve.Linear(0, 0, 1, 1)),
                    Scenes.Add<ImageWipe>("Top Wipe").Set("type", 0).Set("images", new List<Image> { Scenes.Ui<Image>("Lid", canvas) })
                        .Set("curve", AnimationCurve.Linear(0, 0, 1, 1)));
            });
            // Top and Bottom are in the main wipe's list, not in the Top Wipe's; before the main
            // wipe runs, they read -200 and 200.
            topWipe.WipeIn();
            Assert.Equal((-200f, 200f), (top.rectTransform.anchoredPosition.y, bottom.rectTransform.anchoredPosition.y));
            wipe.WipeIn();
            // The fader started on its own on a linear 0-to-1 curve, so 0.5 s in, its alpha is 0.5
            // and it is still transitioning.
            Engine.Run(0.5f);
            Assert.Equal(0.5f, image.color.a, 1);
            Assert.True(fader.IsTransitioning());
            // Another 0.6 s passes the 1 s curve end for all three components, and the main wipe
            // leaves Top at -100 and Bottom at 100.
            Engine.Run(0.6f);
            Assert.False(fader.IsTransitioning() || wipe.IsTransitioning() || topWipe.IsTransitioning());
            Assert.Equal((-100f, 100f), (top.rectTransform.anchoredPosition.y, bottom.rectTransform.anchoredPosition.y));
            // Fading out runs the curve back: 0.25 s in gives 1 - 0.25 = 0.75, and one more second
            // reaches 0. The wipe out returns Top to -200.
            fader.FadeOut();
            wipe.WipeOut();
            Engine.Run(0.25f);
            Assert.Equal(0.75f, image.color.a, 1);
            Engine.Run(1f);
            Assert.Equal(0f, image.color.a, 1);
            Assert.Equal(-200f, top.rectTransform.anchoredPosition.y);
        }

        [Fact]
        public void AlphaCurvesRunOnceOrLooped()
        {
            // The curve rises from 0 to 1 at 0.5 s and falls back to 0 at 1 s. The image copy runs
            // once with a red base colour; the text copy loops.
            var curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            var (image, once, text, looped) = Scene(() =>
            {
                var picture = Scenes.Ui<Image>("Image");
                var uiText = Scenes.Ui<Text>("Text");
                return (picture, Scenes.Add<ImageAlphaCurve>("Once").Set("target", picture).Set("curve", curve).Set("baseColor", new Color(1, 0, 0, 1)),
                    uiText, Scenes.Add<UITextAlphaCurve>("Looped").Set("target", uiText).Set("curve", curve).Set("loop", true));
            });
            // At 0.5 s both alphas are at the peak of 1, once rounded to two places.
            Engine.Run(0.5f);
            Assert.Equal((1f, 1f), ((float)System.Math.Round(image.color.a, 2), (float)System.Math.Round(text.color.a, 2)));
            // At 0.75 s the image is about half way down; one decimal of precision allows for the
            // curve's shape between its keys.
            Engine.Run(0.25f);
            Assert.Equal(0.5f, image.color.a, 1);
            // At 1.25 s the one-shot curve has ended: it has disabled itself and left the image at
            // its full base colour, while the looped one stays enabled.
            Engine.Run(0.5f);
            Assert.False(once.enabled);
            Assert.Equal(new Color(1, 0, 0, 1), image.color);
            Assert.True(looped.enabled);
            // At 1.55 s the looped alpha is back between 0.5 and 1, so the curve has wrapped
            // instead of staying at its 0 end.
            Engine.Run(0.3f);
            Assert.InRange(text.color.a, 0.5f, 1f);
        }

        [Fact]
        public void AudioSliderReadsAndChangesItsGroupsVolume()
        {
            // The test keeps the mixer so that it can read the Music volume the slider writes.
            var mixer = new AudioMixer();
            var (slider, audio) = Scene(() =>
            {
                Scenes.Add<AudioMixerManager>("Mixer").Set("audioMixer", mixer);
                var bar = Scenes.Add<Slider>("Slider");
                var control = Scenes.Add<AudioSlider>("Audio").Set("slider", bar).Set("mixerGroup", MixerGroup.Music).Set("steps", 4);
                // Sliding is hooked to the slider's value change here, so assigning slider.value
                // later also writes to the mixer.
                bar.onValueChanged.AddListener(_ => control.Sliding());
                return (bar, control);
            });
            // After one frame the slider shows full volume, 1.
            Engine.Frame();
            Assert.Equal(1f, slider.value);
            // The dB values match 20·log10 of the slider value: Minus with 4 steps gives 0.75 and
            // -2.50 dB, and 0.5 gives -6.02 dB.
            audio.Minus();
            mixer.GetFloat("Music", out float db);
            Assert.Equal(0.75f, slider.value);
            Assert.Equal(-2.5f, db, 2);
            // Two Plus steps from 0.75 stop at 1, which is 0 dB.
            audio.Plus();
            audio.Plus();
            mixer.GetFloat("Music", out db);
            Assert.Equal((1f, 0f), (slider.value, db));
            slider.value = 0.5f;
            mixer.GetFloat("Music", out db);
            Assert.Equal(-6.02f, db, 2);
            // Mute sets the slider to 0 and the group to -80 dB, and stores -80 under Volume Music
            // in PlayerPrefs.
            audio.Mute();
            mixer.GetFloat("Music", out db);
            Assert.Equal((0f, -80f), (slider.value, db));
            Assert.Equal(-80f, PlayerPrefs.GetFloat("Volume Music"));
        }

        [Fact]
        public void PopupShowsAFloatingTextAtTheLocationOnScreen()
        {
            var (canvas, location) = Scene(() =>
            {
                // The MainCamera tag makes this camera Camera.main, from which the hit point's
                // screen projection is read later.
                var cam = Scenes.Create("Camera", null, new Vector3(0, 0, -10), typeof(Camera));
                cam.tag = "MainCamera";
                // The pool holds a single popup, left inactive, for PopupController to hand out.
                var pool = Scenes.Add<FloatingTextPool>("Pool");
                var popup = Scenes.Create("Popup", pool.transform, default, typeof(RectTransform), typeof(FloatingText), typeof(TextMeshProUGUI));
                popup.GetComponent<FloatingText>().Set("text", popup.GetComponent<TextMeshProUGUI>());
                popup.SetActive(false);
                pool.Set("poolObjects", new List<Component> { popup.GetComponent<FloatingText>() });
                var screen = Scenes.Create("Canvas", null, default, typeof(RectTransform));
                Scenes.Add<PopupController>("Popups").Set("floatingTexts", pool).Set("canvas", screen);
                return (screen, At("Hit", new Vector3(1, 0, 0)));
            });
            // Popup is called statically with only a text and a location. The shown text then
            // turns up active under the canvas, at the hit point's screen x and y with z set to 0.
            PopupController.Popup("+100", location);
            var shown = canvas.GetComponentInChildren<TextMeshProUGUI>();
            Assert.Equal("+100", shown.text);
            Assert.True(shown.gameObject.activeInHierarchy);
            var expected = Camera.main.WorldToScreenPoint(location.position);
            Assert.Equal(new Vector3(expected.x, expected.y, 0), shown.transform.position);
        }

        [Fact]
        public void BulletWithImpactStopsOnATriggerUntilResetAndAPlainOneFliesOn()
        {
            var (bullet, graphic, physic, impact, plain) = Scene(() =>
            {
                // The impact bullet has three children: Graphic, Physic with a collider, and
                // Impact with an Animator whose one clip lasts 0.5 s. The plain bullet has only a
                // graphic and a physic.
                var root = Scenes.Create("Bullet", null, default, typeof(KinematicWithImpactBullet));
                var parts = (Scenes.Create("Graphic", root.transform), Scenes.Create("Physic", root.transform, default, typeof(MeshCollider)),
                    Scenes.Create("Impact", root.transform, default, typeof(Animator)));
                parts.Item3.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { length = 0.5f } } };
                var plainBullet = Scenes.Add<KinematicBullet>("Plain");
                return (root.GetComponent<KinematicWithImpactBullet>().Set("graphic", parts.Item1).Set("physic", parts.Item2).Set("impact", parts.Item3).Set("speed", 10f),
                    parts.Item1, parts.Item2, parts.Item3, plainBullet.Set("graphic", Scenes.Create("Plain Graphic", plainBullet.transform))
                        .Set("physic", Scenes.Create("Plain Physic", plainBullet.transform)).Set("speed", 10f));
            });
            Assert.False(impact.activeSelf);
            // At speed 10, after 0.5 s the bullet reaches z 5.
            Engine.Run(0.5f);
            Assert.Equal(5f, bullet.transform.position.z, 3);
            // Both bullets get the same trigger call, with the impact bullet's own collider.
            bullet.SendMessage("OnTriggerEnter", physic.GetComponent<Collider>());
            plain.SendMessage("OnTriggerEnter", physic.GetComponent<Collider>());
            // 0.4 s after the hit, the impact bullet has swapped its graphic and physic for the
            // impact and stopped at z 5. The plain one kept going: 5 + 10 × 0.4 = 9.
            Engine.Run(0.4f);
            Assert.True(impact.activeSelf);
            Assert.False(graphic.activeSelf || physic.activeSelf);
            Assert.Equal(5f, bullet.transform.position.z, 3);
            // A plain bullet has no hit behaviour of its own: it flies on.
            Assert.Equal(9f, plain.transform.position.z, 3);
            // Once the impact has played, the bullet is reset and flies on.
            Engine.Run(0.6f);
            // Another 0.6 s is past the 0.5 s clip, so the bullet is back to graphic and physic
            // and moving on from z 5. Depending on when the reset fell within those 0.6 s, it is
            // between 5 + 1 = 6 and 5 + 6 = 11.
            Assert.True(graphic.activeSelf && physic.activeSelf && !impact.activeSelf);
            Assert.InRange(bullet.transform.position.z, 6f, 11f);
        }
    }
}
