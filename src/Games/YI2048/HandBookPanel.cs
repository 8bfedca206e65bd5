/*
 * Shows a horizontally scrolling row of handbook cells, one for each card value starting at
 * manager.level. SetUnlockValueWithoutNotify rebuilds the whole row for a given unlocked value.
 * SetUnlockValue unlocks a single value with a slide animation and appends a locked cell when the
 * last cell is reached. The scroll position and currentIndex both come from
 * cellGrid.anchoredPosition.x divided into steps of cellSpace.
 */
using DG.Tweening;
using EvlaLio.SubGames.Sub2048;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.Games.YI2048
{
    public class HandBookPanel : MonoBehaviour
    {


        #region 数据

        #region 属性

        /// <summary>
        /// Same lookup as the other panels: it initialises the scene's GameManager if no instance
        /// exists, then caches it.
        /// </summary>
        private GameManager _manager;
        public GameManager manager
        {
            get
            {
                if (!GameManager.instance) { FindObjectOfType<GameManager>().SingletonInit(); }
                if (!_manager)
                {
                    _manager = GameManager.instance;
                }

                return _manager;
            }
            set
            {
                this._manager = value;
            }
        }
        #endregion

        #region 图鉴相关
        public HandBookCell cell_pre;
        public RectTransform cellGrid;
        public List<HandBookCell> handBookCells;
        /// <summary>
        /// Value of the first cell whenever the row is rebuilt.
        /// </summary>
        public int startValue
        {
            get
            {
                return manager.level;
            }
        }

        public float cellSpace = 268;
        public int MinCardCount = 10;
        /// <summary>
        /// 当前的图鉴索引
        /// </summary>
        public int currentIndex
        {
            get
            {
                // Adding 1 keeps a position just short of a boundary on the intended cell. With
                // cellSpace 268, x = -535.5 gives 536.5 / 268, which truncates to 2; without the 1
                // it would truncate to 1.
                return (int)((-cellGrid.anchoredPosition.x + 1) / cellSpace);
            }
        }
        //动画时间
        public float moveDuration = 0.2f;
        public Ease moveEase = Ease.OutCubic;
        #endregion

        #endregion

        #region 方法

        #region 通用方法

        public void Awake()
        {

        }
        #endregion

        #region 飞升相关
        /// <summary>
        /// 设置解锁数值
        /// </summary>
        /// <param name="value"></param>
        public async void SetUnlockValue(int value)
        {
            // Assumes the list is contiguous from the first cell's value. With the first cell at 1
            // and value 5, index is 4.
            var firstCell = handBookCells[0];
            var index = value - firstCell.cardValue;
            var unlockedCell = handBookCells[index];
            // When the newly unlocked cell is the last one, a locked cell for value + 1 is added
            // so there is always a next cell to show.
            if (index == handBookCells.Count - 1)
            {
                var newCell = Instantiate(cell_pre, cellGrid);
                handBookCells.Add(newCell);
                var cardValue = value + 1;
                var data = ExtendFun.GetCiycleItem(manager.cardManager.customCardDatas, cardValue - 1);
                {
                    newCell.cardData = data;
                    newCell.icon.sprite = data.icon;
                    newCell.string_value = NumberCard.GetValueString(cardValue);
                    newCell.cardValue = cardValue;
                    newCell.level = unlockedCell.level + 1;
                    newCell.SetValueWithoutNotify(false);
                }
            }

            // Scrolls so the cell before the unlocked one sits at the left edge; the index is
            // clamped to 0 for the first cell.
            MoveGridToIndexCard(index - 1);
            // Waits as long as the scroll tween lasts, so the unlock shows after the slide.
            await new WaitForSeconds(moveDuration);
            handBookCells[value - firstCell.cardValue].isUnlocked = true;

        }
        /// <summary>
        /// Destroys every existing cell and builds the larger of value + 1 and MinCardCount cells.
        /// Example: value 3 builds 10 cells and value 14 builds 15. Cells with cardValue at or
        /// below value are unlocked.
        /// </summary>
        public void SetUnlockValueWithoutNotify(int value)
        {

            foreach (HandBookCell hbc in handBookCells)
            {
                Destroy(hbc.gameObject);
            }
            handBookCells.Clear();

            int length = value + 1 > MinCardCount ? value + 1 : MinCardCount;
            for (int i = 0; i < length; i++)
            {
                var item = Instantiate(cell_pre, cellGrid);
                handBookCells.Add(item);
                var cardValue = startValue + i;

               var data = ExtendFun.GetCiycleItem(manager.cardManager.customCardDatas, cardValue - 1);
                {
                    item.cardData = data;
                    item.icon.sprite = data.icon;
                    item.string_value = NumberCard.GetValueString(cardValue);
                    item.level = i + 1;
                    item.cardValue = cardValue;
                    item.SetValueWithoutNotify(cardValue <= value);
                }
            }
            // Scrolls to the cell before the last unlocked one.
            MoveGridToIndexCard(value - startValue - 1);
        }

        #endregion

        #region 跳转与逻辑
        /// <summary>
        /// Only negative indexes are clamped. Index 3 with cellSpace 268 tweens x to -804 over
        /// moveDuration.
        /// </summary>
        public void MoveGridToIndexCard(int index)
        {
            if (index < 0) index = 0;
            DOTween.To(() =>
            {
                return cellGrid.anchoredPosition.x;
            }, x =>
            {
                cellGrid.anchoredPosition = new Vector2(x, cellGrid.anchoredPosition.y);
            }, -index * cellSpace, moveDuration)
                .SetEase(moveEase);
        }
        /// <summary>
        /// Steps from the current position; at the first cell the clamp keeps it at 0.
        /// </summary>
        public void Go_Pre()
        {
            MoveGridToIndexCard(currentIndex - 1);
        }
        public void Go_Next()
        {
            MoveGridToIndexCard(currentIndex + 1);

        }
        #endregion

        #endregion
    }
}
