/*
 * Checks the object pools and spawners as scenes set them up: handing out items in turn,
 * shuffling, filling from children, populating clones, putting items back, and spawning within a
 * box. Most tests build their objects inside a Host, keep references in locals captured by the
 * builder, and then call the pool or spawner directly. The first test runs the PoolTest and
 * SpawnerTest scenes through Program.Main, where a return of 0 means their testers passed. It then
 * checks that a scene with a broken tester reports failures. The last test checks the spawner's
 * gizmo outside a Host and then inside one.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRen.Pool;
using PelraRen.Pool.Test;
using PelraRen.Spawner.Test;
using PelraRen.Ux;
using Player;
using TMPro;
using UnityEngine;
using Xunit;
using PoolTester = PelraRen.Pool.Test.Tester;

namespace Tests
{
    /// <summary>The pools and spawners, on scene objects as a user of the library sets them up.</summary>
    public class PoolSpawnerTests
    {
        [Fact]
        public void TheTestScenesPassTheirTestersAndABrokenCheckFails()
        {
            // Program.Main returns 0 for each of the two named scenes when their testers pass.
            Assert.Equal(0, Program.Main(new[] { "PoolTest" }));
            Assert.Equal(0, Program.Main(new[] { "SpawnerTest" }));

            var broken = new Host(() =>
            {
                Scenes.PoolTest();
                // Clearing the tester's pool reference after the scene is built has to produce at
                // least one failure within 0.1 s, which shows the tester catches a broken setup.
                Object.FindObjectOfType<PoolTester>().initializeObjectPool = null;
            });
            broken.Wait(0.1f);
            Assert.True(broken.Failures >= 1);
        }

        [Fact]
        public void GetHandsOutRoundRobinAndWrapsItsIndex()
        {
            List<Component> items = null;
            InitializeObjectPool pool = null;
            new Host(() =>
            {
                pool = Scenes.Add<InitializeObjectPool>("Pool");
                items = Enumerable.Range(0, 3).Select(i => (Component)Scenes.Add<InitializeObject>("Item " + i, pool.transform)).ToList();
                pool.Set("poolObjects", new List<Component>(items));
            });
            // Three items handed out four times go 0, 1, 2 and back to 0.
            Assert.Equal(new[] { items[0], items[1], items[2], items[0] }, Enumerable.Range(0, 4).Select(_ => pool.Get()));
            // An index past the end wraps: 7 mod 3 = 1 gives the second item.
            Assert.Same(items[1], pool.Get(7));
        }

        [Fact]
        public void ShufflingKeepsTheSameItems()
        {
            List<Component> items = null;
            InitializeObjectPool pool = null;
            // Seeding the random generator makes the 8 shuffles give the same order on every run,
            // so the check that the order changed is repeatable.
            Random.InitState(11);
            new Host(() =>
            {
                pool = Scenes.Add<InitializeObjectPool>("Pool");
                items = Enumerable.Range(0, 5).Select(i => (Component)Scenes.Add<InitializeObject>("Item " + i, pool.transform)).ToList();
                pool.Set("poolObjects", new List<Component>(items)).Set("shuffleTimes", 8);
            });
            var handedOut = Enumerable.Range(0, 5).Select(_ => pool.Get()).ToList();
            // Sorted by name, both lists match, so shuffling reorders the five items without
            // losing or repeating any.
            Assert.Equal(items.OrderBy(i => i.name), handedOut.OrderBy(i => i.name));
            Assert.NotEqual(items, handedOut);
        }

        [Fact]
        public void ABasePoolFillsAndClearsOnlyWhatIsUnderIt()
        {
            APool pool = null;
            new Host(() =>
            {
                pool = Scenes.Add<APool>("Pool");
                // Box is a child of the pool and Lid is a child of Box, so the pool has one direct
                // child with one more below it.
                var box = Scenes.Add<InitializeObject>("Box", pool.transform);
                Scenes.Add<InitializeObject>("Lid", box.transform);
            });
            pool.Fill();
            // Six Gets after Fill never return the pool's own object.
            Assert.DoesNotContain(Enumerable.Range(0, 6).Select(pool.Get), item => item.gameObject == pool.gameObject);
            pool.Clear();
            // After Clear, no child at all is left under the pool.
            Assert.Equal(0, pool.transform.childCount);
        }

        [Fact]
        public void InitializeObjectPoolFillsAndNamesItsClones()
        {
            InitializeObjectPool pool = null;
            new Host(() =>
            {
                // The template is named Box (0) and sits outside the pool; Child B, under the
                // pool, is inactive.
                var template = Scenes.Add<InitializeObject>("Box (0)");
                pool = Scenes.Add<InitializeObjectPool>("Pool");
                Scenes.Add<InitializeObject>("Child A", pool.transform);
                Scenes.Add<InitializeObject>("Child B", pool.transform).gameObject.SetActive(false);
                pool.Set("poolObjects", new List<Component> { template }).Set("objectsToClone", new List<Component> { template }).Set("times", 2);
            });
            // A Count of 2 after Fill is the pool's two children, inactive Child B included, and
            // not the one-item list it was given.
            pool.Fill();
            Assert.Equal(2, pool.Count);
            // Populate adds 2 clones after the existing children. They are named Box (0) and Box
            // (1), not Box (0) (0), so the template's own index suffix is not repeated.
            pool.Populate();
            Assert.Equal(new[] { "Child A", "Child B", "Box (0)", "Box (1)" },
                pool.GetComponentsInChildren<InitializeObject>(true).Select(m => m.name));
        }

        [Fact]
        public void InitializablePoolPopulatesPutsFillsAndClears()
        {
            InitializablePool pool = null;
            new Host(() =>
            {
                var template = Scenes.Add<Initializable>("Crate (0)");
                pool = Scenes.Add<InitializablePool>("Pool");
                pool.Set("poolObjects", new List<Component> { template })
                    .Set("objectsToClone", new List<Component> { template }).Set("times", 2);
            });
            // Clearing first empties the pool, so only the clones Populate makes are under it
            // afterwards.
            pool.Clear();
            pool.Populate();
            var crates = pool.GetComponentsInChildren<Initializable>();
            Assert.Equal(new[] { "Crate (0)", "Crate (1)" }, crates.Select(c => c.name));

            var elsewhere = Scenes.Create("Elsewhere", null, new Vector3(5, 5, 5)).transform;
            // The crate is moved elsewhere, offset and deactivated, so that Put has each of these
            // to undo.
            var crate = (Initializable)pool.Get();
            crate.transform.SetParent(elsewhere);
            crate.transform.localPosition = Vector3.one;
            crate.gameObject.SetActive(false);
            // Put parents the crate back under the pool at local zero and reactivates it.
            pool.Put(crate);
            Assert.Same(pool.transform, crate.transform.parent);
            Assert.Equal(Vector3.zero, crate.transform.localPosition);
            Assert.True(crate.gameObject.activeSelf);

            // Fill picks up inactive children too: the deactivated second crate is among the first
            // two items.
            crates[1].gameObject.SetActive(false);
            pool.Fill();
            Assert.Contains(crates[1], new[] { pool.Get(0), pool.Get(1) });
            pool.Clear();
            // Passing true includes inactive objects, so the empty result shows Clear removed
            // inactive crates as well.
            Assert.Empty(pool.GetComponentsInChildren<Initializable>(true));
        }

        [Fact]
        public void FloatingTextPoolPopulatesToItsCapacityAndPutsBack()
        {
            FloatingTextPool pool = null;
            new Host(() =>
            {
                pool = Scenes.Add<FloatingTextPool>("Pool");
                var popup = Scenes.Create("Popup", pool.transform, default, typeof(RectTransform), typeof(FloatingText), typeof(TextMeshProUGUI));
                popup.GetComponent<FloatingText>().Set("text", popup.GetComponent<TextMeshProUGUI>());
                // The list is made with capacity 4 and holds the one popup already under the pool.
                pool.Set("poolObjects", new List<Component>(4) { popup.GetComponent<FloatingText>() });
            });
            // Populate ends with four popups, Popup (0) to Popup (3), matching the list's
            // capacity.
            pool.Populate();
            Assert.Equal(new[] { "Popup (0)", "Popup (1)", "Popup (2)", "Popup (3)" },
                pool.GetComponentsInChildren<FloatingText>().Select(t => t.name));

            var text = (FloatingText)pool.Get();
            // Index 3, the last of the four, hands out a FloatingText.
            Assert.IsType<FloatingText>(pool.Get(3));
            text.transform.SetParent(null);
            text.transform.position = new Vector3(3, 4, 0);
            // Unlike the Initializable pool's Put, this Put deactivates the text; it also parents
            // the text back under the pool and moves it to the origin.
            pool.Put(text);
            Assert.False(text.gameObject.activeSelf);
            Assert.Same(pool.transform, text.transform.parent);
            Assert.Equal(Vector3.zero, text.transform.position);
        }

        [Fact]
        public void TheVolumeSpawnerPlacesItemsBetweenReversedCorners()
        {
            InitializableVolumeSpawner volume = null;
            Transform zero = null;
            new Host(() =>
            {
                var pool = Scenes.Add<InitializablePool>("Pool");
                // The pool has four items, and each spawned item is parented under zero, whose
                // children the loop then checks.
                var items = Enumerable.Range(0, 4).Select(i => (Component)Scenes.Add<Initializable>("Item " + i, pool.transform)).ToList();
                pool.Set("poolObjects", items);
                zero = Scenes.Create("Zero").transform;
                // The corners are given reversed on x (1, then -2), yet spawns still land between
                // -2 and 1 on x, -1 and 3 on y, and 4 and 5 on z.
                volume = Scenes.Add<InitializableVolumeSpawner>("Volume").Set("spawnedParentTo", zero)
                    .Set("minVolumeVertex", Scenes.Create("Min", null, new Vector3(1, -1, 4)).transform)
                    .Set("maxVolumeVertex", Scenes.Create("Max", null, new Vector3(-2, 3, 5)).transform);
                // itemsPool is a public field, so it is assigned directly rather than through Set.
                volume.itemsPool = pool;
            });
            // Forty spawns, with every spawned child checked after each one, give the random
            // placement many chances to leave the box.
            for (int i = 0; i < 40; i++)
            {
                volume.Spawn(Vector3.zero);
                foreach (Transform spawned in zero)
                {
                    Assert.InRange(spawned.position.x, -2f, 1f);
                    Assert.InRange(spawned.position.y, -1f, 3f);
                    Assert.InRange(spawned.position.z, 4f, 5f);
                }
            }
        }

        [Fact]
        public void TheVolumeGizmoDrawsTheBoxEdgesInEditModeOnly()
        {
            var color = new Color(1, 0, 0, 1);
            // Build is used once outside a Host, after Engine.Reset, and once inside one; only the
            // first build draws lines.
            void Build() => Scenes.Add<InitializableVolumeSpawner>("Volume").Set("volumeColor", color)
                .Set("minVolumeVertex", Scenes.Create("Min", null, new Vector3(0, 0, 0)).transform)
                .Set("maxVolumeVertex", Scenes.Create("Max", null, new Vector3(2, 3, 4)).transform);
            Engine.Reset();
            Build();
            Engine.DrawGizmos();
            var lines = Gizmos.lines;
            // A box has 12 edges, 4 along each axis. Each line has the set colour, ends on corners
            // of the 0..2 by 0..3 by 0..4 box, and changes exactly one coordinate.
            Assert.Equal(12, lines.Count);
            Assert.All(lines, line =>
            {
                Assert.Equal(color, line.color);
                foreach (var end in new[] { line.from, line.to })
                {
                    Assert.Contains(end.x, new[] { 0f, 2f });
                    Assert.Contains(end.y, new[] { 0f, 3f });
                    Assert.Contains(end.z, new[] { 0f, 4f });
                }
                var d = line.to - line.from;
                Assert.Equal(1, new[] { d.x, d.y, d.z }.Count(v => v != 0));
            });
            // No (from, to) pair repeats among the 12 lines.
            Assert.Equal(12, lines.Select(l => (l.from, l.to)).Distinct().Count());

            // Built inside a Host, the same spawner draws no lines.
            new Host(Build);
            Engine.DrawGizmos();
            Assert.Empty(Gizmos.lines);
        }
    }
}
