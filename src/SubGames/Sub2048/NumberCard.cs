/*
 * Number card whose value is stored as an exponent: the number it represents is 2^mValue. SetValue
 * stores the exponent and, with useAutoUnit, derives unitPart. Show writes the full number to
 * numberText and refreshes the board according to displayMode, by replacing the board prefab,
 * recoloring the existing board, or calling a subclass hook. A merge succeeds only with a number
 * card of equal mValue. The survivor raises its exponent and queues its redraw on mergeAction. The
 * static helpers turn an exponent into a short string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Text = TMPro.TMP_Text;

namespace EvlaLio.SubGames.Sub2048
{
    public class NumberCard : MergableCard
    {
        #region 数值与单位

        public List<ShowBoard> valueBorads;
        public List<Color> colors;

        public Transform boradRoot;
        public Text numberText;

        /// <summary>
        /// Exponent, not the displayed number. mValue 11 stands for 2048.
        /// </summary>
        public int mValue;
        /// <summary>
        /// Each unit step covers 10 exponent steps. Set only through SetValue when useAutoUnit is
        /// on.
        /// </summary>
        public int unitPart;

        public enum DisplayMode
        {
            ShowBoradData,
            Prefab,
            Custom,
        }

        public DisplayMode displayMode = DisplayMode.Prefab;
        public bool useAutoUnit = true;

        /// <summary>
        /// Exponent left after removing the unit. For mValue 23, unitPart 2 gives 23 - 20 = 3.
        /// </summary>
        public int mvaluePart
        {
            get { return mValue - unitPart * 10; }
        }

        public System.Numerics.BigInteger number
        {
            // Exact for any mValue, past the range of int and long.
            get { return System.Numerics.BigInteger.Pow(2, mValue); }
        }

        public string string_value
        {
            get
            {
                // A negative unitPart produces a fixed message string instead of a value.
                if (unitPart < 0)
                {
                    return "符号不能小于0";
                }
                else
                {
                    return GetValueString(mvaluePart, unitPart);
                }
            }
        }

        public static string[] units = new[]
            {"", "K", "M", "G", "T", "P", "E", "Z", "Y", "B", "N", "D"};

        #endregion


        #region 合并功能

        /// <summary>
        /// Equal exponents: this card raises its own exponent, queues its redraw and returns itself
        /// as the survivor. Otherwise nothing changes and null is returned.
        /// </summary>
        public override MergableCard MergeCard(MergableCard otherCard, ref UnityAction mergeAction)
        {
            if (otherCard is NumberCard)
            {
                var num = otherCard as NumberCard;
                if (mValue == num.mValue)
                {
                    if ((object) this != null)
                    {
                        DoubleValue();
                    }

                    // Redrawing is deferred to mergeAction. If the card was destroyed before then,
                    // the exception is caught and logged.
                    mergeAction += () =>
                    {
                        try
                        {
                            Show();
                        }
                        catch (Exception e)
                        {
                            Debug.Log("回调里的物体已经被删除");
                        }
                    };
                    return this;
                }
            }

            return null;
        }

        public override bool CanMergeCard(MergableCard otherCard)
        {
            if (otherCard is NumberCard)
            {
                var num = otherCard as NumberCard;
                return mValue == num.mValue;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// 通过一个合成方式切换展示牌
        /// </summary>
        private void SwitchShowBorad()
        {
            if (showBoard)
            {
                // The old board is destroyed before a new instance is created under boradRoot.
                Destroy(showBoard.gameObject);
            }

            // The prefab is chosen from valueBorads by mValue - 1 through GetCiycleIndex.
            showBoard = Instantiate(valueBorads[valueBorads.GetCiycleIndex(mValue - 1)], boradRoot);
            showBoard.valueString = string_value;
        }
        /// <summary>
        /// 通过参数修改的方式切换展示牌
        /// </summary>
        private void SwitchShowBoradData()
        {
            if (showBoard)
            {
                // Without a board nothing is recolored. The color comes from colors, indexed by
                // mValue - 1 through GetCiycleIndex.
                showBoard.mainColor = colors[colors.GetCiycleIndex(mValue - 1)];
                showBoard.valueString = string_value;
            }
        } 
        
        protected virtual void SwitchCustom(){}

        /// <summary>
        /// 给自己的值赋值.
        /// </summary>
        /// <param name="value"></param>
        public virtual void SetValue(int value)
        {
            mValue = value;
            // With useAutoUnit off, the existing unitPart is kept even when it no longer fits the
            // value.
            if (useAutoUnit)
            {
                unitPart = GetUnitPart(value);
            }
        }

        public virtual void Show()
        {
            if (numberText)
            {
                // numberText gets the full 2^mValue in decimal, while the board gets the short
                // string_value.
                numberText.text = number.ToString();
            }

            switch (displayMode)
            {
                case DisplayMode.ShowBoradData:
                    SwitchShowBoradData();
                    break;
                case DisplayMode.Prefab:
                    SwitchShowBorad();
                    break;
                case DisplayMode.Custom:
                    SwitchCustom();
                    break;
                default:
                    break;
            }
        }

        public virtual void SetValue_Instance(int value)
        {
            SetValue(value);
            Show();
        }

        /// <summary>
        /// Returns Show as a delegate, so a caller can apply the value now and redraw later.
        /// </summary>
        public virtual UnityAction SetValue_Action(int value)
        {
            SetValue(value);
            return Show;
        }

        #region 值辅助方法

        public void DoubleValue()
        {
            // The prefix increment updates the field first, and SetValue then recomputes the unit.
            // mValue 5 (32) becomes 6 (64).
            SetValue(++mValue);
        }

        public static string GetValueString(int value)
        {
            var unitPart = GetUnitPart(value);
            return GetValueString(value - unitPart * 10, unitPart);
        }

        public static string GetValueString(int valuePart, int unitPart)
        {
            // With unitPart = value / 10, valuePart stays in 0..9 once units start, so this is at
            // most 512. Below 14 it reaches 2^13 = 8192.
            int mvalue = (int) Mathf.Pow(2, valuePart);

            string[] unitPartsName = new[] {"", "k", "m", "b", "t"};
            string partstr = null;
            int alpha_AZ_Count = 26;
            // Units past the list (unitPart 5 and above) use ToAlphabetNumber, offset so unitPart
            // 5 passes 27.
            if (unitPart < unitPartsName.Length)
            {
                partstr = unitPartsName[unitPart];
            }
            else
            {
                partstr = ExtendFun.ToAlphabetNumber(unitPart - unitPartsName.Length + (alpha_AZ_Count + 1));
            }

            return mvalue.ToString() + partstr;
        }

        public static int GetUnitPart(int value)
        {
            int unitPart = 0;

            // Exponents 10 to 13 keep unit 0, so 1024 through 8192 appear in full. 14 gives unit 1
            // and "16k".
            if (value < 14)
            {
                unitPart = 0;
            }
            else
            {
                unitPart = value / 10;
            }

            return unitPart;
        }

        #endregion
    }
}
