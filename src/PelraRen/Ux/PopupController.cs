/*
 * Shows pooled floating texts as popups on a canvas. The first instance becomes the shared
 * instance and survives scene loads, while later ones destroy their object. Each Popup takes a
 * text from the pool, offsets the target position by a random amount within plus or minus
 * randomPosition, parents the text to the canvas and places it, converting to screen space through
 * the main camera for an overlay canvas.
 */
using UnityEngine;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public enum CanvasCameraSpace
    {
        Overlay,
        World
    }

    public class PopupController : MonoBehaviour
    {
        [SerializeField] private FloatingTextPool floatingTexts;
        [SerializeField] private GameObject canvas;
        [SerializeField] private CanvasCameraSpace canvasCameraSpace;

        /// <summary>
        /// With (1, 0.5), x is offset between -1 and 1 and y between -0.5 and 0.5; z is never
        /// offset.
        /// </summary>
        [SerializeField] private Vector2 randomPosition = Vector2.zero;

        public static PopupController instance;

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

            NoDebug.Assert(floatingTexts != null, "Missing floating text pool", this);
        
            NoDebug.Assert(canvas != null, "Missing canvas reference", this);

            DontDestroyOnLoad(gameObject);

        }

        public static void Popup(string message, Transform location)
        {
            FloatingText floatingText = instance.floatingTexts.Get() as FloatingText;

            Vector3 pos = Vector3.zero;

            pos.x = Random.Range(-instance.randomPosition.x, instance.randomPosition.x);
            pos.y = Random.Range(-instance.randomPosition.y, instance.randomPosition.y);

            pos += location.position;

            // Parenting without keeping world placement, then setting the world position, puts the
            // text at the computed point under the canvas.
            floatingText.transform.SetParent(instance.canvas.transform, false);

            if (instance.canvasCameraSpace == CanvasCameraSpace.Overlay)
            {
                // A screen space overlay canvas places its children in pixel coordinates, so the
                // world point is converted to the screen first.
                Vector2 point = Camera.main.WorldToScreenPoint(pos);
            
                floatingText.transform.position = point;
            }
            else
            {
                floatingText.transform.position = pos;
            }
            // Activated last, after its text and position are set.
            floatingText.SetText(message);
            floatingText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Works like the static overload but takes a position directly, and reads its settings
        /// through the static instance rather than this component.
        /// </summary>
        public  void Popup(string message, Vector3 position)
        {
            FloatingText floatingText = instance.floatingTexts.Get() as FloatingText;

            Vector3 pos = Vector3.zero;

            pos.x = Random.Range(-instance.randomPosition.x, instance.randomPosition.x);
            pos.y = Random.Range(-instance.randomPosition.y, instance.randomPosition.y);

            pos += position;

            floatingText.transform.SetParent(instance.canvas.transform, false);

            if (instance.canvasCameraSpace == CanvasCameraSpace.Overlay)
            {
                Vector2 point = Camera.main.WorldToScreenPoint(pos);
            
                floatingText.transform.position = point;
            }
            else
            {
                floatingText.transform.position = pos;
            }
            floatingText.SetText(message);
            floatingText.gameObject.SetActive(true);
        }
    }
}
