/*
 * Picks random points inside an axis-aligned box whose opposite corners are the world positions of
 * two assigned transforms, for spawner subclasses to use. In the editor, when not playing, it
 * draws that box as a twelve-edge wireframe. Awake only asserts that the parent and both corner
 * references are set. Neither SelectPosition nor the gizmo caches corner positions, so moving
 * either corner transform changes the box at once.
 */
using UnityEngine;

using PelraRen.Utility;

namespace PelraRen.Spawner
{
    public partial class VolumeSpawner : ASpawner
    {
        /// <summary>
        /// Only the world positions of these two transforms matter; their rotation and scale are
        /// ignored.
        /// </summary>
        [SerializeField] protected Transform minVolumeVertex;
        [SerializeField] protected Transform maxVolumeVertex;
        [SerializeField] protected Color volumeColor;

        /// <summary>
        /// White is the default color; a serialized value, such as one set in the Inspector,
        /// replaces it once Unity deserializes the component.
        /// </summary>
        public VolumeSpawner()
        {
            volumeColor = Color.white;
        }

        /// <summary>
        /// It does not call base.Awake and repeats the parent check itself, so each reference is
        /// asserted exactly once.
        /// </summary>
        protected override void Awake()
        {
            NoDebug.Assert(spawnedParentTo != null,     "missing spawn parent reference",       this);
            NoDebug.Assert(minVolumeVertex != null,     "missing minimum volume vertex reference", this);
            NoDebug.Assert(maxVolumeVertex != null,     "missing maximum volume vertex reference", this);
        }

        /// <summary>
        /// Each axis is drawn independently with the float Random.Range, whose bounds are
        /// inclusive. With corners (0,0,0) and (2,4,6), x falls in [0,2], y in [0,4] and z in
        /// [0,6]. It assumes both corners are assigned, since it dereferences them without a check.
        /// </summary>
        protected Vector3 SelectPosition()
        {
            Vector3 position = Vector3.zero;

            float x = Random.Range(minVolumeVertex.position.x, maxVolumeVertex.position.x);
            float y = Random.Range(minVolumeVertex.position.y, maxVolumeVertex.position.y);
            float z = Random.Range(minVolumeVertex.position.z, maxVolumeVertex.position.z);

            position.Set(x, y, z);

            return position;
        }

        protected void OnDrawGizmos()
        {
            // The box is drawn only in edit mode, and only while both corners exist; otherwise the
            // method returns early.
            if (Application.isPlaying == true || minVolumeVertex == null || maxVolumeVertex == null)
            {
                return;
            }

            Vector3 start = Vector3.zero;
            Vector3 end = Vector3.zero;

            Gizmos.color = volumeColor;

            // The first four edges outline the bottom face, which lies at the minimum corner's y.
            start.Set(minVolumeVertex.position.x, minVolumeVertex.position.y, minVolumeVertex.position.z);
            end.Set(maxVolumeVertex.position.x, minVolumeVertex.position.y, minVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(minVolumeVertex.position.x, minVolumeVertex.position.y, minVolumeVertex.position.z);
            end.Set(minVolumeVertex.position.x, minVolumeVertex.position.y, maxVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(minVolumeVertex.position.x, minVolumeVertex.position.y, maxVolumeVertex.position.z);
            end.Set(maxVolumeVertex.position.x, minVolumeVertex.position.y, maxVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(maxVolumeVertex.position.x, minVolumeVertex.position.y, minVolumeVertex.position.z);
            end.Set(maxVolumeVertex.position.x, minVolumeVertex.position.y, maxVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            // The next four edges repeat that outline at the maximum corner's y, forming the top
            // face.
            start.Set(minVolumeVertex.position.x, maxVolumeVertex.position.y, minVolumeVertex.position.z);
            end.Set(maxVolumeVertex.position.x, maxVolumeVertex.position.y, minVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(minVolumeVertex.position.x, maxVolumeVertex.position.y, minVolumeVertex.position.z);
            end.Set(minVolumeVertex.position.x, maxVolumeVertex.position.y, maxVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(minVolumeVertex.position.x, maxVolumeVertex.position.y, maxVolumeVertex.position.z);
            end.Set(maxVolumeVertex.position.x, maxVolumeVertex.position.y, maxVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(maxVolumeVertex.position.x, maxVolumeVertex.position.y, minVolumeVertex.position.z);
            end.Set(maxVolumeVertex.position.x, maxVolumeVertex.position.y, maxVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            // The last four edges are vertical and join each bottom corner to the top corner above
            // it.
            start.Set(minVolumeVertex.position.x, minVolumeVertex.position.y, minVolumeVertex.position.z);
            end.Set(minVolumeVertex.position.x, maxVolumeVertex.position.y, minVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(maxVolumeVertex.position.x, minVolumeVertex.position.y, minVolumeVertex.position.z);
            end.Set(maxVolumeVertex.position.x, maxVolumeVertex.position.y, minVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(minVolumeVertex.position.x, minVolumeVertex.position.y, maxVolumeVertex.position.z);
            end.Set(minVolumeVertex.position.x, maxVolumeVertex.position.y, maxVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);

            start.Set(maxVolumeVertex.position.x, minVolumeVertex.position.y, maxVolumeVertex.position.z);
            end.Set(maxVolumeVertex.position.x, maxVolumeVertex.position.y, maxVolumeVertex.position.z);
            Gizmos.DrawLine(start, end);
        }
    }
}
