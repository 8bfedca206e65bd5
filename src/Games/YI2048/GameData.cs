using System;
using System.Collections.Generic;
using EvlaLio.SubGames.Sub2048;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// 游戏模式，顺序与模式选择器的标签一致
    /// </summary>
    public enum GameModel
    {
        CompanyMode = 0,
        ClassicMode = 1,
    }

    /// <summary>
    /// Everything one game saves, stored as JSON under one PlayerPrefs key.
    /// </summary>
    [Serializable]
    public class GameData
    {
        /// <summary>
        /// 满意度 0..100
        /// </summary>
        public int satisfaction;
        /// <summary>
        /// 操作次数，即创业天数
        /// </summary>
        public int operationCount;
        public CompanyName companyName = new CompanyName();
        public GameModel gameModel;

        /// <summary>
        /// 棋盘
        /// </summary>
        public int[][] convertedCardArray;
        /// <summary>
        /// 撤销用的棋盘记录
        /// </summary>
        public List<int[][]> undoDatas;
        public int combinedLevel;
        public int sumExp;
        public CardManagerData cardManagerData = new CardManagerData();
        /// <summary>
        /// 已解锁的最大卡片值
        /// </summary>
        public int unLockValue;

        /// <summary>
        /// 上季度与上年初的市值
        /// </summary>
        public SuperNumber lastMonth_mv = new SuperNumber();
        public SuperNumber lastYear_mv = new SuperNumber();
    }
}
