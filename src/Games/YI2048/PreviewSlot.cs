using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// A place in the level-up panel where a preview card is created. Without a slot set, the
    /// card goes under this object.
    /// </summary>
    public class PreviewSlot : MonoBehaviour
    {
        public Transform slot;

        private void Awake()
        {
            if (!slot)
            {
                slot = transform;
            }
        }
    }
}
