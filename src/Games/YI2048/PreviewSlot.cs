using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// A place in the level-up panel where a preview card is created.
    /// </summary>
    public class PreviewSlot : MonoBehaviour
    {
        public Transform slot;
    }
}
