/*
 * Scrolls a renderer's main texture by adding direction times speed each frame. Each axis wraps
 * back into 0 to 1 after the value is applied.
 */
using UnityEngine;

namespace LostAndFound
{
    public class TextureShifter : MonoBehaviour
    {
        [SerializeField] private Renderer target;
        [SerializeField] private Vector2 direction = Vector2.zero;
        [SerializeField] private float speed;

        private Vector2 offset;

        private void Awake()
        {
            offset = Vector2.zero;
        }

        private void Update()
        {
            offset += direction * speed * Time.deltaTime;
            // Reading material gives this renderer its own material instance.
            target.material.mainTextureOffset = offset;

            // For example, 1.03 becomes 0.03 for the next frame.
            if (offset.x > 1)
            {
                offset.x--;
            }
            if (offset.x < 0)
            {
                offset.x++;
            }

            if (offset.y > 1)
            {
                offset.y--;
            }
            if (offset.y < 0)
            {
                offset.y++;
            }
        }
    }
}
