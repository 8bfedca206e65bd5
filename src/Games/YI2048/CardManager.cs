/*
 * Picks the next card for the 2048 board from weighted random draws, with two multi-card runs
 * layered on top. Each GetNextCard call outside a pig run adds experience to the LevelUpSystem. A
 * level change starts a pig run that hands out three pig cards, each only while no pig card is on
 * the board, and removes them once leftDay reaches zero. Outside a pig run, a rare draw starts a
 * crow run of three crow cards, each issued only when no crow or pig card is on the board.
 * Otherwise an N or R card is drawn. Run state lives in CardManagerData, and the comment helpers
 * fill placeholders from it.
 */
using EvlaLio.SubGames.Sub2048;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
namespace EvlaLio.Games.YI2048
{

    /// <summary>
    /// Serializable state for the pig and crow runs; CardManager's properties read and write these
    /// fields directly.
    /// </summary>
    [Serializable]
    public class CardManagerData
    {
        /// <summary>
        /// 开始派生牛卡
        /// </summary>
        public bool isCrow;
        /// <summary>
        /// 开始派生猪仔队
        /// </summary>
        public bool isPig;
        /// <summary>
        /// 已派生牛卡数
        /// </summary>
        public int countCrow;
        /// <summary>
        /// 已派生猪仔队
        /// </summary>
        public int countPig;
        /// <summary>
        /// 开始派生猪仔队的那天
        /// </summary>
        public int startPigDay;
        /// <summary>
        /// 猪仔队的最大天数
        /// </summary>
        public int maxPigDay = 10;

        public List<int> PigMergedValues;
    }
    /// <summary>
    /// Chooses cards and shows the matching comments; it reaches other systems only through the
    /// GameManager singleton.
    /// </summary>
    public class CardManager : MonoBehaviour
    {
        //可能性几率
        public List<float> cardWeights = new List<float>
        {
            90,
            10,
            1,
        };

        /// <summary>
        /// GetRandomIndex draws this many more values after the first draw and keeps only the last
        /// one.
        /// </summary>
        public int extraSampleCount = 20;

        /// <summary>
        /// HandBookPanel looks up each handbook cell's data here through ExtendFun.GetCiycleItem,
        /// passing the card value minus one.
        /// </summary>
        public List<BigBossCardData> customCardDatas;

        #region 数据

        #region 属性
        private GameManager _manager;
        /// <summary>
        /// If no GameManager.instance exists yet, a GameManager is found in the scene and
        /// SingletonInit is called on it before the instance is cached.
        /// </summary>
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

        public LevelUpSystem levelUpSystem
        {
            get
            {
                return manager.levelUpSystem;
            }
        }
        public SubGame2048_Manager manager2048
        {
            get
            {
                return manager.manager2048;
            }
        }
        public CommentManager commentManager
        {
            get
            {
                return manager.commentManager;
            }
        }
        /// <summary>
        /// These properties forward to data, so data must be assigned before any of them is read or
        /// written.
        /// </summary>
        public bool isCrow
        {
            get
            {
                return data.isCrow;
            }
            set
            {
                data.isCrow = value;
            }
        }
        public bool isPig
        {
            get
            {
                return data.isPig;
            }
            set
            {
                data.isPig = value;
            }
        }

        public int countCrow
        {
            get
            {
                return data.countCrow;
            }
            set
            {
                data.countCrow = value;
            }
        }

        public int countPig
        {
            get
            {
                return data.countPig;
            }
            set
            {
                data.countPig = value;
            }
        }

        public int maxPigDay
        {
            get
            {
                return data.maxPigDay;
            }
            set
            {
                data.maxPigDay = value;
            }
        }

        public int startPigDay
        {
            get
            {
                return data.startPigDay;
            }
            set
            {
                data.startPigDay = value;
            }
        }
        /// <summary>
        /// Can drop below zero; GetNextCard treats zero or less as the end of the pig run.
        /// </summary>
        public int leftDay
        {
            get
            {
                // Days left in the pig run, counting down from maxPigDay. With 10, a run that starts
                // at operation 40 has 3 left at operation 47.
                return maxPigDay - (manager.operationCount - startPigDay);
            }
        }

