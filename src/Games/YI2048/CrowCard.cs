/*
 * Defines effect cards for the 2048 board: CrowCard doubles a number card it merges with, and
 * PigThreeCard levels up after three distinct number values. LevelUpCard, MoneyCard and
 * InvestorCard free their grid cell when generated; LevelUpCard then levels up after the move
 * animation, while MoneyCard and InvestorCard delete themselves after 0.2 seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using EvlaLio.SubGames.Sub2048;

namespace EvlaLio.Games.YI2048
{
    public class CrowCard : EffectCard
    {

        public override void ExcuteMergeEffect(MergableCard TriggerCard,ref UnityAction afterMerge)
        {
            if (TriggerCard is NumberCard)
            {
                var numberCard = TriggerCard as NumberCard;
                numberCard.DoubleValue();

                var cm = GameManager.instance.cardManager;
                Debug.Log("牛牛卡合成");
                if(cm && cm.countCrow == 0)
                {
                    Debug.Log("牛牛卡完成任务");
                    cm.ShowComment_CrowFinish();
                }

                // Appending to the ref delegate adds the refresh to the caller's own afterMerge,
                // so the doubled value is shown once the merge completes.
                afterMerge += () =>
                {
                    // A ?. check only skips a C# null, not a destroyed Unity object, so an
                    // exception from Show, such as one for a card removed before the callback
                    // runs, is caught and logged here.
                    try
                    {
                        numberCard?.Show();
                    }
                    catch(System.Exception)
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


    public class LevelUpCard : EffectCard
    {
        public override async void ExcuteGenerateEffect()
        {
            await new WaitForEndOfFrame();
            var manager = GameManager.instance;
            var manager2048 = manager.manager2048;
            var pos = manager2048.GetCardPos(this);
            // (-1,-1) is treated as not found; otherwise the cell is cleared so other cards may
            // move into it while this card waits out moveDuration before the level up.
            if (pos != -Vector2Int.one)
                manager2048.CardArray[pos.x][pos.y] = null;//取消占位
            await new WaitForSeconds(manager2048.moveDuration);//等等动画做完
            manager.Act_LevelUp(this);

        }

        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction afterMerge)
        {

        }
    }

    public class MoneyCard : EffectCard
    {
        public int addMoney = 100;
        public override async void ExcuteGenerateEffect()
        {
            var manager2048 = SubGame2048_Manager.instance;
            var pos = manager2048.GetCardPos(this);
            // Frees the cell as LevelUpCard does, but the card is deleted after a fixed 0.2
            // seconds.
            if (pos != -Vector2Int.one)
                manager2048.CardArray[pos.x][pos.y] = null;//取消占位
            await new WaitForSeconds(0.2f);//等等动画做完
            manager2048.DeleteCard(this);
        }

        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction afterMerge)
        {

        }
    }

    public class PigThreeCard : EffectCard
    {
        /// <summary>
        /// The list lives in the card manager's data, so every PigThreeCard shares it and it
        /// outlives any single card.
        /// </summary>
        public static List<int> mergedValues
        {
            get => GameManager.instance.cardManager.data.PigMergedValues;
            set => GameManager.instance.cardManager.data.PigMergedValues = value;
        }
        public override bool CanMergeCard(MergableCard otherCard)
        {
            if(otherCard is NumberCard)
            {
                var otherNumberCard = otherCard as NumberCard;
                // Only number cards whose value is not yet recorded may merge, so the values
                // collected are distinct; with 2 and 4 recorded, a 4 is refused and an 8 accepted.
                if(mergedValues == null || mergedValues.Count == 0 || !mergedValues.Contains(otherNumberCard.mValue))
                    return true;
              
            }
            return false;

        }
        public override void ExcuteGenerateEffect()
        {
            
        }
        public override void ExcuteMergeEffect(MergableCard otherCard, ref UnityAction afterMove)
        {
            if(otherCard is NumberCard)
            {
                var otherNumberCard = otherCard as NumberCard;
                if(mergedValues == null)
                    mergedValues = new List<int>();
                mergedValues.Add(otherNumberCard.mValue);
                // Reaching three values, for example 2, 4, 8, clears the record and levels up with
                // no source card.
                if(mergedValues.Count == 3)
                {
                    mergedValues.Clear();
                    levelUp();
                }
            }
        }

        void levelUp()
        {
            GameManager.instance.Act_LevelUp(null); 
        }
    }
    public class InvestorCard : EffectCard
    {
        public int addInvestorCount = 1;
        public override async void ExcuteGenerateEffect()
        {
            var manager2048 = SubGame2048_Manager.instance;
            var pos = manager2048.GetCardPos(this);
            if (pos != -Vector2Int.one)
                manager2048.CardArray[pos.x][pos.y] = null;//取消占位
            await new WaitForSeconds(0.2f);//等等动画做完
            manager2048.DeleteCard(this);
        }

        public override void ExcuteMergeEffect(MergableCard TriggerCard, ref UnityAction afterMerge)
        {

        }
    }
}
