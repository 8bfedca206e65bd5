/*
 * Effect card whose merge bumps the triggering number card's exponent right away and defers
 * redrawing it to the afterMerge callback. Its generate effect does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048
{
    public class DoubleCard : EffectCard
    {
        /// <summary>
        /// 额外增加一个值等级
        /// </summary>
        /// <param name="TriggerCard"></param>
        /// <param name="afterMerge"></param>
        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction afterMerge)
        {
            // Only a NumberCard is affected. Any other card leaves the value and afterMerge
            // unchanged.
            if (TriggerCard is NumberCard)
            {
                var num = TriggerCard as NumberCard;
                num.DoubleValue();
                afterMerge += () =>
                {
                    // The redraw runs later, when afterMerge is invoked. If the card was destroyed
                    // by then, the exception is caught and only a log line is written.
                    try
                    {
                        num?.Show();
                    }
                    catch (Exception e)
                    {
                        Debug.Log("回调里的物体已经被删除");
                    }
                };
            }
        }

        public override void ExcuteGenerateEffect()
        {

        }
    }
}
