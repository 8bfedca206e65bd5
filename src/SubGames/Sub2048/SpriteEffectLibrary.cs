using UnityEngine;

namespace EvlaLio.SubGames.Sub2048
{
    /// <summary>
    /// Shared materials for card effects.
    /// </summary>
    public class SpriteEffectLibrary : MonoBehaviour
    {
        public static SpriteEffectLibrary instance;

        /// <summary>
        /// 发光材质
        /// </summary>
        public Material mtr_shine;

        private void Awake()
        {
            instance = this;
        }
    }
}
