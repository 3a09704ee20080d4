/*
 * Scene-wide registry of UI texts, the menu and input managers, the CRT effect, audio sources and
 * effect prefabs. It is reached through a static instance claimed by the first Awake, and other
 * scripts read these fields instead of holding their own links.
 */
using TMPro;
using UnityEngine;
using PelraRen.Template;

namespace LostAndFound
{
    public class References : MonoBehaviour
    {
        public static References instance;

        public CRTEffect crtEffect;
        /// <summary>
        /// LevelSpawner only spawns the target while this text is enabled.
        /// </summary>
        public TextMeshProUGUI runMessage;
        public TextMeshProUGUI timeMessage;
        public TextMeshProUGUI winMessage;
        public TextMeshProUGUI overMessage;
        public MenuManager menuManager;
        public InputManager inputManager;

        [Header("sfx")]
        public AudioSource mainTheme;
        public AudioSource backgroundSfx;
        public AudioSource screamers;
        public AudioSource gunShot;
        public AudioSource alienDeath;

        [Header("vfx")]
        public ParticleSystem blood;
        public GameObject worm;

        private void Awake()
        {
            if (instance == null)
                instance = this;
            else
                DestroyImmediate(this);
        }
    }
}