        /// <summary>
        /// Scans every slot of manager2048.CardArray and stops at the first CrowCard; a crow run
        /// waits on this before it issues its next crow card.
        /// </summary>
        public bool hasCrow
        {
            get
            {
                foreach (var cardArr in manager2048.CardArray)
                {
                    foreach (var item in cardArr)
                    {
                        if (item is CrowCard)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Same scan as hasCrow, for PigThreeCard; both runs and the N/R path check it.
        /// </summary>
        public bool hasPig
        {
            get
            {
                foreach (var cardArr in manager2048.CardArray)
                {
                    foreach (var item in cardArr)
                    {
                        if (item is PigThreeCard)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// GetNextCard returns these field references themselves and never builds a new card.
        /// </summary>
        public MergableCard NCard, RCard,crowCard,pigCard;

        public CardManagerData data;


        #endregion

        #region 方法

        #region 通用方法

        void Start()
        {

        }

        #endregion

        #region 功能相关

        /// <summary>
        /// 获取下落方块
        /// </summary>
        /// <returns></returns>
        public MergableCard GetNextCard()
        {
            //经验卡
            if (!isPig && levelUpSystem)
            {
                // Experience is skipped while a pig run is active or when levelUpSystem is
                // missing. Example: maxValue 12 and manager2048.level 4 give exp = 1 + (12 - 9) =
                // 4; a maxValue of 9 or less gives just 1.
                int originLevel = this.levelUpSystem.level;
                int exp = 1;
                var manMaxValue = manager.maxValue;
                var currentBalanceMaxValue = manager2048.level;

                if(manMaxValue> currentBalanceMaxValue+5)
                {
                    exp += manMaxValue - (currentBalanceMaxValue + 5);
                }
                this.levelUpSystem.AddExp(exp);
                // A level change makes this card the first of three pig cards, so countPig starts
                // at 1 and startPigDay anchors leftDay.
                if (levelUpSystem.level != originLevel)
                {
                    isPig = true;
                    countPig = 1;
                    startPigDay = manager.operationCount;
                    // A fresh list that both SSR comment helpers read to build the [队列排序] text.
                    PigThreeCard.mergedValues = new List<int>();

                    ShowComment_SSRing();//仪式感评论
                    return pigCard;
                }
            }


            // The SSR comment is shown on every call while the run lasts, not only when a pig card
            // is issued.
            if (isPig)
            {

                ShowComment_SSRing();//仪式感评论

                //猪仔队没有时
                if (!hasPig)
                {
                    // countPig goes from 1 to 2 and then to 3, so the level-up card plus two more
                    // make three pig cards. The run ends when the third is issued.
                    countPig++;
                    if (countPig == 3)//发三张
                    {
                        isPig = false;
                    }
                    //这个时候派出的卡片
                    return pigCard;
                }

                //猪仔队存在时，到达最大天数限制时，消灭猪仔队
                if (leftDay <= 0)
                {
                    // After maxPigDay operations with a pig card still on the board, every pig card
                    // is removed and the failure comment is shown.
                    isPig = false;
                    // Runs only while isPig is still true; after the third pig card is issued this
                    // expiry check no longer runs.
                    foreach (var cardArr in manager2048.CardArray)
                    {
                        foreach (var item in cardArr)
                        {
                            if (item is PigThreeCard)
                            {
                                manager2048.RemoveCard(item, 0f);
                            }
                        }
                    }


                    // leftDay is zero or below here, so that value fills [剩余天数].
                    ShowComment_SSRFailure();//猪仔队未完成评论
                }
            }


            //没有猪仔队且不存在牛卡
            if (!isCrow && !hasPig)
            {
                // With the default weights 90, 10 and 1, index 2 comes up about 1 time in 101
                // draws.
                int cardIndex = GetRandomIndex(cardWeights);
                if (cardIndex == 2)//抽中牛卡
                {
                    //派出牛卡
                    isCrow = true;

                    // The card returned here counts as the first of three crow cards.
                    countCrow = 1;

                    ShowComment_SR();//第1张牛卡评论

                    return crowCard;//返回牛卡
                }
            }
            //已经生成牛卡且不存在牛卡时
            if (isCrow && !hasCrow && !hasPig)
            {
                // A new crow card is issued only after the previous one has left the board.
                // countCrow runs 1, 2, 3, and ShowComment_SR reads it before the reset below.
                countCrow++;
                ShowComment_SR();//第x张牛卡评论

                //派出3张牛卡
                if (countCrow == 3)
                {
                    Debug.Log("派生最后一张牛卡");

                    // Reset to 0 here, but the first crow card of a new run sets it to 1.
                    countCrow = 0;
                    isCrow = false;
                }
                return crowCard;//返回牛卡
            }


            //原逻辑

            List<float> weights = new List<float>() { cardWeights[0], cardWeights[1] };

            // Only the first two weights are used, so the defaults give an N card 90% of the time.
            int cardIdx = GetRandomIndex(weights); // 获取一个随机下标下标0 表示N卡 1表示R卡

            if (cardIdx == 0)
            {
                return NCard;
            }
            else
            {
                return RCard;
            }
        }

        /// <summary>
        /// Subtracts weights in order until the drawn value falls below one of them. Example with
        /// 90, 10 and 1: a draw of 95 fails against 90, leaves 5, and 5 &lt; 10 picks index 1. An
        /// empty list, or a draw equal to weightSum, leaves retIndex at 0.
        /// </summary>
        public int GetRandomIndex(List<float> cardWeights)
        {
            // 和值
            int retIndex = 0;
            float weightSum = 0;
            for (int i = 0; i < cardWeights.Count; i++)
            {
                weightSum += cardWeights[i];
            }


            float value = UnityEngine.Random.Range(0f, weightSum);
            // Each pass overwrites value, so only the last of these draws decides the index.
            for (int i = 0; i < extraSampleCount; ++i)
            {
                value = UnityEngine.Random.Range(0f, weightSum);
            }


            for (int i = 0; i < cardWeights.Count; i++)
            {
                if (value < cardWeights[i])
                {
                    retIndex = i;
                    break;
                }
                value = value - cardWeights[i];
            }
            return retIndex;
        }
        #endregion

        /// <summary>
        /// 进行作用结算(是否散落，播放动画）
        /// </summary>
        public void onMerge()
        {

        }

        #endregion

        #region 评论部分


        /// <summary>
        /// Chooses from the SSR comments whose type4 is 0, sets [剩余天数] to leftDay and [队列排序] to the
        /// merged values, then shows the choice with the pig sprite.
        /// </summary>
        public void ShowComment_SSRing()
        {
            CommentType type = CommentType.SSR;
            //获取所有符合条件的评论
            List<CommentDataReceive> dataList = new List<CommentDataReceive>();            //一级过滤
            List<CommentDataReceive> filterList1 = new List<CommentDataReceive>();
            dataList.AddRange(commentManager.commentsDic[type]);
            if (dataList.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }
            foreach (var item in dataList)
            {
                //1.0 过滤0的评论
                if (item.type4 == 0)
                {
                    filterList1.Add(item);
                }
            }

            CommentDataReceive cmtData = new CommentDataReceive();
            // Each pass overwrites cmtData, so the comment shown is the last random pick.
            for (int i = 0; i < dataList.Count; i++)
            {
                cmtData = filterList1.GetRandomItem();
            }
            //替换
            Dictionary<string, string> dic_Replace = new Dictionary<string, string>();
            dic_Replace.Update("[剩余天数]", leftDay.ToString());
            //队列排序
            var sortString = "";
            foreach (var item in PigThreeCard.mergedValues)
            {
                // Example: mergedValues 3 and 5 build "P3 P5 ", with a trailing space.
                sortString += "P"+item.ToString()+" ";
            }
            dic_Replace.Update("[队列排序]", sortString);


            commentManager.ShowComment(cmtData, dic_Replace, commentManager.sprite_pig);
        }

        /// <summary>
        /// Same placeholders as ShowComment_SSRing, but it chooses among the SSR comments kept by
        /// FilterBySign with sign 2.
        /// </summary>
        public void ShowComment_SSRFailure()
        {
            CommentType type = CommentType.SSR;
            //获取所有符合条件的评论
            List<CommentDataReceive> dataList = new List<CommentDataReceive>();            //一级过滤
            dataList.AddRange(commentManager.commentsDic[type]);
            if (dataList.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }
            List<CommentDataReceive> filterList2 = CommentExtend.FilterBySign(dataList,2);
            //返回类

            CommentDataReceive cmtData = new CommentDataReceive();
            for (int i = 0; i < dataList.Count; i++)
            {
                cmtData = filterList2.GetRandomItem();
            }
            //替换
            Dictionary<string, string> dic_Replace = new Dictionary<string, string>();
            dic_Replace.Update("[剩余天数]", leftDay.ToString());

            //队列排序
            var sortString = "";
            foreach (var item in PigThreeCard.mergedValues)
            {
                sortString += "P" + item.ToString() + " ";
            }
            dic_Replace.Update("[队列排序]", sortString);

            commentManager.ShowComment(cmtData, dic_Replace, commentManager.sprite_pig);
        }


        /// <summary>
        /// Chooses a sign-0 SR comment and shows it with the crow sprite.
        /// </summary>
        public void ShowComment_SR()
        {
            CommentType type = CommentType.SR;
            //获取所有符合条件的评论
            List<CommentDataReceive> dataList = new List<CommentDataReceive>();
            dataList.AddRange(commentManager.commentsDic[type]);
            if (dataList.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }
            CommentDataReceive cmtData = new CommentDataReceive();
            for (int i = 0; i < dataList.Count; i++)
            {
                cmtData = CommentExtend.FilterBySign(dataList,0).GetRandomItem();
            }
            
            //替换
            Dictionary<string, string> dic_Replace = new Dictionary<string, string>();
            // countCrow 1, 2 and 3 give 3, 2 and 1, the crow cards left in the run counting the
            // one being issued.
            dic_Replace.Update("[剩余次数]",(3-countCrow+1).ToString());

            commentManager.ShowComment(cmtData, dic_Replace, commentManager.sprite_crow);
        }

        /// <summary>
        /// Chooses a sign-1 SR comment and shows it with the crow sprite, with no placeholder
        /// values.
        /// </summary>
        public void ShowComment_CrowFinish()
        {
            CommentType type = CommentType.SR;
            //获取所有符合条件的评论
            List<CommentDataReceive> dataList = new List<CommentDataReceive>();
            dataList.AddRange(commentManager.commentsDic[type]);
            if (dataList.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }
            CommentDataReceive cmtData = new CommentDataReceive();
            for (int i = 0; i < dataList.Count; i++)
            {
                cmtData = CommentExtend.FilterBySign(dataList, 1).GetRandomItem();
            }

            //替换
            Dictionary<string, string> dic_Replace = new Dictionary<string, string>();

            commentManager.ShowComment(cmtData, dic_Replace, commentManager.sprite_crow);
        }

        #endregion      
    }
}
