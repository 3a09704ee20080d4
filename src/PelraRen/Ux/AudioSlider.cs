/*
 * Links a UI slider to one audio mixer group's volume. The slider works in linear gain, from the
 * gain of the mute level up to 1 (0 dB), while the mixer is set in decibels, so DbToGain and
 * GainToDb convert each way. Start loads the current volume into the slider, Plus and Minus move
 * it by a fixed step, and Sliding writes the slider's value back unless Mute has raised the
 * enableUpdate guard.
 */
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Audio;


namespace PelraRen.Ux
{
    public class AudioSlider : MonoBehaviour
    {
        [Tooltip("This script must be into the MainSceneManager, that does not destroy on load")]
        [SerializeField] private AudioMixerManager audioMixerManager;
        [SerializeField] private MixerGroup mixerGroup;

        [SerializeField] private Slider slider;
        [SerializeField] private int steps = 1;
        private bool enableUpdate;

        private float step;
        private float min;
        private float max;

        private void Awake()
        {
            enableUpdate = false;
            min = DbToGain(AudioMixerManager.MuteDb);
            max = DbToGain(0);
            slider.minValue = min;
            slider.maxValue = max;

            // The range is split into steps equal increments: if the mute level maps to gain 0,
            // min is 0, max is 1, and steps = 10 gives a step of 0.1.
            step = (max - min) / steps;
        }

        private void Start()
        {
            if (audioMixerManager == null)
            {
                audioMixerManager = AudioMixerManager.instance;
            }

            slider.value = DbToGain(audioMixerManager.GetVolume(mixerGroup));
        }

        public void Mute()
        {
            // Sliding returns early while this flag is set, so moving the slider to match the
            // muted volume writes no volume back.
            enableUpdate = true;
            AudioMixerManager.Mute(mixerGroup);
            slider.value = DbToGain(audioMixerManager.GetVolume(mixerGroup));
            enableUpdate = false;
        }

        public void Plus()
        {
            // Clamped at max, so from 0.95 with a 0.1 step the slider goes to 1, not 1.05.
            float gain = slider.value + step;

            if (gain > max)
            {
                gain = max;
            }

            slider.value = gain;
            audioMixerManager.SetVolume(mixerGroup, GainToDb(gain), true);
        }

        public void Minus()
        {
            float gain = slider.value - step;

            if (gain < min)
            {
                gain = min;
            }

            slider.value = gain;
            audioMixerManager.SetVolume(mixerGroup, GainToDb(gain), true);
        }

        public void Sliding()
        {
            if (enableUpdate)
            {
                return;
            }

            audioMixerManager.SetVolume(mixerGroup,GainToDb(slider.value), true);
        }

        /// <summary>
        /// Gain is 10^(dB/20): 0 dB gives 1 and -20 dB gives 0.1; anything under 0.01, that is
        /// below -40 dB, is returned as 0.
        /// </summary>
        public static float DbToGain(float db)
        {
            float gain;

            gain = Mathf.Pow(10, db / 20);

            if (gain < 0.01f)
            {
                gain = 0;
            }

            return gain;
        }

        public static float GainToDb(float gain)
        {
            float db;

            // Log10 of 0 is negative infinity, so a zero gain, which DbToGain returns for quiet
            // levels, maps back to MuteDb.
            db = Mathf.Log10(gain) * 20;

            if (db <= Mathf.NegativeInfinity)
            {
                db = AudioMixerManager.MuteDb;
            }

            return db;
        }
    }
}
