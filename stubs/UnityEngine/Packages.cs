// Stand-in for Unity's packages (not the real ones): UnityEngine.UI, UnityEngine.Events, TMPro,
// UnityEngine.Video and UnityEngine.Audio, as far as the scripts call them.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        private float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        /// <summary>Clamped to the range; a change fires onValueChanged.</summary>
        public float value
        {
            get => current;
            set
            {
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public VideoClip(double length) { this.length = length; }
        public double length { get; }
    }

    /// <summary>Prepares over one frame, then plays for its clip's length in scaled time.</summary>
    public class VideoPlayer : Behaviour
    {
        private bool preparing;

        public VideoClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; private set; }
        public Camera targetCamera { get; set; }

        public void Prepare() => preparing = true;

        public void Play()
        {
            // Play here marks the player prepared and playing at once. In Unity, Play on a player
            // that is not prepared first prepares it, so isPrepared turns true only later.
            isPrepared = true;
            isPlaying = true;
            time = 0;
        }

        private void Update()
        {
            if (preparing)
            {
                preparing = false;
                isPrepared = true;
            }
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (clip == null || time >= clip.length) isPlaying = false;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Exposed parameters by name, in dB for volumes.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is stored and true is returned, unlike Unity, where SetFloat returns false
            // for a name that is not an exposed parameter of the mixer.
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
