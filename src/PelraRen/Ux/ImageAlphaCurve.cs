/*
 * Animates an image's alpha along a curve while keeping the base colour's RGB; once the timer
 * passes the duration it either carries on looping or restores the base colour and switches itself
 * off.
 */
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Feedback;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class ImageAlphaCurve : AAlphaFeedback
    {
        [SerializeField] protected Image target;

        protected override void Awake()
        {
            NoDebug.Assert(target != null, "Missing target image reference", this);
        }

        private void Update()
        {
            timer += Time.deltaTime;

            // Initialize restores the colour and re-enables the component, so a looping feedback
            // just carries on; otherwise the base colour is set and Update stops running.
            if (timer > duration)
            {
                Initialize();

                if (loop)
                {
                    return;
                }

                target.color = baseColor;
                enabled = false;

                return;
            }

            Color color = baseColor;

            color.a = curve.Evaluate(timer);

            target.color = color;
        }

        public override void Initialize()
        {
            base.Initialize();

            target.color = baseColor;
            enabled = true;
        }
    }
}
