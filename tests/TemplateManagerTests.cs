/*
 * Tests that build small scenes through the Scenes helpers, host them in a Host and advance time
 * with Engine, then assert what the menu, splash, virtual keyboard, scoreboard, game and time
 * managers did. Each build delegate runs during the Host constructor or Engine.Load, so references
 * it captures can be read right after. The Menu and Keyboard helpers put together shared setups,
 * while Axis and Host.Press feed input frame by frame. The splash tests load their scene twice,
 * because a PlayerPrefs flag written by the first run changes what the second run shows.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRen.Input;
using PelraRen.Manager;
using PelraRen.Pool.Test;
using PelraRen.Template;
using PelraRen.Ux;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

namespace Tests
{
    /// <summary>The template's and the manager part's components, set up as a game sets them up.</summary>
    public class TemplateManagerTests
    {
        /// <summary>
        /// Skip(1) drops the first declared MenuState value. Every later value gets a screen, in
        /// declaration order, and the cycle test relies on that order.
        /// </summary>
        private static readonly MenuState[] Screens = System.Enum.GetValues(typeof(MenuState)).Cast<MenuState>().Skip(1).ToArray();

        /// <summary>A menu with a screen per state (the submit screen given), and its four inputs.</summary>
        private static Dictionary<MenuState, AUI> Menu(System.Func<Transform, AUI> submit = null)
        {
            var canvas = Scenes.Create("Canvas", null, default, typeof(RectTransform)).transform;
            var menu = Scenes.Add<MenuManager>("Menu");
            // When a submit factory is given it builds the Submit screen, which lets the keyboard
            // tests place a SubmitScreen holding a VirtualKeyboard there; every other state gets a
            // plain AUI on the canvas.
            var screens = Screens.ToDictionary(s => s, s => s == MenuState.Submit && submit != null ? submit(canvas)
                : Scenes.Ui<AUI>(s.ToString(), canvas));
            (menu.titleUi, menu.optionsUi, menu.creditsUi, menu.gameRunUi, menu.pauseUi, menu.gameWinUi) = (screens[MenuState.Title],
                screens[MenuState.Options], screens[MenuState.Credits], screens[MenuState.GameRun], screens[MenuState.Pause], screens[MenuState.GameWin]);
            (menu.gameOverUi, menu.continueUi, menu.submitUi, menu.highscoreUi, menu.instructionsUi) = (screens[MenuState.GameOver],
                screens[MenuState.Continue], screens[MenuState.Submit], screens[MenuState.HighScore], screens[MenuState.Instructions]);
            // Return is the start key and Alpha5 the coin key; the Return press in the keyboard
            // test goes through this start button.
            menu.startButton = Scenes.Add<KeyboardButton>("Start").Set("keyCode", KeyCode.Return);
            menu.coinButton = Scenes.Add<KeyboardButton>("Coin").Set("keyCode", KeyCode.Alpha5);
            menu.horizontal = Scenes.Add<Axis1DButton>("Horizontal");
            // Only the vertical button gets an axis name set here; the horizontal one keeps its
            // component default.
            menu.vertical = Scenes.Add<Axis1DButton>("Vertical").Set("axis", "Vertical");
            return screens;
        }

        [Fact]
        public void MenuShowsOneScreenAndTurnsItsInputsOffOnlyInGame()
        {
            Dictionary<MenuState, AUI> screens = null;
            // The delegate runs inside the Host constructor, so screens is filled before the next
            // lines read it.
            new Host(() => screens = Menu());
            var menu = MenuManager.instance;
            // No screen is active before the first Activate call.
            Assert.All(screens.Values, s => Assert.False(s.gameObject.activeSelf));
            foreach (var state in Screens)
            {
                menu.Activate(state);
                // After each Activate, only the screen keyed by that state is active.
                Assert.All(screens, s => Assert.Equal(s.Key == state, s.Value.gameObject.activeSelf));
                // The start and vertical inputs are expected off only in GameRun and on in every
                // other state.
                Assert.Equal(state != MenuState.GameRun, menu.startButton.gameObject.activeSelf);
                Assert.Equal(state != MenuState.GameRun, menu.vertical.gameObject.activeSelf);
            }
            // Cycle is private, so it is reached by reflection. The loop leaves the menu in the
            // last state of Screens, and two calls are asserted to give Title and then Options.
            var cycle = typeof(MenuManager).GetMethod("Cycle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            cycle.Invoke(menu, null);
            Assert.Equal(MenuState.Title, menu.MenuState);
            cycle.Invoke(menu, null);
            Assert.Equal(MenuState.Options, menu.MenuState);
        }

        /// <summary>
        /// Builds a MainCamera with an AudioListener, a video object holding a 2-second clip, and a
        /// splash of type T with its fields set by name; maxWaitLogo is 1.5 s.
        /// </summary>
        private static void Splash<T>() where T : MonoBehaviour
        {
            var camera = Scenes.Create("Camera", null, default, typeof(Camera), typeof(AudioListener));
            camera.tag = "MainCamera";
            var video = Scenes.Create("Video", null, default, typeof(VideoPlayer), typeof(AudioSource));
            video.GetComponent<VideoPlayer>().clip = new VideoClip(2.0);
            Scenes.Add<T>("Splash").Set("canvas", Scenes.Create("Logo")).Set("video", video)
                .Set("videoPlayer", video.GetComponent<VideoPlayer>()).Set("audioSource", video.GetComponent<AudioSource>())
                .Set("audioListener", camera.GetComponent<AudioListener>()).Set("maxWaitLogo", 1.5f);
        }

        [Fact]
        public void TemplateSplashPlaysTheVideoOnceThenTheLogo()
        {
            GameObject logo = null, video = null;
            AudioListener listener = null;
            void Build()
            {
                Splash<PelraRen.Template.SplashManager>();
                (logo, video, listener) = (Object.FindObjectsOfType<Transform>().Single(t => t.name == "Logo").gameObject,
                    Object.FindObjectOfType<VideoPlayer>().gameObject, Object.FindObjectOfType<AudioListener>());
            }
            var host = new Host(Build);
            var splash = PelraRen.Template.SplashManager.instance;
            // Five 60 Hz frames give the splash time to start the video.
            host.Wait(5 / 60f);
            Assert.True(video.activeSelf && video.GetComponent<VideoPlayer>().isPlaying && listener.enabled);
            Assert.False(logo.activeSelf);
            // 2.1 s is past the 2.0 s clip, so the video has given way to the logo.
            Engine.Run(2.1f);
            Assert.True(logo.activeSelf);
            Assert.False(video.activeSelf);
            Engine.Run(1.4f);
            Assert.False(splash.IsEnded);
            // The logo has now been up for 1.4 + 0.2 = 1.6 s, more than maxWaitLogo of 1.5, so the
            // splash has ended and the video, logo and listener are all off.
            Engine.Run(0.2f);
            Assert.True(splash.IsEnded);
            Assert.False(logo.activeSelf || video.activeSelf || listener.enabled);
            // The first run leaves ShowSplash at 1, and the reload below is asserted to skip the
            // video.
            Assert.Equal(1, PlayerPrefs.GetInt("ShowSplash"));

            // Load runs Build again, which rebinds logo, video and listener to the new scene's
            // objects.
            Engine.Load(Build);
            Assert.True(logo.activeSelf);
            Assert.False(video.activeSelf);
            Engine.Run(0.5f);
            host.Press(KeyCode.Space);
            // instance is read again because the reload created a new SplashManager; Space ends it
            // 0.5 s into the logo.
            Assert.True(PelraRen.Template.SplashManager.instance.IsEnded);
        }

        [Fact]
        public void ManagerSplashPlaysTheVideoOnceThenOnlyTheLogo()
        {
            // The same scene built with the manager-side SplashManager, which has its own flag key
            // and timings.
            var host = new Host(Splash<PelraRen.Manager.SplashManager>);
            var splash = Object.FindObjectOfType<PelraRen.Manager.SplashManager>();
            var player = Object.FindObjectOfType<VideoPlayer>();
            host.Wait(5 / 60f);
            Assert.True(player.isPlaying);
            // At 1.5 s the 2.0 s clip is still running; by 2.1 s the splash has ended and the
            // video object is off.
            Engine.Run(1.5f);
            Assert.False(splash.IsEnded);
            Engine.Run(0.6f);
            Assert.True(splash.IsEnded);
            Assert.False(player.gameObject.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("VideoIntro"));

            // This second load is expected to start on the logo; it ends between 1.4 s and 1.6 s,
            // around maxWaitLogo.
            Engine.Load(Splash<PelraRen.Manager.SplashManager>);
            splash = Object.FindObjectOfType<PelraRen.Manager.SplashManager>();
            var logo = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Logo").gameObject;
            Assert.True(logo.activeSelf);
            Engine.Run(1.4f);
            Assert.False(splash.IsEnded);
            Engine.Run(0.2f);
            Assert.True(splash.IsEnded);
            Assert.False(logo.activeSelf);
        }

        /// <summary>
        /// Letters A to N give 14 keys and the seven extra keys bring the total to 21, the button
        /// count asserted below.
        /// </summary>
        private static readonly List<KeyCode> Keys = "ABCDEFGHIJKLMN".Select(c => (KeyCode)System.Enum.Parse(typeof(KeyCode), c.ToString()))
            .Concat(new[] { KeyCode.Alpha1, KeyCode.Keypad3, KeyCode.Period, KeyCode.Exclaim, KeyCode.Space, KeyCode.Backspace, KeyCode.End }).ToList();

        /// <summary>
        /// Builds a scoreboard and a menu whose Submit screen holds a VirtualKeyboard made from a
        /// key template and a sight template, with Keys as the default key list. It then shows
        /// Submit, sets the score to 500 and runs one frame.
        /// </summary>
        private static (Host, VirtualKeyboard) Keyboard(List<KeyCode> keys = null)
        {
            VirtualKeyboard keyboard = null;
            var host = new Host(() =>
            {
                Scenes.Add<ScoreboardManager>("Scoreboard");
                Menu(canvas =>
                {
                    var screen = Scenes.Ui<SubmitScreen>("Submit", canvas);
                    var key = Engine.Prefab(Scenes.Create("Key", null, default, typeof(RectTransform), typeof(UIButton)));
                    key.GetComponent<UIButton>().Set("buttonText", Scenes.Ui<TextMeshProUGUI>("Label", key.transform));
                    TextMeshProUGUI Text(string name) => Scenes.Ui<TextMeshProUGUI>(name, screen.transform);
                    keyboard = Scenes.Ui<VirtualKeyboard>("Keyboard", screen.transform)
                        .Set("nickname", Text("Nickname")).Set("score", Text("Score")).Set("seconds", Text("Seconds"))
                        .Set("uiButtonToClone", key.GetComponent<UIButton>())
                        .Set("gunSightToClone", Engine.Prefab(Scenes.Create("Sight", null, default, typeof(RectTransform))).transform)
                        .Set("buttonKeyCodes", keys ?? Keys);
                    screen.virtualKeyboard = keyboard;
                    return screen;
                });
            });
            MenuManager.instance.Activate(MenuState.Submit);
            // Score takes a string; the scoreboard later reports it as the integer 500.
            keyboard.Score = "500";
            Engine.Frame();
            return (host, keyboard);
        }

        private static void Anchors(Vector2 min, Vector2 max, RectTransform rect) =>
            Assert.True(rect.anchorMin == min && rect.anchorMax == max, rect.anchorMin + " " + rect.anchorMax);

        /// <summary>Taps the axis for one frame.</summary>
        private static void Axis(Host host, string axis, float value)
        {
            Input.SetAxis(axis, value);
            host.Wait(1 / 60f);
            Input.SetAxis(axis, 0);
            host.Wait(2 / 60f);
        }

        [Fact]
        public void VirtualKeyboardLaysOutMovesTypesAndSubmits()
        {
            var (host, keyboard) = Keyboard();
            var buttons = keyboard.GetComponentsInChildren<UIButton>();
            // The sight is expected to be the keyboard's last child, after all the cloned keys.
            var sight = (RectTransform)keyboard.transform.GetChild(keyboard.transform.childCount - 1);
            Assert.Equal(21, buttons.Length);
            // Buttons 0 and 13 are A and N. Buttons 14 to 20 are the extra keys, whose labels
            // include the words SPC, RUB and END.
            Assert.Equal(new[] { "A", "N", "1", "3", ".", "!", "SPC", "RUB", "END" },
                new[] { 0, 13, 14, 15, 16, 17, 18, 19, 20 }.Select(i => buttons[i].GetComponentInChildren<TextMeshProUGUI>().text));
            var cell = (RectTransform)buttons[9].transform;
            // The grid has 7 columns and 3 rows. Button 9 = 1 × 7 + 2 sits in column 2 of row 1,
            // so its x anchors are 2/7 to 3/7 and its y anchors 1/3 to 2/3, with row 0 at the top.
            Anchors(new Vector2(2f / 7, 1f / 3), new Vector2(3f / 7, 2f / 3), cell);
            // The sight starts on cell 0, the top-left cell, whose y runs from 2/3 to 1.
            Anchors(new Vector2(0, 2f / 3), new Vector2(1f / 7, 1), sight);

            // Moving left from column 0 wraps to column 6 (x = 6/7), and moving right from there
            // wraps back to 0.
            Axis(host, "Horizontal", -1);
            Assert.Equal(6f / 7, sight.anchorMin.x, 4);
            Axis(host, "Horizontal", 1);
            Assert.Equal(0f, sight.anchorMin.x);
            // A vertical +1 from the top row lands on the bottom row (y = 0), and -1 returns to
            // the top row (y = 2/3).
            Axis(host, "Vertical", 1);
            Assert.Equal(0f, sight.anchorMin.y);
            Axis(host, "Vertical", -1);
            Assert.Equal(2f / 3, sight.anchorMin.y, 4);

            // The start key types the key under the sight, A.
            host.Press(KeyCode.Return);
            Assert.Equal("A", keyboard.NickName);
            // Alpha1 types 1 and Backspace removes it. Keypad3 and Exclaim add 3 and !, and the
            // assertion shows B was not appended to the three-character name.
            keyboard.Click(KeyCode.Alpha1);
            keyboard.Click(KeyCode.Backspace);
            keyboard.Click(KeyCode.Keypad3);
            keyboard.Click(KeyCode.Exclaim);
            keyboard.Click(KeyCode.B);
            Assert.Equal("A3!", keyboard.NickName);
            // By now the sight sits on column 6 of the bottom row, cell 20, the END key.
            Anchors(new Vector2(6f / 7, 0), new Vector2(1, 1f / 3), sight);
            // A Click with no key acts on the sight's cell, END. This submits the entry, moves the
            // menu to HighScore and puts A3! with 500 in first place on the scoreboard.
            keyboard.Click();
            Assert.Equal(MenuState.HighScore, MenuManager.instance.MenuState);
            Assert.Equal(("A3!", 500), (ScoreboardManager.instance.NameAt(0), ScoreboardManager.instance.ScoreAt(0)));
        }

        [Fact]
        public void VirtualKeyboardIgnoresAClickOnAnEmptyCellOfThePartialLastRow()
        {
            // Adding R gives 22 keys: three full rows of 7 and a fourth row holding only R, in
            // column 0.
            var (_, keyboard) = Keyboard(Keys.Append(KeyCode.R).ToList());
            // One step right and three vertical steps put the sight on column 1 of the fourth row,
            // a cell with no key, so the Click types nothing.
            keyboard.MoveHorizontal(1);
            for (int i = 0; i < 3; i++) keyboard.MoveVertical(1);
            keyboard.Click();
            Assert.Equal("", keyboard.NickName);
        }

        [Fact]
        public void VirtualKeyboardSubmitsWhenTheCountdownRunsOut()
        {
            var (_, keyboard) = Keyboard();
            // After 29.5 s the countdown shows 01 and the menu is still on Submit. One more second
            // runs it out, which submits an empty name with 500 as the only entry.
            Engine.Run(29.5f);
            Assert.Equal(MenuState.Submit, MenuManager.instance.MenuState);
            Assert.Equal("01", Object.FindObjectsOfType<TextMeshProUGUI>().Single(t => t.name == "Seconds").text);
            Engine.Run(1f);
            Assert.Equal(MenuState.HighScore, MenuManager.instance.MenuState);
            Assert.Equal(("", 500), (ScoreboardManager.instance.NameAt(0), ScoreboardManager.instance.ScoreAt(0)));
            Assert.Equal(0, ScoreboardManager.instance.ScoreAt(1));
        }

        [Fact]
        public void ScoreboardLoadsInsertsInOrderSavesAndPrints()
        {
            // Two scores are stored under Score Value i and Score Name i before the scoreboard
            // wakes, so it loads them in that order.
            new Host(() =>
            {
                PlayerPrefs.SetInt("Score Value 0", 300);
                PlayerPrefs.SetString("Score Name 0", "AAA");
                PlayerPrefs.SetInt("Score Value 1", 200);
                PlayerPrefs.SetString("Score Name 1", "BBB");
                Scenes.Add<ScoreboardManager>("Scoreboard");
            });
            string printed = null;
            // The handler keeps the last logged message, which PrintScoreboard is expected to
            // produce.
            Application.logMessageReceived += (text, stack, type) => printed = text;
            var board = ScoreboardManager.instance;
            // 250 lies between 300 and 200, so CCC goes into slot 1 and BBB moves down to slot 2;
            // slot 3 stays empty.
            board.AddScore(new ScoreboardEntry { name = "CCC", score = 250 });
            Assert.Equal(new[] { "AAA", "CCC", "BBB", "" }, Enumerable.Range(0, 4).Select(board.NameAt));
            Assert.Equal(("CCC", 250), (PlayerPrefs.GetString("Score Name 1"), PlayerPrefs.GetInt("Score Value 1")));
            // Slot 9 was never written, so GetInt returns the default 0.
            Assert.Equal(0, PlayerPrefs.GetInt("Score Value 9"));

            // CreateScoreboard replaces the entries with ten names, from PlayerOne at 100001 down
            // to PlayerTen at 10000, and saves them.
            board.CreateScoreboard();
            Assert.Equal(("PlayerOne", 100001), (board.NameAt(0), board.ScoreAt(0)));
            Assert.Equal(("PlayerTen", 10000), (board.NameAt(9), board.ScoreAt(9)));
            Assert.Equal("PlayerTen", PlayerPrefs.GetString("Score Name 9"));
            board.PrintScoreboard();
            // The printed text starts with a header line, then one name : score line for each
            // entry.
            Assert.StartsWith("Show all scores:\nPlayerOne : 100001\nPlayerTwo : 90002\n", printed);
        }

        [Fact]
        public void GameManagerQuitsAndRestartsInPlace()
        {
            TimeManager time = null;
            var host = new Host(() =>
            {
                // A duplicate, as when the scene is loaded again: it removes itself.
                foreach (var name in new[] { "Game", "Game Again" })
                {
                    // Both names get a GameManager with Escape for quit and R for restart; the
                    // assertion below expects only one to survive.
                    Scenes.Add<GameManager>(name).Set("quit", Scenes.Add<KeyboardButton>("Quit").Set("keyCode", KeyCode.Escape))
                        .Set("restart", Scenes.Add<KeyboardButton>("Restart").Set("keyCode", KeyCode.R));
                }
                // startPaused is false, so the timer runs from the first frame.
                time = Scenes.Add<TimeManager>("Time").Set("startPaused", false);
            });
            Assert.Single(Object.FindObjectsOfType<GameManager>());
            host.Wait(1f);
            // A duplicate that wakes later removes itself without initializing the scene again.
            Scenes.Add<GameManager>("Game Loaded Again");
            // The late duplicate did not reset the timer, which still reads about 1 s.
            Assert.Equal(1f, time.Time, 2);
            // Restarting resets the timer to near zero, within 0.04 s.
            host.Press(KeyCode.R);
            Assert.InRange(time.Time, 0f, 0.04f);
            Assert.False(host.Quit);
            host.Press(KeyCode.Escape);
            Assert.True(host.Quit);
        }

        [Fact]
        public void GameManagerExtensionQuitsClearsAndPauses()
        {
            var host = new Host(() => Scenes.Add<GameManagerExtension>("Game")
                .Set("quit", Scenes.Add<KeyboardButton>("Quit").Set("keyCode", KeyCode.Escape))
                .Set("clear", Scenes.Add<KeyboardButton>("Clear").Set("keyCode", KeyCode.Delete))
                .Set("pause", Scenes.Add<KeyboardButton>("Pause").Set("keyCode", KeyCode.P)));
            var first = Object.FindObjectOfType<GameManagerExtension>();
            // P is expected to pause by setting the time scale to 0, whatever its value was
            // before.
            Time.timeScale = 0.5f;
            host.Press(KeyCode.P);
            Assert.Equal(0f, Time.timeScale);
            PlayerPrefs.SetInt("Kept", 1);
            // Delete clears PlayerPrefs and resets the time scale to 1. It also replaces the
            // scene: the first instance is destroyed and a new one exists.
            host.Press(KeyCode.Delete);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(PlayerPrefs.HasKey("Kept"));
            // Unity's == reports a destroyed object as null, so this checks that the old instance
            // is gone.
            Assert.True(first == null);
            Assert.NotNull(Object.FindObjectOfType<GameManagerExtension>());
            host.Press(KeyCode.P);
            // Two presses pause and then resume, bringing the time scale back to 1.
            host.Press(KeyCode.P);
            Assert.Equal(1f, Time.timeScale);
            host.Press(KeyCode.Escape);
            Assert.True(host.Quit);
        }

        [Fact]
        public void TimeManagerStartsPausedAndAccumulatesWhilePlaying()
        {
            TimeManager time = null;
            // startPaused is left at its default, and the first frame shows the timer paused, with
            // Dt and Time both 0.
            new Host(() => time = Scenes.Add<TimeManager>("Time"));
            Engine.Frame();
            Assert.True(time.isPause);
            Assert.Equal((0f, 0f), (time.Dt, time.Time));
            time.Play();
            Engine.Run(0.5f);
            // While playing, Dt follows Time.deltaTime and Time adds up to 0.5 s.
            Assert.Equal(Time.deltaTime, time.Dt);
            Assert.Equal(0.5f, time.Time, 3);
            // Stop sets Dt to 0 but keeps the time accumulated so far; only Initialize sets Time
            // back to 0.
            time.Stop();
            Engine.Frame();
            Assert.Equal((0f, 0.5f), (time.Dt, (float)System.Math.Round(time.Time, 3)));
            time.Initialize();
            Assert.Equal(0f, time.Time);
        }
    }
}
