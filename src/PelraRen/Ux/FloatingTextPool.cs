/*
 * Pools floating texts kept as children of this object. Put deactivates an item and moves it back
 * under the pool, and the editor commands rebuild the item list: Fill gathers the FloatingText
 * children, inactive ones included, and Populate clones the first item so that the template plus
 * its clones match the list's capacity.
 */
using UnityEngine;
using PelraRen.Pool;


namespace PelraRen.Ux
{
    public class FloatingTextPool : APool
    {
        public override void Put(Component item)
        {
            item.gameObject.SetActive(false);
            item.transform.SetParent(transform,false);
            item.transform.position = Vector3.zero;
        }

        /// <summary>
        /// Only the floating texts under the pool are items; the base would also take every other
        /// component, transforms included, which Get would hand out.
        /// </summary>
        [ContextMenu("Fill with children")]
        public override void Fill()
        {
            CreateAndClear();
            poolObjects.AddRange(GetComponentsInChildren<FloatingText>(true));
        }

        [ContextMenu("Populate with clones")]
        public override void Populate()
        {
            // The list's capacity, not its count, sets the result: the template plus capacity - 1
            // clones.
            int capacity = poolObjects.Capacity;

            FloatingText floatingText = poolObjects[0] as FloatingText;

            string floatingTextName = floatingText.name;

            // Keeps suffixes consistent: a template named "Text" becomes "Text (0)" and, with a
            // capacity of 4, clones become "Text (1)" to "Text (3)"; a name already ending in "
            // (0)" gives its base by dropping those four characters.
            if (floatingTextName.EndsWith(" (0)"))
            {
                floatingTextName = floatingTextName.Substring(0,floatingTextName.Length - 4);
            }
            else
            {
                floatingText.name += " (0)";
            }
            poolObjects.Clear();

            for (int i = 1; i < capacity; i++)
            {
                FloatingText newFloatingText = Instantiate(floatingText);
                newFloatingText.name = floatingTextName + " (" + i + ")";
                newFloatingText.transform.SetParent(transform);
                newFloatingText.transform.localPosition = Vector3.zero;
            }
            // Fill rebuilds the list from the children, so the template and every new clone become
            // items.
            Fill();
        }
        
    }
}
