/*
 * Ties a spawned character's parts together. Initialize finds the head, body and legs renderers by
 * tag under the graphic root, takes its Animator and starts the movement. Each frame, once the
 * walk has ended, it destroys the character, posting that the target escaped if it is tagged
 * Target. Otherwise it plays Death, Idle or Walk depending on whether movement is disabled or
 * idle. Death only turns movement off; the animation follows on the next update.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using PelraRen;

namespace LostAndFound
{
    public class CharacterController : MonoBehaviour, IInitialize
    {
        public const string Head = "Head";
        public const string Body = "Body";
        public const string Legs = "Legs";
        public const string Target = "Target";

        public CharacterMovement characterMovement;
        public GameObject graphicRoot;
        public Renderer head;
        public Renderer body;
        public Renderer legs;
        public Animator animator;

        public void Death()
        {
            characterMovement.enabled = false;
        }

        public void Initialize()
        {
            // First throws if no child renderer has the tag, so each graphic needs Head, Body and
            // Legs tagged parts.
            head = graphicRoot.GetComponentsInChildren<Renderer>().Where(m => m.gameObject.tag.Equals(Head)).First();
            body = graphicRoot.GetComponentsInChildren<Renderer>().Where(m => m.gameObject.tag.Equals(Body)).First();
            legs = graphicRoot.GetComponentsInChildren<Renderer>().Where(m => m.gameObject.tag.Equals(Legs)).First();
            // Passing true also searches inactive children.
            animator = graphicRoot.GetComponentInChildren<Animator>(true);

            characterMovement.Initialize();
        }

        private void Update()
        {
            if (characterMovement.IsEnded)
            {
                if (tag.Equals(Target))
                {
                    LevelSpawner.instance.targetText.text = "Target escaped";
                }

                Destroy(gameObject);
            }
            else
            {
                if (!characterMovement.enabled)
                {
                    animator.Play("Death");
                }
                else
                {
                    if (characterMovement.IsIdle)
                    {
                        animator.Play("Idle");
                    }
                    else
                    {
                        animator.Play("Walk");
                    }
                }
            }
        }
    }
}
