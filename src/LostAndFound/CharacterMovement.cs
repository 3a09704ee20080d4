/*
 * Walks a character sideways along a randomly chosen normalized curve that maps a move timer to an
 * x position. Initialize picks the curve, randomizes speed to 60 to 140 percent of its set value,
 * picks a direction if none is preset, and places the character at the curve's start or end. Each
 * update either counts down an idle pause or advances the timer by direction and speed. It then
 * may start a pause, moves, turns toward the way it moved, and sets IsEnded once the timer passes
 * the curve's far end.
 */
using System.Collections.Generic;
using UnityEngine;
using PelraRen;
using PelraRen.Utility;

namespace LostAndFound
{
    public class CharacterMovement : MonoBehaviour, IInitialize
    {
        public bool IsEnded { get; private set; }
        public bool IsIdle
        {
            get
            {
                // True when x did not change on the last move or while a pause is running.
                return previousX == target.position.x || idleTimer > 0;
            }
        }

        public List<AnimationCurveNormalized> movementCurves;

        [Header("Settings")]
        public float speed = 1;
        /// <summary>
        /// x is the chance per check of pausing, and y is the nominal pause length in seconds.
        /// </summary>
        public Vector2 idle = Vector2.zero;
        public Transform target;
        /// <summary>
        /// Use 1 for forward along the curve and -1 for backward; 0 lets Initialize pick one.
        /// </summary>
        public int forward = 0;

        private float moveTimer;
        private float idleTimer;
        private float checkTimer;
        private float previousX;
        AnimationCurveNormalized movementCurve;

        public void Initialize()
        {
            IsEnded = false;
            movementCurve = movementCurves[Random.Range(0, movementCurves.Count)];
            movementCurve.Initialize();
            // For example, a speed of 1 becomes a value from 0.6 to 1.4.
            speed = Random.Range(speed * 0.6f, speed * 1.4f);

            // A nonzero preset direction is kept. Backward walkers start at the curve's end so
            // they cross in the other direction, whether preset or picked.
            if (forward == 0)
            {
                if (Random.Range(0, 1f) < 0.5f)
                {
                    forward = 1;
                }
                else
                {
                    forward = -1;
                }
            }

            moveTimer = forward > 0 ? 0 : movementCurve.Duration;

            checkTimer = Random.Range(0.5f, 1.5f);
            idleTimer = 0;

            // Sets x from the curve at once, before the first Update.
            Move();
        }

        private void Update()
        {
            // While paused, the move timer and the idle check both stand still.
            if (idleTimer > 0)
            {
                idleTimer -= Time.deltaTime;
                return;
            }

            moveTimer += forward * Time.deltaTime * speed;

            CheckIdle();
            Move();
            Rotate();
            CheckEnd();
        }

        private void CheckIdle()
        {
            // The countdown is scaled by speed, so faster walkers check more often.
            checkTimer -= Time.deltaTime * speed;

            if (checkTimer < 0 && Random.Range(0, 1f) < idle.x)
            {
                // For example, idle.y of 2 gives a 1.8 to 2.2 s pause, and the next check waits
                // three times that.
                idleTimer = Random.Range(idle.y * 0.9f, idle.y * 1.1f);
                checkTimer = idleTimer * 3;
            }
            else if (checkTimer < 0)
            {
                // A failed roll waits for the next check, as long as the first one.
                checkTimer = Random.Range(0.5f, 1.5f);
            }
        }

        private void Rotate()
        {
            if (IsIdle)
                return;

            // Faces +x (yaw 90) when x grew and -x otherwise. Skipped while idle, so the last
            // facing is kept.
            if (previousX < target.position.x)
            {
                target.transform.rotation = Quaternion.Euler(Vector3.up * 90);
            }
            else
            {
                target.transform.rotation = Quaternion.Euler(Vector3.down * 90);
            }
        }

        private void Move()
        {
            // Recorded before moving, so IsIdle and Rotate compare against the previous position.
            previousX = target.position.x;
            var position = target.position;
            position.x = movementCurve.Evaluate(moveTimer);
            target.position = position;
        }

        private void CheckEnd()
        {
            // The end is whichever curve end lies in the walking direction: the duration going
            // forward, 0 going backward.
            if (forward > 0)
            {
                if (moveTimer >= movementCurve.Duration)
                {
                    IsEnded = true;
                }
            }
            else
            {
                if (moveTimer <= 0)
                {
                    IsEnded = true;
                }
            }
        }
    }
}
