/*
 * A touch button whose three queries all report no press. The fingers field is serialized, so it
 * can be set in the Inspector.
 */
using UnityEngine;

namespace PelraRen.Input
{
    public class TouchButton : AButton
    {
        [SerializeField] private TouchFingers fingers;

        public override bool Get()
        {
            return false;
        }

        public override bool GetDown()
        {
            return false;
        }

        public override bool GetUp()
        {
            return false;
        }
    }
}
