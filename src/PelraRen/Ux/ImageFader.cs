/*
 * Fades an image's alpha along the transition curve, keeping its original RGB. Fade stores the
 * direction and, if idle, puts the timer at the curve's start for In or its end for Out; Update
 * then moves the timer forwards or backwards each frame and stops once it leaves the range from 0
 * to the curve's length. Since the direction is stored even while running, fading the other way
 * mid-transition reverses from the current point.
 */
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class ImageFader : ATransition
    {
        [ContextMenuItem("Try to fill", "SetReference")]
        [SerializeField] private Image image;

        [SerializeField] private bool fadeAtStart;

        private Color originalColor;
        private float timer;

        protected override void Awake()
        {
            base.Awake();

            if (image == null)
            {
                SetReference();
            }

            NoDebug.Assert(image != null, "Missing image reference",this);

            // This colour supplies the RGB for every frame and is the value Reset restores.
            originalColor = image.color;

            timer = 0;
        }

        private void Start()
        {
            if (fadeAtStart)
            {
                Play();
            }
        }

        private void Update()
        {
            if (!transitioning)
            {
                return;
            }

            float dt = Time.deltaTime;

            if (state == TransitionState.Out)
            {
                dt *= -1;
            }

            timer += dt;

            Color color = originalColor;

            color.a = curve.Evaluate(timer);

            image.color = color;

           if (timer < 0 || timer > curveDuration)
            {
                transitioning = false;
            }
        }

        private void Reset()
        {
            // The editor also sends Reset to a new component, before an image is set.
            if (image != null)
                image.color = originalColor;
        }

        private void SetReference()
        {
            image = GetComponent<Image>();
        }

        public override void Play()
        {
            Fade(state);
        }

        private void Fade(TransitionState fadeState)
        {
            state = fadeState;

            // With a 1 s curve, calling FadeOut at timer 0.6 during a fade in only flips state, so
            // Update counts down from 0.6 and stops once below 0.
            if (transitioning)
            {
                return;
            }

            switch (state)
            {
                case TransitionState.In:
                    timer = 0;
                    break;
                case TransitionState.Out:
                    timer = curveDuration;
                    break;
            }

            transitioning = true;
        }

        public void FadeIn()
        {
            Fade(TransitionState.In);
        }

        public void FadeOut()
        {
            Fade(TransitionState.Out);
        }
    }
}
