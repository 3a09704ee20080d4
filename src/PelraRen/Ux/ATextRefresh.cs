/*
 * Base for text outputs: the Text property forwards reads to GetText and writes to ChangeText,
 * while actualText keeps the last value a subclass accepted, starting empty.
 */
using UnityEngine;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public abstract class ATextRefresh : MonoBehaviour, IInitialize
    {
        protected string actualText = "";

        public string Text
        {
            get { return GetText(); }
            set { ChangeText(value); }
        }

        protected abstract void ChangeText(string newText);

        protected abstract string GetText();

        public abstract void Initialize();
    }
}
