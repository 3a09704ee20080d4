/*
 * Slides one or two images by anchored position to wipe the screen along the transition curve.
 * Awake records the first image's local position, and Reset parks the images at twice that offset,
 * mirrored for the second image. Wipe stores the direction and, if idle, sets the timer start and
 * the from and to positions; Update moves the timer forwards for In and backwards for Out and
 * lerps by the curve value. The VerticalCiak type drives two mirrored images and runs only half
 * the curve.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class ImageWipe : ATransition
    {

        private enum WipeType
        {
            Top,
            Bottom,
            VerticalCiak,
        }

        [SerializeField] private WipeType type = WipeType.VerticalCiak;

        [ContextMenuItem("Try to fill", "SetReference")]
        [SerializeField] private System.Collections.Generic.List<Image> images;

        private float timer;
        private Vector3 startLocalPosition;
        private Vector2 startAnchoredPosition;
        private Vector2 endAnchoredPosition;

        protected override void Awake()
        {
            base.Awake();

            NoDebug.Assert(images.Count > 0, "Empty image wipe list", this);

            if (IsCiak())
            {
                NoDebug.Assert(images.Count == 2, "Ciak wipe need two images",this);
            }
            timer = 0;
            // Must be read before Reset, which places the images from it.
            startLocalPosition = images[0].transform.localPosition;

            Reset();
        }

        public void Reset()
        {
            // The editor also sends Reset to a new component, whose list is still empty.
            if (images.Count == 0)
            {
                return;
            }

            Vector2 anchoredPosition = Vector2.zero;
            anchoredPosition.x = 0;
            // With the first image at local y 100, it is parked at anchored y -200 and the second
            // image at +200.
            anchoredPosition.y = startLocalPosition.y * -2f;
            images[0].rectTransform.anchoredPosition = anchoredPosition;
            if (IsCiak())
            {
                anchoredPosition.y *= -1;
                images[1].rectTransform.anchoredPosition = anchoredPosition;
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

            // The curve value is the lerp fraction between the start and end anchored positions.
            Vector2 lerpPosition = Vector2.Lerp(startAnchoredPosition, endAnchoredPosition, curve.Evaluate(timer));

            if (IsCiak())
            {
                // The ciak stop uses the timer itself, not the curve value: with a linear 1 s
                // curve, In stops at 0.5 s and the images are pinned exactly halfway, at y -100
                // and +100 in the example above.
                if (state == TransitionState.In && timer >= .5f)
                {
                    lerpPosition = Vector2.Lerp(startAnchoredPosition, endAnchoredPosition, .5f);
                    transitioning = false;
                }
                if (state == TransitionState.Out && timer <= 0f)
                {
                    lerpPosition = Vector2.Lerp(startAnchoredPosition, endAnchoredPosition, 0f);
                    transitioning = false;
                }
            }
            else if (state == TransitionState.In ? timer >= curveDuration : timer <= 0f)
            {
                // Top and Bottom run the whole curve: In stops at its end, Out back at its start.
                transitioning = false;
            }

            images[0].rectTransform.anchoredPosition = lerpPosition;

            if (IsCiak())
            {
                // The second image mirrors the first across the x axis by flipping y.
                lerpPosition.y *= -1;
                images[1].rectTransform.anchoredPosition = lerpPosition;
            }
        }

        /// <summary>
        /// Matches the ciak's half-curve run: a 2 s curve reports 1 s.
        /// </summary>
        public override float Duration()
        { 
            if (IsCiak())
            {
                return curveDuration * .5f;
            }

            return base.Duration();
        }

        private bool IsCiak()
        {
            // Of the three types, only VerticalCiak satisfies this.
            return type >= WipeType.VerticalCiak;
        }

        public override void Play()
        {
            Wipe(state);
        }

        private void Wipe(TransitionState wipeState)
        {
            state = wipeState;

            // The direction is stored before this check, so wiping the other way mid-transition
            // reverses from the current timer instead of restarting.
            if (transitioning)
            {
                return;
            }

            Vector2 anchoredPosition = Vector2.zero;

            switch (state)
            {
                case TransitionState.In:
                    timer = 0;
                    break;
                case TransitionState.Out:
                    // Out starts where In ends: 0.5 for the ciak, the curve's full length
                    // otherwise.
                    timer = IsCiak() ? .5f : curveDuration;
                    break;
            }

            // Only VerticalCiak sets the from and to positions here, from the parked offset to
            // zero, and snaps both images to their start.
            switch (type)
            {
                case WipeType.VerticalCiak:
                    anchoredPosition.x = 0;
                    anchoredPosition.y = startLocalPosition.y * -2;
                    startAnchoredPosition = anchoredPosition;
                    endAnchoredPosition = Vector2.zero;
                    images[0].rectTransform.anchoredPosition = anchoredPosition;
                    anchoredPosition.y *= -1;
                    images[1].rectTransform.anchoredPosition = anchoredPosition;
                    break;
            }

            transitioning = true;
        }
        [ContextMenu("In")]
        public void WipeIn()
        {
            Wipe(TransitionState.In);
        }

        [ContextMenu("Out")]
        public void WipeOut()
        {
            Wipe(TransitionState.Out);
        }

        private void SetReference()
        {
            // Collects every Image on this object and its children.
            images = GetComponentsInChildren<Image>().Where(a => a != null).ToList();
        }
    }
}
