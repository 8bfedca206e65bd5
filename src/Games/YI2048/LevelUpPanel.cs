/*
 * Shows a before-and-after preview for a level-up. It sets the turn names for the previous and
 * current level, and creates two pairs of preview cards through manager2048 in the four slots.
 * Cards from an earlier Show are deleted first and the panel is activated last. OnDisable deletes
 * the same four cards again.
 */
using EvlaLio.SubGames.Sub2048;
using TMPro;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
    public class LevelUpPanel : MonoBehaviour
    {


        #region 数据

        #region 属性

        private GameManager _manager;
        /// <summary>
        /// Unlike the other panels, it falls back to FindObjectOfType without calling
        /// SingletonInit.
        /// </summary>
        private GameManager manager
        {
            get
            {
                if (!_manager)
                {
                    _manager = GameManager.instance;
                }
                if (!_manager)
                {
                    _manager = FindObjectOfType<GameManager>();
                }
                return _manager;
            }
            set
            {
                this._manager = value;
            }
        }

        #endregion


        public TMP_Text text_turnName_pre, text_turnName;
        public StarGrid grid_pre, grid_current;
        public Transform starGrid_pre, starGrid;
        public PreviewSlot n_Slot_pre, r_Slot_pre, n_Slot_current, r_Slot_current;
        public NumberCard n_Card_pre, r_Card_pre, n_Card_current, r_Card_current;

        #endregion


        #region 方法

        #region 通用方法

        public void Show()
        {
            string turnNameCurrent = manager.GetTurnNameByLevel(manager.level);
            string turnNamePre = manager.GetTurnNameByLevel(manager.level - 1);

            // Deleting the previous preview cards first keeps repeated Show calls from stacking
            // cards in the slots.
            if (n_Card_pre)
            {
                manager.manager2048.DeleteCard(n_Card_pre);
            }
            if (r_Card_pre)
            {
                manager.manager2048.DeleteCard(r_Card_pre);
            }
            if (n_Card_current)
            {
                manager.manager2048.DeleteCard(n_Card_current);
            }
            if (r_Card_current)
            {
                manager.manager2048.DeleteCard(r_Card_current);
            }

            if (text_turnName_pre)
            {
                text_turnName_pre.text = turnNamePre;
            }
            if (text_turnName)
            {
                text_turnName.text = turnNameCurrent;
            }


            // The first CreateCard argument is 0 for the N slots and 1 for the R slots; the result
            // is cast to NumberCard.
            n_Card_pre = manager.manager2048.CreateCard(0, n_Slot_pre.slot) as NumberCard;
            r_Card_pre = manager.manager2048.CreateCard(1, r_Slot_pre.slot) as NumberCard;
            n_Card_current = manager.manager2048.CreateCard(0, n_Slot_current.slot) as NumberCard;
            r_Card_current = manager.manager2048.CreateCard(1, r_Slot_current.slot) as NumberCard;
            // Example at level 4: the previous pair shows 3 and 4, and the current pair shows 4
            // and 5.
            n_Card_pre.SetValue_Instance(manager.level - 1);
            r_Card_pre.SetValue_Instance(manager.level);
            n_Card_current.SetValue_Instance(manager.level);
            r_Card_current.SetValue_Instance(manager.level + 1);

            this.gameObject.SetActive(true);
        }
        /// <summary>
        /// Deletes any preview cards still referenced when the panel is hidden.
        /// </summary>
        private void OnDisable()
        {
            if (n_Card_pre)
            {
                manager.manager2048.DeleteCard(n_Card_pre);
            }
            if (r_Card_pre)
            {
                manager.manager2048.DeleteCard(r_Card_pre);
            }
            if (n_Card_current)
            {
                manager.manager2048.DeleteCard(n_Card_current);
            }
            if (r_Card_current)
            {
                manager.manager2048.DeleteCard(r_Card_current);
            }
        }
        #endregion


        #endregion
    }
}
