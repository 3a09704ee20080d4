using System;
using UnityEngine;
using UnityEngine.Audio;
using PelraRen.Utility;

namespace PelraRen.Audio
{
    /// <summary>
    /// Reads and sets the volume of each mixer group in dB, through the exposed parameter named
    /// after the group. Saved volumes come back when the manager wakes.
    /// </summary>
    public class AudioMixerManager : MonoBehaviour
    {
        public static AudioMixerManager instance;

        /// <summary>
        /// The quietest volume, used as silence.
        /// </summary>
        public const float MuteDb = -80f;

        [SerializeField] private AudioMixer audioMixer;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }

            NoDebug.Assert(audioMixer != null, "Missing audio mixer reference", this);

            DontDestroyOnLoad(gameObject);

            foreach (MixerGroup group in Enum.GetValues(typeof(MixerGroup)))
            {
                if (PlayerPrefs.HasKey(PrefKey(group)))
                {
                    SetVolume(group, PlayerPrefs.GetFloat(PrefKey(group)), false);
                }
            }
        }

        /// <summary>
        /// The group's volume in dB; a parameter the mixer has never had reads 0 dB.
        /// </summary>
        public float GetVolume(MixerGroup group)
        {
            float db;
            audioMixer.GetFloat(group.ToString(), out db);

            return db;
        }

        /// <summary>
        /// Sets the group's volume in dB and, when save is set, keeps it for the next run.
        /// </summary>
        public void SetVolume(MixerGroup group, float db, bool save)
        {
            audioMixer.SetFloat(group.ToString(), db);

            if (save)
            {
                PlayerPrefs.SetFloat(PrefKey(group), db);
            }
        }

        public static void Mute(MixerGroup group)
        {
            instance.SetVolume(group, MuteDb, true);
        }

        private static string PrefKey(MixerGroup group)
        {
            return "Volume " + group;
        }
    }
}
