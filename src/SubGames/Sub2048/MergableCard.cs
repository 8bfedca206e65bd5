/*
 * Abstract base for cards on the 2048 board. It lazily caches the card's ShowBoard and
 * RectTransform, and places cards either instantly or with a linear DOTween move. It also declares
 * the merge contract that subclasses implement, where MergeCard may append deferred work to
 * mergeAction. Cards are ordered so that number cards compare by mValue and rank above every
 * non-number card.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048
{
    public abstract class MergableCard : MonoBehaviour, System.IComparable<MergableCard>,
        IComparer<MergableCard>
    {
        /// <summary>
        /// Serialized but hidden. It is filled on first access from a child ShowBoard, and
        /// NumberCard replaces it when it swaps board prefabs.
        /// </summary>
        [HideInInspector] [SerializeField] private ShowBoard _showBoard;
        private RectTransform _rectTr;
        /// <summary>
        /// Static, so one default move duration (0.2 s) is shared by all cards.
        /// </summary>
        public static float defualtDuration = 0.2f;

        public ShowBoard showBoard
        {
            get
            {
                if (!_showBoard)
                {
                    _showBoard = GetComponentInChildren<ShowBoard>();
                }

                return _showBoard;
            }
            set => _showBoard = value;
        }

        RectTransform rectTr
        {
            get
            {
                if (!_rectTr)
                {
                    _rectTr = GetComponent<RectTransform>();
                }

                return _rectTr;
            }
            set => _rectTr = value;
        }

        public void SetPosition(Vector3 worldPosition)
        {
            rectTr.position = worldPosition;
        }

        public void SetPosition(RectTransform posTr)
        {
            SetPosition(posTr.position);
        }

        public void MovePosition(Vector3 worldPosition, float duration)
        {
            // Tweens the world position linearly over duration seconds instead of setting it at
            // once.
            rectTr.DOMove(worldPosition, duration).SetEase(Ease.Linear);
        }

        public void MovePosition(Vector3 worldPosition)
        {
            MovePosition(worldPosition, defualtDuration);
        }

        #region 合并功能

        /// <summary>
        /// 如果成功就返回另一方信息
        /// </summary>
        /// <param name="otherCard"></param>
        /// <returns></returns>
        public abstract MergableCard MergeCard(MergableCard otherCard, ref UnityAction mergeAction);

        /// <summary>
        /// Reports whether MergeCard would merge with otherCard, without changing either card.
        /// </summary>
        public abstract bool CanMergeCard(MergableCard otherCard);

        #endregion

        #region 比较功能

        /// <summary>
        /// Example: x with mValue 3 and y with mValue 5 give -1, and a number x against an
        /// effect-card y gives 1.
        /// </summary>
        public int Compare(MergableCard x, MergableCard y)
        {
            var xNum = x as NumberCard;
            var yNum = y as NumberCard;

            int value = 0;

            if (xNum)
            {
                if (yNum)
                {
                    value = xNum.mValue.CompareTo(yNum.mValue);
                }
                else
                {
                    value = 1;
                }
            }
            else
            {
                // An x that is not a number card ranks below a number card and equal to another.
                value = yNum ? -1 : 0;
            }

            return value;
        }

        /// <summary>
        /// Lets List.Sort order cards ascending, with non-number cards first and number cards by
        /// exponent.
        /// </summary>
        public int CompareTo(MergableCard other)
        {
            return Compare(this, other);
        }

        #endregion
    }
}
