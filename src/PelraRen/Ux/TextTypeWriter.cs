/*
 * Types a story into a text output one character at a time. Play shows what has been typed so far
 * and starts a coroutine that appends each character of story, waiting delay seconds after each.
 * typedText keeps growing across runs until Clean empties it and clears the display.
 */
using System.Collections;
using UnityEngine;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class TextTypeWriter : MonoBehaviour
    {
        [SerializeField] private ATextRefresh textRefresh;
        [SerializeField] public string story;
        [SerializeField] private float delay = .125f;

        private string typedText = "";

        private void Awake()
        {
            NoDebug.Assert(textRefresh != null, "Missing text refresh reference", this);

            textRefresh.Text = typedText;
        }
        public string Story
        {
            set
            {
                story = value;
            }
        }

        public void Play()
        {
            textRefresh.Text = typedText;
            StartCoroutine(PlayText());
        }

        public void Clean()
        {
            typedText = "";
            textRefresh.Initialize();
        }

        private IEnumerator PlayText()
        {
            // foreach holds the string it started with, so setting Story mid-run only affects the
            // next Play. With "Hi" and 0.125 s, "H" shows at once and "Hi" 0.125 s later.
            foreach (char c in story)
            {
                typedText += c.ToString();
                textRefresh.Text = typedText;
                yield return new WaitForSeconds(delay);
            }
        }
    }
}
