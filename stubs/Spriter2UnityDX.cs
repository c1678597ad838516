// Stand-in for Spriter2UnityDX (an outside plug-in): the renderer of an animated Spriter entity.
using UnityEngine;

namespace Spriter2UnityDX
{
    public class EntityRenderer : Component
    {
        private int sortingOrder;

        // The sorting order of every sprite renderer below it
        public int SortingOrder
        {
            get { return sortingOrder; }
            set
            {
                sortingOrder = value;
                foreach (SpriteRenderer renderer in gameObject.GetComponentsInChildren<SpriteRenderer>())
                {
                    renderer.sortingOrder = value;
                }
            }
        }
    }
}
