/*
 * Pans the main camera's yaw with the mouse. The cursor's horizontal position, as a fraction of
 * the starting screen width, picks a yaw between two set angles while pitch and roll stay as they
 * were at startup. A static instance lets other code disable it.
 */
using UnityEngine;

namespace LostAndFound
{
    public class CameraTilt : MonoBehaviour
    {
        public static CameraTilt instance;

        [SerializeField] private Vector2 minMaxEuler = Vector2.zero;
        [SerializeField] private Camera mainCamera;

        private Vector3 baseEuler;
        private int width;

        private void Awake()
        {
            // Keeps the first instance. A duplicate removes only this component, not its
            // GameObject, and still runs the rest of Awake.
            if (instance == null)
                instance = this;
            else
                DestroyImmediate(this);

            mainCamera = Camera.main;
            baseEuler = mainCamera.transform.rotation.eulerAngles;
            width = Camera.main.pixelWidth;
        }

        private void Update()
        {
            // For example, x 480 of 1920 gives 0.25, a quarter of the way from min to max yaw.
            // Vector3.Lerp clamps values outside 0 to 1.
            float mouseX = Input.mousePosition.x / width;
            var minEuler = baseEuler;
            minEuler.y = minMaxEuler.x;
            var maxEuler = baseEuler;
            maxEuler.y = minMaxEuler.y;

            var newEulers = Vector3.Lerp(minEuler, maxEuler, mouseX);
            mainCamera.transform.rotation = Quaternion.Euler(newEulers);
        }
    }
}
