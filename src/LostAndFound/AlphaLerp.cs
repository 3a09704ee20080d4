/*
 * Pulses a material's alpha between two bounds. A timer ping-pongs over 0 to 1 by flipping the
 * sign of speed at each end, and the colour is set to white with the lerped alpha.
 */
using UnityEngine;

namespace LostAndFound
{
    public class AlphaLerp : MonoBehaviour
    {
        [SerializeField] private Vector2 minMaxAlpha = Vector2.zero;
        [SerializeField] private Material target;
        [SerializeField] private float speed;

        private float timer;

        private void Update()
        {
            timer += Time.deltaTime * speed;

            // Clamping as well as flipping keeps the timer inside 0 to 1 after a long frame.
            if (timer > 1)
            {
                speed *= -1;
                timer = 1;
            }

            if (timer < 0)
            {
                speed *= -1;
                timer = 0;
            }

            var finalColor = Color.white;
            finalColor.a = Mathf.Lerp(minMaxAlpha.x, minMaxAlpha.y, timer);
            target.color = finalColor;
        }
    }
}
