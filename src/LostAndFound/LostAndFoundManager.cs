/*
 * Runs the game's opening flow on top of the base game manager. At start it hides the run message
 * and timer, sets the CRT effect to its green terminal preset, shows the instructions menu and
 * starts the music. Pressing fire while instructions are up switches the CRT to its default
 * preset, shows the message and timer, and enters GameRun.
 */
using TMPro;
using UnityEngine;
using PelraRen;
using PelraRen.Input;
using PelraRen.Template;

namespace LostAndFound
{
    [DefaultExecutionOrder((int)ExecutionOrder.Latest)]
    public class LostAndFoundManager : GameManagerExtension
    {
        private MenuManager menuManager;
        private InputManager inputManager;
        private TextMeshProUGUI messages;
        private TextMeshProUGUI timer;
        private CRTEffect crtEffect;

        private void Awake()
        {
            // Reads References.instance here, so References must already have run its own Awake.
            menuManager = References.instance.menuManager;
            inputManager = References.instance.inputManager;
            messages = References.instance.runMessage;
            timer = References.instance.timeMessage;
            crtEffect = References.instance.crtEffect;
        }

        private void Start()
        {
            messages.enabled = false;
            timer.enabled = false;
            crtEffect.predefinedModel = BaseCRTEffect.Preset.GreenTerminal;
            menuManager.Activate(MenuState.Instructions);
            References.instance.mainTheme.Play();
            References.instance.backgroundSfx.Play();
        }

        protected override void Update()
        {
            if (menuManager.MenuState == MenuState.Instructions && inputManager.fireButton.GetDown())
            {
                crtEffect.predefinedModel = BaseCRTEffect.Preset.Default;
                // Enabling the run message also lets LevelSpawner start rolling for the target.
                messages.enabled = true;
                timer.enabled = true;
                menuManager.Activate(MenuState.GameRun);
            }

            // The base update runs after the state change, so it sees GameRun in the same frame.
            base.Update();
        }
    }
}
