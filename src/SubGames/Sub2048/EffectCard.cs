/*
 * Base for cards that act on number cards. MergeCard runs the subclass's merge effect, then
 * returns the number card as the surviving card, or null for anything else.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048
{
    public abstract class EffectCard : MergableCard
    {
        public abstract void ExcuteGenerateEffect();
        public abstract void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction afterMove);
        public override MergableCard MergeCard(MergableCard otherCard, ref UnityAction mergeAction)
        {
            // The effect runs before the type check, so subclasses are called even for a
            // non-number card and must check the type themselves.
            ExcuteMergeEffect(otherCard, ref mergeAction);
            if (otherCard is NumberCard)
            {
                return otherCard;
            }
            return null;
        }

        public override bool CanMergeCard(MergableCard otherCard)
        {
            // Two effect cards never merge with each other. Only a NumberCard partner is accepted.
            if (otherCard is NumberCard)
            {
                return true;
            }
            return false;
        }

    }
}
