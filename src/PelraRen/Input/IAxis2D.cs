/*
 * Contract for a two-axis input, read as one Vector2.
 */
using UnityEngine;

namespace PelraRen.Input
{
    public interface IAxis2D
    {
        Vector2 Get();
    }
}
