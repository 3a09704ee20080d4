/*
 * Moves a crosshair image with the mouse and, on the fire button, casts a ray from the camera
 * through it to resolve the round's single shot. A hit counts only when the collider's fourth
 * ancestor is tagged as the target or as a bystander. Then the shot sounds play, the spawner's
 * shoted flag is set so no further shot registers, and a coroutine plays out the result. Both
 * coroutines slow time, zoom and aim the camera at the victim, then restore the view and show the
 * win or game-over menu. Five scaled seconds later they freeze time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Template;

namespace LostAndFound
{
    public class AimingController : MonoBehaviour
    {
        [SerializeField] private Camera mainCamera;
        [SerializeField] private Image target;

        /// <summary>
        /// Starting field of view, captured once so each zoom is scaled from it and restored to it.
        /// </summary>
        private float fov;

        private void Awake()
        {
            // Replaces any inspector assignment with the camera tagged MainCamera.
            mainCamera = Camera.main;
            fov = mainCamera.fieldOfView;
        }

        private void Update()
        {
            target.transform.position = Input.mousePosition;

            // One shot per round: none once a shot has been taken or the round is over.
            if (InputManager.instance.fireButton.GetDown() && !LevelSpawner.instance.shoted
                && References.instance.menuManager.MenuState != MenuState.GameOver)
            {
                RaycastHit hit;
                // A miss within 100 units leaves hit at its default, so hit.collider is null and
                // the check below fails.
                Physics.Raycast(mainCamera.ScreenPointToRay(target.transform.position), out hit, 100);

                // The collider sits four levels under the character root, which carries the tag
                // and the CharacterController fetched below.
                if (hit.collider?.transform?.parent?.parent?.parent?.parent != null)
                {
                    var hitTag = hit.collider?.transform?.parent?.parent?.parent?.parent?.tag;

                    var isTarget = hitTag.Equals(CharacterController.Target);
                    var isBystander = hitTag.Equals("Character");

                    if (isTarget || isBystander)
                    {
                        References.instance.gunShot.Play();
                        References.instance.screamers.Play();
                        References.instance.alienDeath.Play();

                        // Set before the coroutine starts, so later frames ignore further clicks
                        // even while the slow-motion plays.
                        LevelSpawner.instance.shoted = true;
                        CharacterController hitCharacter = hit.collider.transform.parent.parent.parent.parent.GetComponent<CharacterController>();

                        if (isBystander)
                        {
                            StartCoroutine(GameOver(hitCharacter));
                        }
                        else
                        {
                            StartCoroutine(GameWin(hitCharacter));
                        }
                    }
                }
            }
        }

        private IEnumerator GameWin(CharacterController target)
        {
            CameraTilt.instance.enabled = false;
            var oldTransform = mainCamera.transform;

            target.Death();
            // Quarter speed. WaitForSeconds counts scaled time, so the 1.6 s wait below lasts
            // about 6.4 real seconds.
            Time.timeScale = 0.25f;
            mainCamera.transform.LookAt(target.transform);
            // For example, a 60 degree view narrows to 18 degrees.
            mainCamera.fieldOfView = fov * 0.3f;

            yield return new WaitForSeconds(1.6f);

            // Placed at the victim's origin through a temporary parent, then unparented so it
            // stays in the world on its own.
            var grossBody =  Instantiate(References.instance.worm);
            grossBody.transform.parent = target.transform;
            grossBody.transform.localPosition = Vector3.zero;
            grossBody.transform.rotation = Quaternion.Euler(0, 90, 0);
            grossBody.transform.parent = null;

            yield return new WaitForSeconds(1f);

            CameraTilt.instance.enabled = true;
            mainCamera.transform.rotation = oldTransform.rotation;
            Time.timeScale = 1f;
            LevelSpawner.instance.targetText.enabled = false;
            LevelSpawner.instance.timerText.enabled = false;
            References.instance.winMessage.text = "You <color=\"green\">got it</color>!!\n GOOD JOB";
            References.instance.menuManager.Activate(MenuState.GameWin);
            mainCamera.fieldOfView = fov;

            yield return new WaitForSeconds(5f);

            // Freezes play five seconds after the win menu appears, by which point time is back at
            // normal speed.
            Time.timeScale = 0;
        }

        private IEnumerator GameOver(CharacterController bystander)
        {
            CameraTilt.instance.enabled = false;
            var oldTransform = mainCamera.transform;

            bystander.Death();
            Time.timeScale = 0.25f;
            mainCamera.transform.LookAt(bystander.transform);
            mainCamera.fieldOfView = fov * 0.3f;

            var bloodSplash = Instantiate(References.instance.blood);
            bloodSplash.transform.parent = bystander.transform;
            // One unit behind the bystander along its own back axis, set while parented.
            bloodSplash.transform.localPosition = Vector3.back;
            bloodSplash.transform.rotation = Quaternion.Euler(90, 0, 0);
            bloodSplash.transform.parent = null;

            yield return new WaitForSeconds(1.6f);

            CameraTilt.instance.enabled = true;
            mainCamera.transform.rotation = oldTransform.rotation;
            Time.timeScale = 1f;
            LevelSpawner.instance.targetText.enabled = false;
            LevelSpawner.instance.timerText.enabled = false;
            References.instance.overMessage.text = "You kill an <color=\"red\">innocent</color>!!!\nINCOMPETENT";
            References.instance.menuManager.Activate(MenuState.GameOver);
            mainCamera.fieldOfView = fov;

            yield return new WaitForSeconds(5f);

            Time.timeScale = 0;
        }
    }
}
