/*
 * Test component whose Initialize call replaces the serialized description with fixed text,
 * readable through Description.
 */
using UnityEngine;

namespace PelraRen.Pool.Test
{
    public class InitializeObject : MonoBehaviour, IInitialize
    {
        [SerializeField] 
        private string description = "";

        public string Description { get => description; }

        public void Initialize()
        {
            description = "Description initialized";
        }
    }
}
