/*
 * Swings a transform's local yaw between two angles. A timer ping-pongs over 0 to 1, reversing
 * speed at each end, and lerps a rotation with only a y component, so local pitch and roll are
 * held at zero.
 */
using UnityEngine;

namespace LostAndFound
{
    public class LightTilter : MonoBehaviour
    {
        [SerializeField] private Vector2 minMaxEuler = Vector2.zero;
        [SerializeField] private Transform target;
        [SerializeField] private float speed;

        private float timer;

        private void Update()
        {
            timer += Time.deltaTime * speed;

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

            var minEuler = Vector3.zero;
            minEuler.y = minMaxEuler.x;
            var maxEuler = Vector3.zero;
            maxEuler.y = minMaxEuler.y;

            var newEulers = Vector3.Lerp(minEuler, maxEuler, timer);
            target.transform.localRotation = Quaternion.Euler(newEulers);
        }
    }
}
