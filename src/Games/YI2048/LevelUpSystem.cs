/*
 * Keeps a single running total of experience and derives the level and the in-level experience
 * from it by integer division and remainder by levelUpNeedExp. AddExp fires the level-up events
 * when the level changes. SetSumExpWithoutNotify restores a total without events and sets the
 * slider range.
 */
using UnityEngine;
using UnityEngine.Events;


namespace EvlaLio.Games.YI2048
{
    public class LevelUpSystem : MonoBehaviour
    {

        public EvlaLio.UIEngine.SettingSlider slider;
        public int sumExp;
        public int level;
        public int exp;
        public int levelUpNeedExp = 500;
        public UnityEvent evt_onLevelUp;
        public UnityEvent<int> evt_onLevelUpValue;

        /// <summary>
        /// 增加经验值
        /// </summary>
        /// <param name="addExp"></param>
        public void AddExp(int addExp)
        {
            // Example with 500 per level: a total of 980 plus 30 gives 1010, so level 2 and exp
            // 10. A jump of several levels still fires each event once.
            sumExp += addExp;
           int level_new =  GetLevel(sumExp);
            int exp_new =  GetExp(sumExp);
            if (level != level_new)
            {
                level = level_new;
                evt_onLevelUp.Invoke();
                evt_onLevelUpValue.Invoke(level);
            }
            exp = exp_new;
            // AddExp writes slider with no null check, so slider must be assigned before it is
            // called.
            slider.value = exp;
        }


        public void SetSumExpWithoutNotify(int sumExp)
        {
            this.sumExp = sumExp;
            level = GetLevel(sumExp);
            exp = GetExp(sumExp);

            if(slider)
            {
                slider.minValue = 0;
                slider.maxValue = levelUpNeedExp;
                slider.SetInitValue(exp);
            }

        }
        public void SetSumExpWithoutNotify(int level,int exp)
        {
            // Example: level 2 and exp 30 with 500 per level give a total of 1030.
            SetSumExpWithoutNotify(level * levelUpNeedExp + exp);
        }
        /// <summary>
        /// levelUpNeedExp must be nonzero for this and GetExp.
        /// </summary>
        public int GetLevel(int sumExp)
        {
            return sumExp / levelUpNeedExp;
        }
        public int GetExp(int sumExp)
        {
            return sumExp % levelUpNeedExp;
        }

    }
}
