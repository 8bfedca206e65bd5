/*
 * Runs one 2048-style company game session in Unity. It turns swipe and button input into calls on
 * SubGame2048_Manager, charges satisfaction for the special actions, moves an in-game calendar
 * forward one day per action and saves the session to PlayerPrefs after each turn. Awake registers
 * the singleton and points the board's next-card requests at CardManager. Start wires the buttons,
 * then either restores the saved session or opens the new-game panel. Most actions end in
 * MoveToNextDay, whose unlock, date and mood checks pick a random entry from CommentManager's
 * lists, fill a keyword dictionary and show it. gameData holds the persistent state that the
 * satisfaction setter, the calendar properties and the save routine all read or write, so it must
 * exist before any of them run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DG.Tweening;

using EvlaLio.DB;
using EvlaLio.UIEngine;
using EvlaLio;
using EvlaLio.TimerAPI;
using EvlaLio.SubGames.Sub2048;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using EvlaLio.Plugins.AD;
using UnityEngine.Android;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// Place this on the object whose children hold CardManager, CommentManager, LocationManager
    /// and NameSystem. Their getters below fall back to GetComponentInChildren when the serialized
    /// handle is empty.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        #region 单例
        /// <summary>
        /// Set by SingletonInit, and used by other scripts to reach the running session.
        /// </summary>
        public static GameManager instance;

        //instance的引用句柄
        [HideInInspector]
        [SerializeField]
        private SubGame2048_Manager _manager2048;
        /// <summary>
        /// Resolves lazily. A handle that is already set is returned as is. Otherwise, if
        /// SubGame2048_Manager has no static instance yet, the first one found in the scene
        /// registers itself, and the handle is copied from that instance. When no instance exists
        /// yet, a SubGame2048_Manager must be present in the scene.
        /// </summary>
        public SubGame2048_Manager manager2048
        {
            get
            {
                if (_manager2048)
                {
                    return _manager2048;
                }
                else
                {
                    //尝试对instance进行初始化
                    if (!SubGame2048_Manager.instance)
                    {
                        FindObjectOfType<SubGame2048_Manager>().SingletonInit();
                    }

                    //如果句柄为空，证明需要更新句柄
                    if (!_manager2048)
                    {
                        _manager2048 = SubGame2048_Manager.instance;
                    }

                    return _manager2048;
                }
            }
            set
            {
                _manager2048 = value;
            }
        }

        [HideInInspector]
        [SerializeField]
        private CardManager _cardManager;
        /// <summary>
        /// The result is cached. The lookup is repeated on every access while the handle is still
        /// null, so a child added later is found on the next read. The three getters below work the
        /// same way.
        /// </summary>
        public CardManager cardManager
        {
            get
            {
                if (!_cardManager)
                {
                    _cardManager = GetComponentInChildren<CardManager>();
                }
                return _cardManager;
            }
            set
            {
                _cardManager = value;
            }
        }

        [HideInInspector]
        [SerializeField]
        private CommentManager _commentManager;

        public CommentManager commentManager
        {
            get
            {
                if (!_commentManager)
                {
                    _commentManager = GetComponentInChildren<CommentManager>();
                }
                return _commentManager;
            }
            set
            {
                _commentManager = value;
            }
        }

        [HideInInspector]
        [SerializeField]
        private LocationManager _locationManager;

        public LocationManager locationManager
        {
            get
            {
                if (!_locationManager)
                {
                    _locationManager = GetComponentInChildren<LocationManager>();
                }
                return _locationManager;
            }
            set
            {
                _locationManager = value;
            }
        }

        [HideInInspector]
        [SerializeField]
        private NameSystem _nameSystem;

        public NameSystem nameSystem
        {
            get
            {
                if (!_nameSystem)
                {
                    _nameSystem = GetComponentInChildren<NameSystem>();
                }
                return _nameSystem;
            }
            set
            {
                _nameSystem = value;
            }
        }
        /// <summary>
        /// 强迫症：初始化令singleton值为自己
        /// </summary>
        public void SingletonInit()
        {
            // A second GameManager destroys its own GameObject and leaves the registered one in
            // place, so the first one to call this keeps the slot.
            if (instance && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
        }
        #endregion


        public NewGamePanel NewGamePanel;
        public HandBookPanel handBookPanel;
        public StarGrid starGrid;

        /// <summary>
        /// 游戏模式一的所有牌的prefab
        /// </summary>
        public MergableCard[] classicModel_cardPres;

        /// <summary>
        /// 游戏模式二的所有牌的prefab
        /// </summary>
        public MergableCard[] companyModel_cardPres;

        #region 文本
        /// <summary>
        /// Every label in this list receives the full company name in RefreshCompanyName, and
        /// unassigned entries are skipped.
        /// </summary>
        public List<TMP_Text> text_companyFullNames;
        public TMP_Text text_marketValue;
        public TMP_Text text_calendarData;
        public TMP_Text text_investorCount;
        public TMP_Text text_needCapital;
        public TMP_Text text_satisfactionValue;
        public TMP_Text text_trunName;
        #endregion

        #region 按钮
        public Button btn_holiday;
        public Button btn_bankruptcy;

        public Button btn_weedout;
        public Button btn_cut;
        public Button btn_undo;
        public Button btn_randomUp;

        public TMP_Text text_weedOut;
        public TMP_Text text_cut;
        public TMP_Text text_undo;
        public TMP_Text text_randomUp;
        #endregion
        /// <summary>
        /// 游戏模式选择器
        /// </summary>
        public SettingSelector slt_gameModel;
        /// <summary>
        /// Android runtime permissions. Awake requests them all together, then logs each one's
        /// current grant state.
        /// </summary>
        private string[] androidPermissions = { "android.permission.INTERNET",
         //获取网络状态，比如是否联网
        "android.permission.ACCESS_NETWORK_STATE",
         //获取WIFI状态
        "android.permission.ACCESS_WIFI_STATE",
        //读取手机状态 比如正在打电话
        "android.permission.READ_PHONE_STATE",
         //写入外部存储
        "android.permission.WRITE_EXTERNAL_STORAGE",
        //读取外部存储
        "android.permission.READ_EXTERNAL_STORAGE", };

        #region 满意度表情
        //满意度表情包
        public List<Sprite> satisfactionEmoji_Sprites;
        //景气度名称
        public string[] turnNamesArray;
        public Image satisfactionEmoji_Icon;
        public Slider satisfaction_Slider;
        public Slider level_Slider;
        public Image satisfaction_SliderFill;
        public Color stf_red = Color.red;
        public Color stf_yellow = Color.yellow;
        public Color stf_green = Color.green;
        /// <summary>
        /// Maps satisfaction 0..100 to a face index by quarters: 0–24 → 0, 25–49 → 1, 50–74 → 2,
        /// 75–99 → 3, and exactly 100 → 4. The setter clamps the index to the last sprite when
        /// fewer sprites are assigned.
        /// </summary>
        public int satisfactionEmojiIndex
        {
            get
            {
                return satisfaction / 25;
            }
        }
        /// <summary>
        /// Reads 0 while no game data exists. The setter writes into gameData, though, so assign it
        /// only after gameData has been created or loaded.
        /// </summary>
        public int satisfaction
        {
            get
            {
                if (gameData == null)
                {
                    return 0;
                }
                return gameData.satisfaction;
            }
            set
            {
                // Clamping keeps the stored value within 0..100. For example, 20 minus a cost of
                // 30 stores 0, not -10.
                gameData.satisfaction = Mathf.Clamp(value, 0, 100);

                // The stored value changes at once, while the shown value tweens over 0.2 s
                // through satisfaction_smooth. Its setter updates the slider, the fill colour and
                // the percent text on each tween step.
                DOTween.To(() => satisfaction_smooth, x => satisfaction_smooth = x, gameData.satisfaction, 0.2f);

                // The icon is swapped only when the quarter band changes, compared against the
                // cached _satisfactionEmojiIndex.
                if (_satisfactionEmojiIndex != satisfactionEmojiIndex)
                {
                    _satisfactionEmojiIndex = satisfactionEmojiIndex;
                    if (satisfactionEmoji_Icon && satisfactionEmoji_Sprites.Count > 0)
                    {
                        var index = _satisfactionEmojiIndex;
                        if (index >= satisfactionEmoji_Sprites.Count)
                        {
                            index = satisfactionEmoji_Sprites.Count - 1;
                        }
                        satisfactionEmoji_Icon.sprite = satisfactionEmoji_Sprites[index];
                    }
                }
            }
        }
        /// <summary>
        /// The displayed satisfaction. It lags behind the stored value while the tween is running.
        /// </summary>
        private int _satisfaction_smooth;
        public int satisfaction_smooth
        {
            get
            {
                return _satisfaction_smooth;
            }
            set
            {
                _satisfaction_smooth = value;
                if (satisfaction_Slider)
                {
                    satisfaction_Slider.value = _satisfaction_smooth;
                }
                if (satisfaction_SliderFill)
                {
                    var v = satisfaction_Slider.normalizedValue;
                    // Thresholds apply to the slider's normalized position: 0.5 and above is
                    // green, 0.25 up to 0.5 is yellow, and below 0.25 is red. For example, 0.3
                    // picks yellow.
                    Color color = v >= 0.5f ? (stf_green) : (v >= 0.25f ? (stf_yellow) : (stf_red));
                    if (satisfaction_SliderFill.color != color)
                    {
                        // A colour tween starts only when the target colour differs, so repeated
                        // tween steps within one band don't restart it.
                        satisfaction_SliderFill.DOColor(color, 0.2f);
                    }
                }
                if (text_satisfactionValue)
                {
                    // Shows the normalized slider position as a whole percent, e.g. 0.504 becomes
                    // "50%".
                    text_satisfactionValue.text = (satisfaction_Slider.normalizedValue * 100).ToString("f0") + "%";
                }
            }
        }
        /// <summary>
        /// Starting satisfaction for a new game, applied in OnStartNewGame.
        /// </summary>
        public int defualtSatisfaction = 50;
        private int _satisfactionEmojiIndex;
        #endregion

        public Image workingCapital_CircleFill;
        public float capitalIncomeFact = 0.1f;


        /// <summary>
        /// Satisfaction costs of the paid actions. Start writes them into the matching cost labels,
        /// and the GetCan* checks compare satisfaction against them.
        /// </summary>
        public int consume_weedout { get; private set; } = 60;
        public int consume_cut { get; private set; } = 30;
        public int consume_undo { get; private set; } = 10;
        public int consume_cardUp { get; private set; } = 20;
        public int consume_Bankruptcy = 25;

        /// <summary>
        /// A countdown timer whose reversed fill value drives workingCapital_CircleFill every frame
        /// in Update.
        /// </summary>
        public EITimer capitalTimer = new EITimer()
        {
            useCountDown = true,
            maxCountTime = 5,
        };
        public LevelUpSystem levelUpSystem;

        /// <summary>
        /// Board snapshot restored from the save. Act_ContinueGame passes it to
        /// RemapByConvertedCardArray once the mode's prefabs are applied.
        /// </summary>
        public int[][] convertedCardArray;
        /// <summary>
        /// All persistent session state. SaveGameData serializes it as a whole, and LoadGameData or
        /// OnStartNewGame replace it outright.
        /// </summary>
        public GameData gameData;

        public int expValue;


        void Awake()
        {
            // Registers the singleton first, so the lazy getters used next can rely on it.
            SingletonInit();

            // Routes the board's next-card requests to CardManager.GetNextCard.
            manager2048.externalNextCardDelegate = cardManager.GetNextCard;

            Permission.RequestUserPermissions(androidPermissions);

            foreach (var i in androidPermissions)
            {
                if (!Permission.HasUserAuthorizedPermission(i))
                {
                    Debug.Log("权限申请:" + i);
                }
                else
                {
                    Debug.Log("权限已获取,不可重复申请:" + i);
                }
            }
        }

        /// <summary>
        /// 升级难度
        /// </summary>
        public int levelUpMaxValue = 500;


        #region 对manager的属性简易映射
        /// <summary>
        /// Forwards to the board manager, which owns the level; nothing is stored here.
        /// </summary>
        public int level
        {
            get
            {
                return manager2048.level;
            }
            set
            {
                manager2048.level = value;
            }
        }

        /// <summary>
        /// 操作次数总计
        /// </summary>
        public int operationCount
        {
            get
            {
                if (gameData == null)
                {
                    return 0;
                }
                return gameData.operationCount;
            }
        }
        /// <summary>
        /// 年数
        /// </summary>
        public int year
        {
            get
            {
                // The calendar uses 30-day months and 360-day years, all zero-based. For
                // operationCount 400: year = 400 / 360 = 1, month = (400 - 360) / 30 = 1, day =
                // 400 - 360 - 30 = 10.
                return operationCount / 360;
            }
        }
        /// <summary>
        /// 月数
        /// </summary>
        public int month
        {
            get
            {
                return (operationCount - year * 360) / 30;
            }
        }
        /// <summary>
        /// 日数
        /// </summary>
        public int day
        {
            get
            {
                // The remainder within the current month, always 0..29.
                return operationCount - year * 360 - month * 30;
            }
        }

        /// <summary>
        /// 卡片中最大的值
        /// </summary>
        /// <returns></returns>
        public int maxValue
        {
            get
            {
                // The board manager computes this on every read, so no value is cached here.
                return manager2048.GetMaxCardValue();
            }
        }

        /// <summary>
        /// 市值静态表达
        /// </summary>
        /// <returns></returns>
        public long marketValue
        {
            get
            {
                // A plain long sum of all card values. The displayed market value uses
                // superMarketValue instead.
                return manager2048.allNumberSum;
            }
        }
        /// <summary>
        /// 市值超级数表达
        /// </summary>
        /// <returns></returns>
        public SuperNumber superMarketValue
        {
            get
            {
                return manager2048.superSum;
            }
        }
        private string _companyFullName;
        /// <summary>
        /// 公司全称
        /// </summary>
        public string companyFullName
        {
            get
            {
                // Joins the name's prefix part and name part, then appends a fixed company suffix.
                // gameData and its companyName must be set before this is read.
                return gameData.companyName.string_ct + gameData.companyName.mName + "有限公司";
            }
        }
        /// <summary>
        /// 创业时间，该值无法修改
        /// </summary>
        public string string_startUpDay
        {
            get
            {
                var right = "创业";
                
                //月，天永远带有尾缀
                if (year == 0)
                {
                    if (month == 0)
                    {
                        right += "第" + (day + 1) + "天";   
                    }
                    else
                    {
                        right += month + "月" + (day + 1) + "天";
                    }
                }
                else
                {
                    right += year + "年" + month + "月" + (day + 1) + "天"; 
                }
                // The returned text is a one-based date with Chinese year, month and day markers.
                // operationCount 400 gives year 2, month 2, day 11.
                right = year + 1 +"年" + (month + 1) + "月" + (day + 1) + "天";
                return right;
            }
        }
        /// <summary>
        /// 市值表达
        /// </summary>
        public string string_marketValue
        {
            get
            {
                // Update copies this into text_marketValue every frame.
                return superMarketValue.ToString();
            }
        }

        /// <summary>
        /// Set by RefreshStar from the turn index.
        /// </summary>
        public string string_turnName { get; set; }
        public int int_starCount { get; set; }
        #endregion

        private void Start()
        {
            // Hides the setup panel first. Act_NewGame at the end of Start shows it again when no
            // save exists.
            NewGamePanel?.gameObject.SetActive(false);

            if (btn_bankruptcy)
            {
                btn_bankruptcy.onClick.AddListener(Act_Bankruptcy);
            }

            if (btn_holiday)
            {
                btn_holiday.onClick.AddListener(Act_Holiday);
            }

            if (btn_weedout)
            {
                btn_weedout.onClick.AddListener(Act_WeedOut);
            }

            if (btn_undo)
            {
                btn_undo.onClick.AddListener(Act_Undo);
            }

            if (btn_randomUp)
            {
                btn_randomUp.onClick.AddListener(Act_CardUp);
            }

            if (text_weedOut)
            {
                text_weedOut.text = consume_weedout.ToString();
            }
            if (text_cut)
            {
                text_cut.text = consume_cut.ToString();
            }
            if (text_undo)
            {
                text_undo.text = consume_undo.ToString();
            }
            if (text_randomUp)
            {
                text_randomUp.text = consume_cardUp.ToString();
            }
            // A saved session resumes directly. Otherwise the player has to confirm settings in
            // the new-game panel, and gameData stays unset until OnStartNewGame runs.
            if (ContansKey())
            {
                Act_ContinueGame();
            }
            else
            {
                Act_NewGame();
            }
        }

        /// <summary>
        /// Polls every frame. It refreshes the value, timer fill and date texts, then re-evaluates
        /// each paid action's condition so the buttons enable and disable as satisfaction and the
        /// board change.
        /// </summary>
        void Update()
        {
            if (text_marketValue)
            {
                text_marketValue.text = string_marketValue;
            }

            if (workingCapital_CircleFill)
            {
                workingCapital_CircleFill.fillAmount = capitalTimer.timerValue_fill_revert;
            }

            if(text_calendarData)
            {
                text_calendarData.text = string_startUpDay;
            }

            if(btn_weedout)
            {
                btn_weedout.interactable = GetCanWeedOut();
            }
            if(btn_cut)
            {
                btn_cut.interactable = GetCanCut();
            }
            if(btn_undo)
            {
                btn_undo.interactable = GetCanUndo();
            }
            if(btn_randomUp)
            {
                btn_randomUp.interactable = GetCanCardUp();
            }
        }
        /// <summary>
        /// 保存游戏数据,请注意只有在每手操作完成后保存,而不是即时保存
        /// </summary>
        public void SaveGameData()
        {
            // Copies the board manager's live state into gameData before serializing, so gameData
            // matches the board only right after this call. levelUpSystem is read without a null
            // check and must be assigned.
            gameData.convertedCardArray = manager2048.convertedCardArray;
            gameData.undoDatas = manager2048.undoDatas;
            gameData.combinedLevel = manager2048.level;
            gameData.sumExp = levelUpSystem.sumExp;
            gameData.cardManagerData = cardManager.data;

            // The whole GameData is stored as one string under LastGameDataKey, replacing any
            // earlier save.
            PlayerPrefs.SetString(LastGameDataKey, DB.ExtendFun.SerializeObject(gameData));
        }
        /// <summary>
        /// 加载游戏数据
        /// </summary>
        public void LoadGameData()
        {
            // Replaces gameData wholesale. This must come before the satisfaction assignment
            // below, because that setter writes into gameData.
            gameData = DB.ExtendFun.DeserializeObject<GameData>(PlayerPrefs.GetString(LastGameDataKey));

            // Reassigning the loaded value through the setter restarts the slider tween and
            // updates the emoji for the restored value.
            satisfaction = gameData.satisfaction;
            manager2048.level = gameData.combinedLevel;
            manager2048.operationCount = gameData.operationCount;
            manager2048.undoDatas = gameData.undoDatas;
            // Held here rather than applied to the board. Act_ContinueGame rebuilds the board from
            // it after the game model's prefabs are set.
            convertedCardArray = gameData.convertedCardArray;
            cardManager.data = gameData.cardManagerData;
            levelUpSystem.SetSumExpWithoutNotify(gameData.sumExp);
        }

        /// <summary>
        /// 是否有上次游戏数据的存档
        /// </summary>
        /// <returns></returns>
        public bool ContansKey()
        {
            return PlayerPrefs.HasKey(LastGameDataKey);
        }

        /// <summary>
        /// 清除上次游戏数据
        /// </summary>
        public void DeleteKey()
        {
            PlayerPrefs.DeleteKey(LastGameDataKey);
        }
        /// <summary>
        /// 刷新游戏星星显示
        /// </summary>
        public void RefreshStar()
        {
            // Splits the level into turns of 1, 2, 3, 4 and then 5 levels each; left ends as the
            // star count within the current turn and right as that turn's size. For level 7: 7→6
            // (turn 1), 6→4 (turn 2), 4→1 (turn 3), which gives 1 of 4 stars in turn index 3.
            // Level 1 never enters the loop and gives 1 of 1 in turn 0.
            var left = level;
            var right = 1;
            var turnIndex = 0;
            while (left > right)
            {
                left -= right;
                turnIndex++;
                if (right < 5)
                {
                    right += 1;
                }
            }

            starGrid.SetStarCount(left, right);

            string_turnName = GetTurnNameByTurnIndex(turnIndex);

            if (text_trunName)
            {
                text_trunName.text = string_turnName;
            }
        }
        /// <summary>
        /// 刷新游戏公司名称的所有显示
        /// </summary>
        void RefreshCompanyName()
        {
            // Every label gets the same text, so gameData must already hold a company name.
            foreach (var item in text_companyFullNames)
            {
                if (item)
                {
                    item.text = companyFullName;
                }
            }
        }
        /// <summary>
        /// 通过轮数推算景气度名称
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string GetTurnNameByTurnIndex(int index)
        {
            var right = "";
            var namesCount = turnNamesArray.Length;
            if (index < namesCount)
            {
                right = turnNamesArray[index];
            }
            else
            {
                // Turns past the named ones are numbered from 1 through ToAlphabetNumber plus a
                // round suffix. With 3 names, index 3 passes 1 and index 4 passes 2.
                right = (index - namesCount + 1).ToAlphabetNumber(true) + "轮";
            }
            return right;
        }

        public string GetTurnNameByLevel(int level)
        {
            // Groups levels strictly by fives: levels 1–5 → 0 and 6–10 → 1. Any index past the
            // array stays on the last name.
            var index = (level - 1) / 5;
            if (index >= turnNamesArray.Length)
            {
                index = turnNamesArray.Length - 1;
            }

            return turnNamesArray[index];
        }

        public int GetStarCountByLevel(int level)
        {
            // Star count within a five-level group, always 1..5: level 7 → 2, and level 10 → 5
            // instead of 0.
            if (level % 5 == 0)
            {
                return 5;
            }
            else
            {
                return level % 5;
            }
        }




        #region 评论系统
        /// <summary>
        /// Keyword pairs shared by every comment: the market-value text under its bracketed key.
        /// </summary>
        Dictionary<string, string> GetKeyWordDic()
        {
            var dic = new Dictionary<string, string>();

            dic.Update("[市值]", string_marketValue);

            return dic;
        }

        Dictionary<string, string> GetReportAnimalKeyWord(BigBossCardData animal)
        {
            var dic = new Dictionary<string, string>();

            dic.Update("[报告动物]", animal.cardName);
            // The nickname key gets the single-character nick doubled ("X" becomes "XX"), and the
            // next key gets it once.
            dic.Update("[报告昵称]", animal.nick + animal.nick);
            dic.Update("[报告单字]", animal.nick);
            dic.Update("[报告叫声]", animal.post);
            return dic;
        }
        /// <summary>
        /// Same card fields as the report set, under the target keys. Callers fill both sets from
        /// the same card data or from different cards.
        /// </summary>
        Dictionary<string, string> GetTargetAnimalKeyWord(BigBossCardData animal)
        {
            var dic = new Dictionary<string, string>();

            dic.Update("[目标动物]", animal.cardName);
            dic.Update("[目标昵称]", animal.nick + animal.nick);
            dic.Update("[目标单字]", animal.nick);
            dic.Update("[目标叫声]", animal.post);

            return dic;
        }

        /// <summary>
        /// Picks any entry of the first-season list at random. An empty list only logs and shows
        /// nothing. Indexing commentsDic requires the key to be present.
        /// </summary>
        public void ShowComment_firstSeason()
        {
            var commentIndexID = CommentType.firstSeason;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = allData.GetRandomItem();

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            commentManager.ShowComment(chara, dic, null);
        }

        public void ShowComment_firstYear()
        {
            var commentIndexID = CommentType.firstYear;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = allData.GetRandomItem();

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            commentManager.ShowComment(chara, dic, null);
        }

        /// <summary>
        /// Entries are filtered by type4 against the comparison of the current value with the last
        /// stored quarter value. A CompareTo result of -1 is rewritten as 2, so every outcome maps
        /// to a non-negative code that type4 can match.
        /// </summary>
        public void ShowComment_season()
        {
            var commentIndexID = CommentType.season;

            var diff = superMarketValue.CompareTo(gameData.lastMonth_mv);
            var allData = new List<CommentDataReceive>();

            if (diff == -1)
            {
                diff = 2;
            }

            foreach (var i in commentManager.commentsDic[commentIndexID])
            {
                if (i.type4 == diff)
                {
                    allData.Add(i);
                }
            }

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = allData.GetRandomItem();

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            // Shows the current value as a whole-number percentage of the value stored at the last
            // quarter.
            dic.Update("[季度比]", (superMarketValue / gameData.lastMonth_mv * 100).ToString("f0") + "%");

            commentManager.ShowComment(chara, dic, null);
        }

        public void ShowComment_year()
        {
            var commentIndexID = CommentType.year;
            // Same type4 filtering as the season comment, but compared against the value stored at
            // the last year start.
            var diff = superMarketValue.CompareTo(gameData.lastYear_mv);
            var allData = new List<CommentDataReceive>();

            if (diff == -1)
            {
                diff = 2;
            }

            foreach (var i in commentManager.commentsDic[commentIndexID])
            {
                if (i.type4 == diff)
                {
                    allData.Add(i);
                }
            }

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }


            var chara = allData.GetRandomItem();

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            // Shows the change since the last stored year value as a whole-number percentage of
            // that value.
            dic.Update("[年度比]", ((superMarketValue - gameData.lastYear_mv) / gameData.lastYear_mv * 100).ToString("f0") + "%");

            commentManager.ShowComment(chara, dic, null);
        }

        /// <summary>
        /// 解锁新动物时的评论语
        /// </summary>
        public void ShowComment_unlock(BigBossCardData animal)
        {
            // Both keyword sets come from the newly unlocked card, and its outlined icon is shown.
            var commentIndexID = CommentType.unlock;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            for (int i = 0; i < allData.Count; i++)
            {
                chara = allData.GetRandomItem();
            }

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            dic.Update(GetTargetAnimalKeyWord(animal));//目标动物对应的替换词汇

            dic.Update(GetReportAnimalKeyWord(animal));//报告动物对应的替换词汇

            commentManager.ShowComment(chara, dic, animal.icon_outline);
        }

        /// <summary>
        /// 满意度消极状态下
        /// </summary>
        public void ShowComment_bademo()
        {
            // Low-satisfaction warnings reuse the depart comment list.
            ShowComment_depart();
        }

        /// <summary>
        /// 当SSR卡片产生时，移交升级系统后调取
        /// </summary>
        public void ShowComment_SSR()
        {
            // Draws only from entries kept by FilterBySign(1). If none remain, the blank
            // CommentDataReceive created below is passed on.
            var commentIndexID = CommentType.SSR;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            var containsPig = allData.FilterBySign(1);
            for (int i = 0; i < containsPig.Count; i++)
            {
                chara = containsPig.GetRandomItem();
            }

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            // Shows the level minus one with a P prefix, e.g. level 4 gives "P3".
            dic.Update("[P值]", "P" + (level - 1));//进阶后消耗的级数数

            commentManager.ShowComment(chara, dic, _commentManager.sprite_pig);
        }

        /// <summary>
        /// 当解雇后新人老板到岗时调用
        /// </summary>
        public void ShowComment_cut(BigBossNumberCard targetAnimalCard)
        {
            // Filters in two stages. A random condition (0 or 1, since Random.Range's integer
            // upper bound is exclusive) keeps entries whose type2 matches. Then type3 must equal
            // either the value bucket or the final picture source.
            var commentIndexID = CommentType.cut;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            var condition = UnityEngine.Random.Range(0, 2);

            var allFilterDatas1 = new List<CommentDataReceive>();

            foreach (var i in allData)
            {
                if (i.type2 == condition)
                {
                    allFilterDatas1.Add(i);
                }
            }

            var minCardValue = manager2048.GetMinCardValue();
            var maxCardValue = manager2048.GetMaxCardValue();

            var valueBucket = 0;

            // Buckets the cut card against the board's min and max. With min 2 and max 64, the
            // limits are 66 / 3 = 22 and 66 * 2 / 3 = 44, so 16 → 0 (low), 50 → 1 (high) and 32 →
            // 2 (middle). Integer division truncates both limits.
            if (targetAnimalCard.mValue <= (minCardValue + maxCardValue) / 3)
            {
                valueBucket = 0;
            }
            else if (targetAnimalCard.mValue >= (minCardValue + maxCardValue) * 2 / 3)
            {
                valueBucket = 1;
            }
            else
            {
                valueBucket = 2;
            }

            var allFilterDatas2 = new List<CommentDataReceive>();

            var pictureData = new BigBossCardData();

            // In this branch the picture is the cut card itself, and the entry is chosen by the value
            // bucket.
            if (condition == 0)
            {
                foreach (var i in allFilterDatas1)
                {
                    if (i.type3 == valueBucket)
                    {
                        allFilterDatas2.Add(i);
                    }
                }
                pictureData = targetAnimalCard.cardData;
                chara = allFilterDatas2.GetRandomItem();
            }
            else
            {
                // 0, 1 or 2. A value of 1 takes the picture from a lower-valued card and 2 from a
                // higher-valued one. Either falls back to 0, any random card, when the cut card
                // already holds the board's min or max or no card qualifies. The final pictureSource
                // then selects entries by type3.
                var pictureSource = UnityEngine.Random.Range(0, 3);

                if (pictureSource == 1)
                {
                    if (targetAnimalCard.mValue == minCardValue)
                    {
                        pictureSource = 0;
                    }
                    else
                    {
                        var numberCards = manager2048.GetAllNumberCards();
                        var candidates = new List<BigBossNumberCard>();

                        foreach (var i in numberCards)
                        {
                            var bossCard = i as BigBossNumberCard;
                            if (bossCard.mValue < targetAnimalCard.mValue)
                            {
                                candidates.Add(bossCard);
                            }
                        }

                        if (candidates.Count == 0)
                        {
                            pictureSource = 0;
                        }
                        else
                        {
                            var pictureCard = candidates.GetRandomItem();
                            pictureData = pictureCard.cardData;
                        }
                    }
                }
                else if (pictureSource == 2)
                {
                    if (targetAnimalCard.mValue == maxCardValue)
                    {
                        pictureSource = 0;
                    }
                    else
                    {
                        var numberCards = manager2048.GetAllNumberCards();
                        var candidates = new List<BigBossNumberCard>();

                        foreach (var i in numberCards)
                        {
                            var bossCard = i as BigBossNumberCard;
                            if (bossCard.mValue > targetAnimalCard.mValue)
                            {
                                candidates.Add(bossCard);
                            }
                        }

                        if (candidates.Count == 0)
                        {
                            pictureSource = 0;
                        }
                        else
                        {
                            var pictureCard = candidates.GetRandomItem();
                            pictureData = pictureCard.cardData;
                        }
                    }
                }

                if (pictureSource == 0)
                {
                    // The fallback picture comes from any random number card still on the board.
                    pictureData = (manager2048.GetRandomNumberCard() as BigBossNumberCard).cardData;
                }

                allFilterDatas2.Clear();

                foreach (var i in allFilterDatas1)
                {
                    if (i.type3 == pictureSource)
                    {
                        allFilterDatas2.Add(i);
                    }
                }

                chara = allFilterDatas2.GetRandomItem();
            }
            // The text keywords always describe the cut card; only the picture in pictureData
            // may come from another card.
            dic.Update(GetTargetAnimalKeyWord(targetAnimalCard.cardData));//目标动物对应的替换词汇
            dic.Update(GetReportAnimalKeyWord(targetAnimalCard.cardData));//报告动物对应的替换词汇

            // The plain icon is shown here rather than the outlined one.
            commentManager.ShowComment(chara, dic, pictureData.icon);
        }
        /// <summary>
        /// 当使用撤销后调用
        /// </summary>
        public void ShowComment_undo(BigBossCardData animal)
        {
            var commentIndexID = CommentType.undo;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            for (int i = 0; i < allData.Count; i++)
            {
                chara = allData.GetRandomItem();
            }

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            // Only the report keywords are filled for this list; target keys get no values.
            dic.Update(GetReportAnimalKeyWord(animal));//报告动物对应的替换词汇

            commentManager.ShowComment(chara, dic, animal.icon);
        }
        /// <summary>
        /// 使用一键清楚低级后的语句
        /// </summary>
        public void ShowComment_lowout(BigBossCardData animal)
        {
            var commentIndexID = CommentType.lowout;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            for (int i = 0; i < allData.Count; i++)
            {
                chara = allData.GetRandomItem();
            }

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            dic.Update(GetReportAnimalKeyWord(animal));//报告动物对应的替换词汇

            dic.Update(GetTargetAnimalKeyWord(animal));//目标动物对应的替换词汇

            commentManager.ShowComment(chara, dic, animal.icon_outline);
        }
        /// <summary>
        /// 由破产返聘
        /// </summary>
        /// <param name="animal"></param>
        public void ShowComment_rebuild(BigBossCardData animal)
        {
            var commentIndexID = CommentType.rebuild;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            for (int i = 0; i < allData.Count; i++)
            {
                chara = allData.GetRandomItem();
            }

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            dic.Update(GetReportAnimalKeyWord(animal));//报告动物对应的替换词汇

            dic.Update(GetTargetAnimalKeyWord(animal));//目标动物对应的替换词汇

            commentManager.ShowComment(chara, dic, animal.icon_outline);
        }
        /// <summary>
        /// 使用假期后
        /// </summary>
        public void ShowComment_holiday(BigBossCardData animal)
        {
            var commentIndexID = CommentType.holiday;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            for (int i = 0; i < allData.Count; i++)
            {
                chara = allData.GetRandomItem();
            }

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            dic.Update(GetReportAnimalKeyWord(animal));//报告动物对应的替换词汇

            dic.Update(GetTargetAnimalKeyWord(animal));//目标动物对应的替换词汇

            commentManager.ShowComment(chara, dic, animal.icon);
        }

        public void ShowComment_depart()
        {
            var commentIndexID = CommentType.depart;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            for (int i = 0; i < allData.Count; i++)
            {
                chara = allData.GetRandomItem();
            }

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            // The text carries only the market-value keyword, and no picture is shown.
            commentManager.ShowComment(chara, dic, null);
        }

        public void ShowComment_cardup(int value)
        {
            // Card data is looked up through GetCiycleItem at value minus one. Act_CardUp passes
            // the card's value after doubling.
            var animal = cardManager.customCardDatas.GetCiycleItem(value - 1);

            var commentIndexID = CommentType.cardup;

            var allData = new List<CommentDataReceive>();
            allData.AddRange(commentManager.commentsDic[commentIndexID]);

            if (allData.Count == 0)
            {
                Debug.Log("评论数据为空");
                return;
            }

            var chara = new CommentDataReceive();
            for (int i = 0; i < allData.Count; i++)
            {
                chara = allData.GetRandomItem();
            }

            var dic = new Dictionary<string, string>();

            dic.Update(GetKeyWordDic());

            dic.Update(GetReportAnimalKeyWord(animal));//报告动物对应的替换词汇

            dic.Update(GetTargetAnimalKeyWord(animal));//目标动物对应的替换词汇

            commentManager.ShowComment(chara, dic, animal.icon);
        }

        #endregion
        #region 操作输入响应
        /// <summary>
        /// 开始新游戏的操作，会开启设置器
        /// </summary>
        public void Act_NewGame()
        {
            CallNewGameSetPanel();
        }

        /// <summary>
        /// 调出新游戏设置面板
        /// </summary>
        void CallNewGameSetPanel()
        {
            NewGamePanel?.gameObject.SetActive(true);

            if (NewGamePanel.text_companyName)
            {
                NewGamePanel.text_companyName.text = NewGamePanel.text_companyName.text;
            }
        }
        /// <summary>
        /// 当用户选择完游戏设置点击开始游戏时的响应函数
        /// </summary>
        public void OnStartNewGame()
        {
            // Order matters. gameData must exist before the satisfaction setter runs, and
            // ApplyGameModel must pick the prefab set before the board builds the new game.
            NewGamePanel?.gameObject.SetActive(false);
            //注意：先收集信息再开始new游戏
            gameData = new GameData();
            if (NewGamePanel)
            {
                gameData.gameModel = NewGamePanel.gameModel;
                gameData.companyName = NewGamePanel.companyName;
            }

            satisfaction = defualtSatisfaction;

            ApplyGameModel();
            //重置游戏数据
            gameData.operationCount = 0;//注意操作次数初始化必须为0
            // The board keeps its own counter, so both counters are reset together.
            manager2048.operationCount = 0;
            manager2048.Act_NewGame();

            // The starting board's highest value becomes the first unlock level, so
            // CheckUnlockReport fires only for values beyond it.
            gameData.unLockValue = maxValue;

            //图鉴
            cardManager.data = gameData.cardManagerData;
            if (handBookPanel)
            {
                handBookPanel.SetUnlockValueWithoutNotify(gameData.unLockValue);
            }

            if (levelUpSystem)
            {
                // Resets experience without firing the level system's notifications.
                levelUpSystem.SetSumExpWithoutNotify(0);
            }

            RefreshStar();
            RefreshCompanyName();
            // Saves immediately, so a restart resumes this setup instead of reopening the panel.
            SaveGameData();
        }

        /// <summary>
        /// 继续游戏的操作
        /// </summary>
        public void Act_ContinueGame()
        {
            // Load runs before ApplyGameModel, which reads gameData.gameModel. Both run before the
            // remap, so the board is rebuilt with the saved mode's prefabs.
            LoadGameData();
            ApplyGameModel();

            //从存档数据重新映射创建场景
            manager2048.RemapByConvertedCardArray(convertedCardArray);

            manager2048.Act_ContinueGame();

            // Keeps the loaded unlock high-water mark, raised to the restored board's maximum.
            gameData.unLockValue = Mathf.Max(gameData.unLockValue, maxValue);

            if (handBookPanel)
            {
                handBookPanel.SetUnlockValueWithoutNotify(gameData.unLockValue);
            }

            RefreshStar();
            RefreshCompanyName();
        }
        /// <summary>
        /// 切换游戏模式
        /// </summary>
        public void Act_ChangeGameModel(GameModel gameModel)
        {
            // Switches the prefab set and redraws the current board with it. No day passes and
            // nothing is saved.
            gameData.gameModel = gameModel;
            ApplyGameModel();
            manager2048.RemapByConvertedCardArray(manager2048.convertedCardArray);
        }

        /// <summary>
        /// 以序号切换游戏模式
        /// </summary>
        public void Act_ChangeGameModel(int gameModel)
        {
            Act_ChangeGameModel((GameModel)gameModel);
        }

        /// <summary>
        /// 下滑手势输入
        /// </summary>
        public void Input_Up()
        {
            // Ignored while a move animation runs, and also when the board can't move that way, so
            // a blocked swipe costs no day. The other three inputs follow the same pattern.
            if (manager2048.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }

            if (!manager2048.GetCanMoveUp())
            {
                return;
            }

            MoveInput(MoveDirection.Up);
        }

        /// <summary>
        /// 上滑手势输入
        /// </summary>
        public void Input_Down()
        {
            if (manager2048.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }

            if (!manager2048.GetCanMoveDown())
            {
                return;
            }

            MoveInput(MoveDirection.Down);
        }

        /// <summary>
        /// 右滑手势输入
        /// </summary>
        public void Input_Left()
        {
            if (manager2048.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }

            if (!manager2048.GetCanMoveLeft())
            {
                return;
            }

            MoveInput(MoveDirection.Left);
        }

        /// <summary>
        /// 左滑手势输入
        /// </summary>
        public void Input_Right()
        {
            if (manager2048.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }

            if (!manager2048.GetCanMoveRight())
            {
                return;
            }

            MoveInput(MoveDirection.Right);
        }
        /// <summary>
        /// 触发输入事件
        /// </summary>
        /// <param name="dir"></param>
        void MoveInput(MoveDirection dir)
        {
            var mergeCount = 0;
            // The board move fills mergeCount, which feeds the satisfaction reward.
            manager2048.MoveInput(dir, out mergeCount);
            AfterInput(mergeCount);
        }
        /// <summary>
        /// 输入后的操作
        /// </summary>
        /// <param name="mergeCount"></param>
        void AfterInput(int mergeCount)
        {
            // Any merge in a move adds exactly 1 satisfaction, however many merges happened: 3
            // merges still add 1.
            satisfaction = satisfaction + (mergeCount > 0 ? 1 : 0);
            //所有主按钮交互后都会导致操作增加一次，进而day向前一个
            MoveToNextDay();
            //注意此处清空undoData,但在挪动钱重建时会重建undoData
            if (cardManager.hasPig)
            {
                // While hasPig is set, the undo history is emptied, so GetCanUndo stays false
                // until the board records new undo data.
                manager2048.undoDatas.Clear();
            }
            SaveGameData();
        }

        /// <summary>
        /// 点击后假日
        /// </summary>
        public void Act_Holiday()
        {
            if (manager2048.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }

            // All effects happen inside CB, which is handed to PlayAD as the reward callback. The
            // button press itself changes nothing.
            void CB()
            {
                satisfaction = 100;
                // Card data is looked up through GetCiycleItem at the board's highest value minus
                // one.
                var badMostValueAnimal = cardManager.customCardDatas.GetCiycleItem(manager2048.GetMaxCardValue() - 1);
                ShowComment_holiday(badMostValueAnimal);
                MoveToNextDay();
                SaveGameData();
            }

            var request = new ADRequest();
            request.adType = ADType.Reward;
            request.channel = 0;

            ADManagerTemplate.Instance.PlayAD(request, CB);
        }
        /// <summary>
        /// 当点击后破产
        /// </summary>
        public void Act_Bankruptcy()
        {
            if (manager2048.isCardMoving)
            {
                Debug.Log("操作频繁,请稍后再试");
                return;
            }

            void CB()
            {
                var badMostValueAnimal = cardManager.customCardDatas.GetCiycleItem(manager2048.GetMaxCardValue() - 1);
                // The comment is built before the board's bankruptcy step, so its card data
                // reflects the board before the change.
                ShowComment_rebuild(badMostValueAnimal);
                manager2048.Act_Bankruptcy();
                MoveToNextDay();
                SaveGameData();
            }

            var request = new ADRequest();
            request.adType = ADType.Reward;
            request.channel = 0;

            ADManagerTemplate.Instance.PlayAD(request, CB);
        }
        /// <summary>
        /// 当点击裁员后
        /// </summary>
        public void Act_WeedOut()
        {
            if (!GetCanWeedOut())
            {
                return;
            }
            // GetCanWeedOut has already ensured satisfaction covers the cost, so the subtraction
            // never drops below 0 and the clamp doesn't apply.
            satisfaction -= consume_weedout;

            // Picks card data for index level - 1 or level, chosen at random.
            var badMostValueAnimal = cardManager.customCardDatas.GetCiycleItem(level - 1 + UnityEngine.Random.Range(0, 2));

            // Passes level + 1 as the value for clearing, animated over the board's move duration.
            manager2048.ClearValueCard(level + 1, manager2048.moveDuration, null);

            ShowComment_lowout(badMostValueAnimal);
            MoveToNextDay();
            SaveGameData();
        }
        /// <summary>
        /// 当选择解雇后
        /// </summary>
        /// <param name="cutCard"></param>
        public void Act_Cut(MergableCard cutCard)
        {
            if (!GetCanCut())
            {
                return;
            }

            if (!cutCard)
            {
                return;
            }
            satisfaction -= consume_cut;

            // The card is removed before the comment is built. ShowComment_cut then reads the min,
            // max and random cards from the board as it is after removal.
            manager2048.RemoveCard(cutCard, manager2048.moveDuration);

            if (cutCard is BigBossNumberCard)
            {
                var card = cutCard as BigBossNumberCard;
                if (card)
                {
                    ShowComment_cut(card);
                }
            }

            Debug.Log("开除了指定员工");
            MoveToNextDay();
            SaveGameData();
        }
        /// <summary>
        /// 当执行撤销时
        /// </summary>
        public void Act_Undo()
        {
            if (!GetCanUndo())
            {
                return;
            }
            satisfaction -= consume_undo;
            manager2048.Act_Undo();

            // The comment picture is chosen from a random card on the board after the undo has
            // been applied.
            var cardValue = manager2048.GetRandomNumberCard().mValue;
            var badMostValueAnimal = cardManager.customCardDatas.GetCiycleItem(cardValue - 1);
            ShowComment_undo(badMostValueAnimal);

            MoveToNextDay();
            SaveGameData();

        }
        /// <summary>
        /// 当点击***后 
        /// </summary>
        public async void Act_CardUp()
        {
            if (!GetCanCardUp())
            {
                return;
            }
            satisfaction -= consume_cardUp;

            Debug.Log("随机升级一名员工");

            var rndCard = manager2048.GetRandomNumberCard();

            // Doubling raises the card's value, and the comment below looks up card data for the
            // new value.
            rndCard.DoubleValue();
            rndCard.showBoard.PlayMergeAnimation();

            MoveToNextDay();
            SaveGameData();
            ShowComment_cardup(rndCard.mValue);
            // Save and comment happen right after doubling. The reveal animation waits
            // moveDuration seconds, and if the card is gone by then, the exception is logged and
            // rethrown.
            await new WaitForSeconds(manager2048.moveDuration);

            try
            {
                rndCard.showBoard.PlayGenerateAnimation();
                rndCard.Show();
            }
            catch (Exception)
            {
                Debug.Log("卡片已经被删除");
                throw;
            }
        }
        /// <summary>
        /// 升级方式1.强制 2.被解雇的牌
        /// </summary>
        /// <param name="endDelete"></param>
        public void Act_LevelUp(MergableCard endDelete = null)
        {
            // Captures the highest value before the board levels up, and afterwards hands that
            // earlier value to the handbook without notification.
            var lastMaxValue = maxValue;
            manager2048.Act_LevelUp(endDelete);

            RefreshStar();

            ShowComment_SSR();

            handBookPanel.SetUnlockValueWithoutNotify(lastMaxValue);
        }
        #endregion
        #region 操作条件
        /// <summary>
        /// 裁员的条件
        /// </summary>
        /// <returns></returns>
        public bool GetCanWeedOut()
        {
            var satisfactionCond = satisfaction >= consume_weedout;

            // Weed-out also needs the board's lowest card value to be at most level + 1; at level
            // 3 it must be 4 or less.
            var minValueCond = manager2048.GetMinCardValue() <= level + 1;

            return satisfactionCond && minValueCond;
        }
        /// <summary>
        /// 撤销的条件
        /// </summary>
        /// <returns></returns>
        public bool GetCanUndo()
        {
            var satisfactionCond = satisfaction >= consume_undo;

            // Undo needs a non-empty history whose first entry is set.
            var manager2048Cond = manager2048.undoDatas != null &&
            manager2048.undoDatas.Count > 0 &&
            manager2048.undoDatas[0] != null;

            return satisfactionCond && manager2048Cond;
        }
        /// <summary>
        /// 解雇的条件
        /// </summary>
        /// <returns></returns>
        public bool GetCanCut()
        {
            var stfCond = satisfaction >= consume_cut;

            // Cut needs at least two cards, so it can never empty the board.
            var cardCountCond = manager2048.GetCardCount() > 1;

            return stfCond && cardCountCond;
        }
        /// <summary>
        /// 升级卡片的条件
        /// </summary>
        /// <returns></returns>
        public bool GetCanCardUp()
        {
            var stfCond = satisfaction >= consume_cardUp;

            //只有少于8张牌时才禁用卡片升级
            var cardCountCond = manager2048.GetAllNumberCards().Count >= 8;

            return stfCond && cardCountCond;
        }
        #endregion
        #region 私有方法
        void ApplyGameModel()
        {
            if (slt_gameModel)
            {
                // The options are rebuilt on every call: index 0 is the company mode and index 1
                // the classic mode, matching the values set below.
                slt_gameModel.options = new List<SettingSelector.Option>() 
                {  
                    new SettingSelector.Option() { optionName = "公司模式" },  
                    new SettingSelector.Option() { optionName = "经典模式" } 
                };
            }

            // Chooses which prefab array the board spawns from. A mode outside these two cases
            // leaves card_pres unchanged.
            switch (gameData.gameModel)
            {
                case GameModel.CompanyMode:
                    manager2048.card_pres = companyModel_cardPres;

                    if(slt_gameModel)
                    {
                        slt_gameModel.SetValueWithoutNotify(0);
                    }
                    break;
                case GameModel.ClassicMode:
                    manager2048.card_pres = classicModel_cardPres;

                    if(slt_gameModel)
                    {
                        slt_gameModel.SetValueWithoutNotify(1);
                    }
                    break;
            }
        }

        void MoveToNextDay()
        {
            //行动次数增1
            gameData.operationCount++;
            CheckUnlockReport();
            CheckDateReport();
            CheckEmotionReport();
        }

        void CheckDateReport()
        {
            // Fires on every 90th action, day 0 of months 0, 3, 6 and 9. A count of 90 gives the
            // first season, 180 and 270 give a season, 360 the first year and 720 a year. A year
            // start stores only lastYear_mv, so the quarter at 450 compares against the value
            // saved at 270.
            if (month % 3 == 0 && day == 0)
            {
                if (month == 0)
                {
                    if (year == 1)
                    {
                        ShowComment_firstYear();
                    }
                    else
                    {
                        ShowComment_year();
                    }

                    gameData.lastYear_mv = superMarketValue;
                }
                else
                {
                    if (year == 0 && month == 3)
                    {
                        ShowComment_firstSeason();
                    }
                    else
                    {
                        ShowComment_season();
                    }

                    gameData.lastMonth_mv = superMarketValue;
                }
            }
        }

        bool _tip_badEmotion;
        void CheckEmotionReport()
        {
            // Warns once per GameManager instance. Nothing in this class clears the flag, even
            // after satisfaction recovers or a new game starts.
            if (!_tip_badEmotion && satisfaction <= 30)
            {
                _tip_badEmotion = true;
                ShowComment_bademo();
            }
        }

        void CheckUnlockReport()
        {
            // Raises the unlock high-water mark when the board's maximum passes it. It notifies
            // the handbook, unlike the load and new-game paths that set it without notifying, then
            // comments on the card at the new value minus one.
            if (maxValue > gameData.unLockValue)
            {
                gameData.unLockValue = maxValue;

                if (handBookPanel)
                {
                    handBookPanel.SetUnlockValue(gameData.unLockValue);
                }

                ShowComment_unlock(cardManager.customCardDatas.GetCiycleItem(gameData.unLockValue - 1));
            }
        }
        #endregion
        #region 游戏数据保存
        /// <summary>
        /// PlayerPrefs key used by save, load, the existence check and delete.
        /// </summary>
        public const string LastGameDataKey = "GameData_Last";
        #endregion
    }
}
