/*
 * Effect card that, on merge, notifies the 2048 manager of a level-up and raises the triggering
 * number card's exponent by one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace EvlaLio.SubGames.Sub2048
{
    public class LevelUpCard : EffectCard
    {
        /// <summary>
        /// 额外增加一个值等级
        /// </summary>
        /// <param name="TriggerCard"></param>
        /// <param name="afterMove"></param>
        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction afterMove)
        {
            // Called on every merge, before the type check, even when the other card is not a
            // number card.
            SubGame2048_Manager.instance.Act_LevelUp();
            var num = TriggerCard as NumberCard;
            // A non-number card makes the cast null, so no value change or redraw is queued.
            if (num)
            {
                num.DoubleValue();
                // The raised value is redrawn when afterMove runs.
                afterMove += () => { num?.Show(); };
            }
        }

        public override void ExcuteGenerateEffect()
        {

        }
    }
}
