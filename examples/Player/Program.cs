using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PelraRen.Template;
using TMPro;
using UnityEngine;
using CharacterController = LostAndFound.CharacterController;

namespace Player
{
    /// <summary>
    /// dotnet run --project examples/Player -- LostAndFound | PoolTest | SpawnerTest
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "LostAndFound";
            if (!Scenes.All.TryGetValue(scene, out var build))
            {
                Console.Error.WriteLine("Scenes: " + string.Join(", ", Scenes.All.Keys));
                return 2;
            }

            var host = new Host(build);
            if (scene != "LostAndFound")
            {
                // The test scenes check themselves in their first frames.
                host.Wait(0.1f);
                Console.WriteLine(host.Failures == 0 ? "Tester: all checks passed." : "Tester: " + host.Failures + " failed.");
                return host.Failures == 0 ? 0 : 1;
            }

            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                host.Execute(line, Console.Out);
            }
            return 0;
        }
    }

    /// <summary>
    /// The player's part: loads the scene, runs frames, feeds input, shows the screen, counts
    /// failed assertions and errors, ends when the application quits.
    /// </summary>
    public class Host
    {
        public int Failures { get; private set; }
        public bool Quit { get; private set; }

        public Host(Action scene)
        {
            Engine.Reset();
            Engine.scenes.Add(scene);
            Application.logMessageReceived += (text, stack, type) =>
            {
                if (type == LogType.Assert || type == LogType.Error || type == LogType.Exception) Failures++;
            };
            Application.quitting += () => Quit = true;
            Engine.Load(0);
        }

        /// <summary>Runs frames at 60 per second; the player stops at once when the application quits.</summary>
        public void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60f) && !Quit; i++) Engine.Frame();
        }

        /// <summary>Presses a key for one frame and releases it the next.</summary>
        public void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Wait(1f / 60f);
            Input.SetKey(key, false);
            Wait(1f / 60f);
        }

        /// <summary>One command: wait SECONDS, mouse X Y, press KEY, show.</summary>
        public void Execute(string line, TextWriter output)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            bool Number(int i, out float number) => float.TryParse(words.ElementAtOrDefault(i), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            switch (words.FirstOrDefault())
            {
                case null:
                    return;
                case "wait" when Number(1, out float seconds):
                    Wait(seconds);
                    break;
                case "mouse" when Number(1, out float x) && Number(2, out float y):
                    Input.mousePosition = new Vector3(x, y, 0);
                    break;
                case "press" when Enum.TryParse(words.ElementAtOrDefault(1), true, out KeyCode key):
                    Press(key);
                    break;
                case "show":
                    output.Write(Show());
                    break;
                default:
                    output.WriteLine("Commands: wait SECONDS, mouse X Y, press KEY, show");
                    break;
            }
            if (Quit) output.WriteLine("Application quit.");
        }

        /// <summary>What the screen shows: menu state, visible texts, time scale, CRT preset, the characters.</summary>
        public static string Show()
        {
            var screen = new StringBuilder();
            screen.AppendLine("menu: " + MenuManager.instance?.MenuState);
            screen.AppendLine("time scale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
            screen.AppendLine("crt: " + UnityEngine.Object.FindObjectOfType<BaseCRTEffect>()?.predefinedModel);
            foreach (var text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.enabled && t.text != ""))
            {
                screen.AppendLine("text " + text.name + ": " + text.text.Replace("\n", " / "));
            }
            foreach (var character in UnityEngine.Object.FindObjectsOfType<CharacterController>())
            {
                if (!character.enabled)
                {
                    screen.AppendLine("preview: " + Look(character));
                    continue;
                }
                var point = ScreenPoint(character);
                screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "character {0}: at {1:F0} {2:F0}, {3}", character.name, point.x, point.y, Look(character)));
            }
            return screen.ToString();
        }

        /// <summary>The character's head, body and legs meshes.</summary>
        public static string Look(CharacterController character) =>
            "head " + Mesh(character.head) + ", body " + Mesh(character.body) + ", legs " + Mesh(character.legs);

        /// <summary>Where the middle of the character's body is on the screen, to aim at.</summary>
        public static Vector3 ScreenPoint(CharacterController character)
        {
            var body = character.body.transform;
            return Camera.main.WorldToScreenPoint(body.position + body.rotation * ((SkinnedMeshRenderer)character.body).sharedMesh.bounds.center);
        }

        private static string Mesh(Renderer part) => ((SkinnedMeshRenderer)part).sharedMesh.name;
    }
}
