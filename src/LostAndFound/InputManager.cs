/*
 * Exposes the fire button through a static instance; a duplicate removes its own component.
 */
using UnityEngine;
using PelraRen.Input;

namespace LostAndFound
{
    public class InputManager : MonoBehaviour
    {
        public static InputManager instance;

        public AButton fireButton;

        private void Awake()
        {
            if (instance == null)
                instance = this;
            else
                DestroyImmediate(this);
        }
    }
}
