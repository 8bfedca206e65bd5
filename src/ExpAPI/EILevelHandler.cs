/*
 * Keeps experience as one running total and derives level, in-level experience and level bounds
 * from it by formula, where reaching level L costs basicExp + (L-1) * addedExp. Each write to
 * sumExp tweens sumExp_Smooth toward the new total over 0.2 seconds, and the smoothed progress
 * value is read from that trailing number.
 */
using DG.Tweening;
using UnityEngine;
namespace EvlaLio.ExpAPI
{
    [System.Serializable]
    public class EILevelHandler
    {
        public  enum ExpType {Linear,LinearMulti,Exponential}
        public ExpType type;
        private int _sumExp;
        public int sumExp
        {
            get => _sumExp; set
            {
                _sumExp = value;
                DOTween.To(() => sumExp_Smooth, x => sumExp_Smooth = x, _sumExp, 0.2f);
            }
        }
        public int sumExp_Smooth { get; private set; }
        public int currentLevel => GetLevelFromExp(_sumExp);
        /// <summary>
        /// Experience earned past the previous level's total; with the default 800/1000, a total of
        /// 1000 is level 2 and gives 1000 - 800 = 200.
        /// </summary>
        public int currentExp => _sumExp - GetSummationExpFromLevel(currentLevel - 1);
        public float currentExp_nomalized_smooth
        {
            get
            {
                var level = GetLevelFromExp(sumExp_Smooth);
                var range = GetLevelRange(level);
                var min = range.x;
                var max = range.y;
                float outValue = 0;
                // Guards the division when the level spans no experience, reporting it as full.
                if (min == max) { outValue = 1; }
                else
                {
                    // With default costs, a smoothed total of 1700 in level 2 (800 to 2600) gives
                    // 900 / 1800 = 0.5.
                    outValue = (float)(sumExp_Smooth - min) / (max - min);
                }
                return outValue;
            }
        }
        public Vector2Int currentLevelRange => GetLevelRange(currentLevel);
        /// <summary>
        /// x is the total at which the level starts and y the total at which it ends.
        /// </summary>
        public Vector2Int GetLevelRange(int level)
        {
            var outV = Vector2Int.zero;
            outV.y = GetSummationExpFromLevel(level);
            if (level - 1 == 0)
            {
                outV.x = 0;
            }
            else
            {
                outV.x = GetSummationExpFromLevel(level - 1);
            }
            return outV;
        }
        public int GetLevelFromExp(int sumExp)
        {


            // 已知总经验值sumExp,求level，就是解一元二次方程
            // 0.5*addedExp*level*level + (basicExp - addedExp*0.5)*level - sumExp = 0
            // 将方程与一元二次方程的一般形式ax^2 + bx + c = 0对比
            // a = 0.5 * addedExp
            float a = 0.5f * addedExp;
            // b = basicExp - addedExp*0.5
            float b = basicExp - addedExp * 0.5f;
            // c = -sumExp
            var c = -sumExp;

            // delta = b^2 - 4ac
            float delta = b * b - 4 * a * c;
            // 求根
            // (-b + sqrt(delta)) / 2a 和 (-b - sqrt(delta)) / 2a



            // 因为level>0，所以舍弃负根，只取正根
            int level = (int)((-b + Mathf.Pow(delta, 0.5f)) / (2f * a)) + 1;


            // Floor of the positive root plus one, so a total exactly on a boundary counts as the
            // next level: 0 gives level 1, and 800 gives (-300 + 1300) / 1000 + 1 = 2.
            return level;
        }

        /// <summary>
        /// 获取当前总经验值为level时的总经验值
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        int GetSummationExpFromLevel(int level)
        {
            if (level < 1)
                return 0;
            // With default values, level 1 needs 800 and level 2 needs 500*4 + 300*2 = 2600, that
            // is 800 + 1800.
            int sumExp = (int)((0.5f) * addedExp * level * level + (basicExp - addedExp * 0.5f) * level); // (a+b)*c/2
            return sumExp;
        }

        public void SetExp_WithoutNotice(int sumExp)
        {
            this.sumExp = sumExp;
            // Assigns the target to the smoothed value directly as well, rather than leaving it to
            // the tween alone.
            sumExp_Smooth = sumExp;
        }
        public void SetExp(int sumExp)
        {
            this.sumExp = sumExp;
        }
        public void SetExp_WithoutNotice(int level, int exp)
        {
            // Rebuilds the total from the level's start plus in-level experience: level 2 with exp
            // 200 gives 800 + 200 = 1000.
            int sumexp = GetSummationExpFromLevel(level - 1) + exp;
            SetExp_WithoutNotice(sumexp);

        }
        public void AddExp(int addExp)
        {
            this.sumExp += addExp;
        }

        public int basicExp = 800;
        public int addedExp = 1000;


    }
}
