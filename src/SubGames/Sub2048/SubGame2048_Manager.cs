/*
 * Runs a 2048 board of MergableCard objects. MoveInput slides and merges cards along lines built
 * by GetLines, drops a new card through GenerateCard, and after moveDuration AfterMove deletes
 * merged-away cards and plays animations. CardArray is the only record of which cells are filled,
 * while cardKinds remembers which prefab each card came from, so convertedCardArray can encode the
 * board as ints for saving and undo. Level ties these together: new cards start at it, and raising
 * it through Act_LevelUp consumes lower number cards, deferred to the end of the move loop while
 * isMerging is set. Removal frees a cell at once, even while the card's shrink animation is still
 * running.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace EvlaLio.SubGames.Sub2048
{
    /// <summary>
    /// The 2048 board: CardArray[x][y], y counting upward, laid on the slots of the scene.
    /// </summary>
    public class SubGame2048_Manager : MonoBehaviour
    {
        #region 单例
        public static SubGame2048_Manager instance;

        public void SingletonInit()
        {
            if (instance && instance != this)
            {
                Destroy(gameObject);
            }
            instance = this;
        }
        #endregion

        #region 数据
        /// <summary>
        /// Awake allocates CardArray from these, so they must be set before it runs, and slots must
        /// hold width × height entries.
        /// </summary>
        public int width = 4, height = 4;
        /// <summary>
        /// 格子，按网格顺序：自上而下逐行，每行从左到右
        /// </summary>
        public RectTransform[] slots;
        public RectTransform cardRoot;
        /// <summary>
        /// 当前模式的所有牌的prefab：0为N卡，1为R卡
        /// </summary>
        public MergableCard[] card_pres;
        /// <summary>
        /// Value given to newly dropped cards (R cards get one more), and the floor below which
        /// number cards are consumed on level-up.
        /// </summary>
        public int level = 1;
        public int operationCount;
        public float moveDuration = 0.2f;
        /// <summary>
        /// Set for the length of a move, from MoveInput until AfterMove finishes, and also cleared
        /// by Act_Bankruptcy and Act_ContinueGame.
        /// </summary>
        public bool isCardMoving;
        /// <summary>
        /// 移动循环中：此时的升级等本次移动的牌就位后再消耗低级牌
        /// </summary>
        bool isMerging;
        /// <summary>
        /// 外部决定下落的牌，为空时从card_pres中随机
        /// </summary>
        public Func<MergableCard> externalNextCardDelegate;
        /// <summary>
        /// Indexed [x][y] with y counting upward; a null cell is empty. Placement and removal write
        /// here, and convertedCardArray, GetCanMove and GenerateCard read it.
        /// </summary>
        public MergableCard[][] CardArray;
        public List<int[][]> undoDatas = new List<int[][]>();
        /// <summary>
        /// 每张牌来自card_pres的序号
        /// </summary>
        Dictionary<MergableCard, int> cardKinds = new Dictionary<MergableCard, int>();

        /// <summary>
        /// 存档编码：(card_pres序号 + 1) * kindBase + 数值，空格为0
        /// </summary>
        const int kindBase = 1000;

        /// <summary>
        /// Sum of 2^mValue over the number cards, so mValue is an exponent: cards 1, 1 and 11 give
        /// 2 + 2 + 2048 = 2052.
        /// </summary>
        public long allNumberSum
        {
            get
            {
                long sum = 0;
                foreach (var card in GetAllNumberCards())
                {
                    sum += 1L << card.mValue;
                }
                return sum;
            }
        }

        public SuperNumber superSum
        {
            get
            {
                // The sum is kept in a double so large exponents fit, then scaled down by tens
                // until it fits an int, giving the value × 10^unit form that ToBigBossString
                // takes.
                double sum = 0;
                foreach (var card in GetAllNumberCards())
                {
                    sum += Math.Pow(2, card.mValue);
                }
                var unit = 0;
                // A total of 2^40 ≈ 1.0995e12 needs three divisions to fall under int.MaxValue,
                // giving value 1099511627 and unit 3; the int cast drops the remaining fraction.
                while (sum >= int.MaxValue)
                {
                    sum /= 10;
                    unit++;
                }
                return new SuperNumber() { value = (int)sum, unit = unit };
            }
        }

        public int[][] convertedCardArray
        {
            get
            {
                var array = new int[width][];
                for (int x = 0; x < width; x++)
                {
                    array[x] = new int[height];
                    for (int y = 0; y < height; y++)
                    {
                        var card = CardArray[x][y];
                        if (card)
                        {
                            // Kind and value share one int: an R card (kind 1) of value 5 gives (1
                            // + 1) × 1000 + 5 = 2005, and a non-number card of kind 2 gives 3000.
                            // An empty cell stays 0.
                            array[x][y] = (cardKinds[card] + 1) * kindBase + ((card as NumberCard)?.mValue ?? 0);
                        }
                    }
                }
                return array;
            }
        }
        #endregion

        #region 通用方法
        void Awake()
        {
            SingletonInit();
            // Builds an empty board of width columns, each height cells tall.
            CardArray = new MergableCard[width][];
            for (int x = 0; x < width; x++)
            {
                CardArray[x] = new MergableCard[height];
            }
        }
        #endregion

        #region 查询
        public RectTransform GetSlot(int x, int y)
        {
            // slots run top row first, so y is flipped: on a 4 × 4 board, (0, 0) is slots[12], the
            // bottom-left cell, and (3, 3) is slots[3].
            return slots[(height - 1 - y) * width + x];
        }

        public Vector2Int GetCardPos(MergableCard card)
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (CardArray[x][y] == card)
                    {
                        return new Vector2Int(x, y);
                    }
                }
            }
            // (-1, -1) means the card is not on the board; DeleteCard and RemoveCard test for it
            // before freeing a cell.
            return -Vector2Int.one;
        }

        public int GetCardCount()
        {
            var count = 0;
            foreach (var column in CardArray)
            {
                foreach (var card in column)
                {
                    if (card)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        public List<NumberCard> GetAllNumberCards()
        {
            var cards = new List<NumberCard>();
            foreach (var column in CardArray)
            {
                foreach (var card in column)
                {
                    // The second test uses Unity's object bool, so cards whose game objects are
                    // destroyed but still referenced are left out.
                    if (card is NumberCard number && number)
                    {
                        cards.Add(number);
                    }
                }
            }
            return cards;
        }

        public NumberCard GetRandomNumberCard()
        {
            var cards = GetAllNumberCards();
            return cards.Count == 0 ? null : cards[UnityEngine.Random.Range(0, cards.Count)];
        }

        /// <summary>
        /// 没有数字牌时为0
        /// </summary>
        public int GetMaxCardValue()
        {
            var value = 0;
            foreach (var card in GetAllNumberCards())
            {
                value = Mathf.Max(value, card.mValue);
            }
            return value;
        }

        /// <summary>
        /// 没有数字牌时为int.MaxValue，即没有可清除的牌
        /// </summary>
        public int GetMinCardValue()
        {
            var value = int.MaxValue;
            foreach (var card in GetAllNumberCards())
            {
                value = Mathf.Min(value, card.mValue);
            }
            return value;
        }
        #endregion

        #region 移动
        static Vector2Int GetDirVector(MoveDirection dir)
        {
            switch (dir)
            {
                case MoveDirection.Up: return new Vector2Int(0, 1);
                case MoveDirection.Down: return new Vector2Int(0, -1);
                case MoveDirection.Left: return new Vector2Int(-1, 0);
                // Right is the only direction left here, and it steps +x.
                default: return new Vector2Int(1, 0);
            }
        }

        /// <summary>
        /// 每一行（列）的格子，从移动方向的边缘开始
        /// </summary>
        List<Vector2Int[]> GetLines(Vector2Int dir)
        {
            var lines = new List<Vector2Int[]>();
            // Horizontal moves give one line per row, each width cells long; vertical moves give
            // one line per column, each height cells long.
            var lineCount = dir.x != 0 ? height : width;
            var length = dir.x != 0 ? width : height;
            for (int l = 0; l < lineCount; l++)
            {
                var line = new Vector2Int[length];
                for (int i = 0; i < length; i++)
                {
                    // Lines start at the edge the cards slide toward. For Right (1, 0) the sum is
                    // positive, so on a width of 4 a row reads x = 3, 2, 1, 0. For Left or Down it
                    // reads from index 0.
                    var k = (dir.x + dir.y) > 0 ? length - 1 - i : i;
                    line[i] = dir.x != 0 ? new Vector2Int(k, l) : new Vector2Int(l, k);
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// The test passes if either card accepts the other, so it is symmetric even where
        /// CanMergeCard is not.
        /// </summary>
        bool CanMerge(MergableCard a, MergableCard b)
        {
            return a.CanMergeCard(b) || b.CanMergeCard(a);
        }

        /// <summary>
        /// Returns true as soon as one card has, in direction dir, an in-bounds neighbour cell that
        /// is empty or holds a card it can merge with. Cards on the far edge are skipped, and an
        /// empty board gives false.
        /// </summary>
        public bool GetCanMove(MoveDirection dir)
        {
            var d = GetDirVector(dir);
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    var card = CardArray[x][y];
                    int nx = x + d.x, ny = y + d.y;
                    if (!card || nx < 0 || ny < 0 || nx >= width || ny >= height)
                    {
                        continue;
                    }
                    var next = CardArray[nx][ny];
                    if (!next || CanMerge(card, next))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool GetCanMoveUp() => GetCanMove(MoveDirection.Up);
        public bool GetCanMoveDown() => GetCanMove(MoveDirection.Down);
        public bool GetCanMoveLeft() => GetCanMove(MoveDirection.Left);
        public bool GetCanMoveRight() => GetCanMove(MoveDirection.Right);

        /// <summary>
        /// 按2048规则移动：每张牌滑到尽头，遇到可合并的牌就合并，每张牌每次只合并一次；
        /// 然后落下一张新牌。moveDuration后合并结算，被合并的牌删除
        /// </summary>
        public void MoveInput(MoveDirection dir, out int mergeCount)
        {
            mergeCount = 0;
            // Takes a snapshot before anything moves. The list is replaced, not appended, so
            // Act_Undo can step back only this one move.
            undoDatas = new List<int[][]>() { convertedCardArray };
            operationCount++;
            isCardMoving = true;

            // Cards merged away this move. They keep sliding into place and are deleted only when
            // mergeAction runs after moveDuration.
            var merged = new List<MergableCard>();
            // 合并结算：先删除被合并的牌，再执行各张牌加入的回调
            UnityAction mergeAction = () =>
            {
                foreach (var card in merged)
                {
                    if (card)
                    {
                        DeleteCard(card);
                    }
                }
            };
            // Cards that absorbed another this move; AfterMove plays their merge animation.
            var survivors = new List<MergableCard>();
            var startLevel = level;
            // While this is set, a level-up raised by a merge only bumps level. Consuming low
            // cards waits until every card of this move has its cell.
            isMerging = true;
            foreach (var line in GetLines(GetDirVector(dir)))
            {
                // target counts the cells of the line already filled from the edge, so line[target
                // - 1] is where last sits.
                var target = 0;
                MergableCard last = null;
                // Blocks a second merge into the same cell. With three mergeable cards A, B and C
                // read from the edge, A takes cell 0, B merges into it, and C goes to cell 1
                // instead of merging again.
                var lastMerged = false;
                foreach (var pos in line)
                {
                    var card = CardArray[pos.x][pos.y];
                    if (!card)
                    {
                        continue;
                    }
                    MergableCard survivor = null;
                    if (last && !lastMerged && CanMerge(last, card))
                    {
                        // Whichever card accepts the other calls MergeCard and returns the
                        // survivor. mergeAction is passed by ref, so the merge can change what
                        // runs at settlement.
                        survivor = last.CanMergeCard(card) ? last.MergeCard(card, ref mergeAction) : card.MergeCard(last, ref mergeAction);
                    }
                    // Frees the old cell first, so a card that ends on its own cell is written
                    // back by the placement below rather than erased.
                    CardArray[pos.x][pos.y] = null;
                    if (survivor)
                    {
                        // 合并后留下的牌占据last的位置，另一张牌移动过去后删除
                        var lastPos = line[target - 1];
                        // The survivor may be either card. It takes last's cell, overwriting last
                        // if last was absorbed, and both cards slide there.
                        var loser = survivor == card ? last : card;
                        CardArray[lastPos.x][lastPos.y] = survivor;
                        survivor.MovePosition(GetSlot(lastPos.x, lastPos.y).position, moveDuration);
                        loser.MovePosition(GetSlot(lastPos.x, lastPos.y).position, moveDuration);
                        merged.Add(loser);
                        survivors.Add(survivor);
                        last = survivor;
                        lastMerged = true;
                        mergeCount++;
                    }
                    else
                    {
                        // With no merge, the card goes to the next free cell from the edge, which
                        // may be its own.
                        var targetPos = line[target++];
                        CardArray[targetPos.x][targetPos.y] = card;
                        card.MovePosition(GetSlot(targetPos.x, targetPos.y).position, moveDuration);
                        last = card;
                        lastMerged = false;
                    }
                }
            }
            isMerging = false;
            // A level-up during the loop was deferred by isMerging and is applied here, before the
            // new card lands.
            if (level != startLevel)
            {
                ConsumeLowCards();
            }
            // 新牌立即占位，存档与经验随即可见；动画在移动期间播放
            GenerateCard();
            // Not awaited, so MoveInput returns at once with mergeCount set. The cards merged away
            // are already off CardArray, so DeleteCard later only drops their kind and destroys
            // them.
            AfterMove(dir, mergeAction, survivors);
        }

        async void AfterMove(MoveDirection dir, UnityAction mergeAction, List<MergableCard> survivors)
        {
            // Waits for the slide to finish, so merged-away cards vanish only once they reach the
            // survivor's cell.
            await new WaitForSeconds(moveDuration);
            mergeAction.Invoke();
            foreach (var column in CardArray)
            {
                foreach (var card in column)
                {
                    // Every card left on the board plays the bump in the move direction, then each
                    // survivor plays its merge animation. The card checks skip cards destroyed
                    // during the wait.
                    if (card && card.showBoard)
                    {
                        card.showBoard.PlayDoungAnimation(dir);
                    }
                }
            }
            foreach (var card in survivors)
            {
                if (card && card.showBoard)
                {
                    card.showBoard.PlayMergeAnimation();
                }
            }
            isCardMoving = false;
        }
        #endregion

        #region 生成与删除
        /// <summary>
        /// 在随机空格上落下一张牌
        /// </summary>
        public MergableCard GenerateCard()
        {
            // The prefab is picked before checking for space, so externalNextCardDelegate is
            // called even when the board is full and null is returned.
            var prefab = externalNextCardDelegate != null
                ? externalNextCardDelegate()
                : card_pres[UnityEngine.Random.Range(0, card_pres.Length)];
            var empties = new List<Vector2Int>();
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (!CardArray[x][y])
                    {
                        empties.Add(new Vector2Int(x, y));
                    }
                }
            }
            if (empties.Count == 0)
            {
                return null;
            }
            var pos = empties[UnityEngine.Random.Range(0, empties.Count)];
            // 两种模式的同一张牌同名，落下的牌总是取自当前模式的card_pres
            var kind = Array.FindIndex(card_pres, p => p == prefab || p.name == prefab.name);
            // R cards (kind 1) land one above level: at level 3, an N card gets 3 and an R card
            // gets 4.
            var card = PlaceCard(kind, pos, kind == 1 ? level + 1 : level);
            if (card.showBoard)
            {
                card.showBoard.PlayGenerateAnimation();
            }
            // Effect cards run their landing effect only after they occupy their cell.
            if (card is EffectCard effect)
            {
                effect.ExcuteGenerateEffect();
            }
            return card;
        }

        MergableCard PlaceCard(int kind, Vector2Int pos, int value)
        {
            // Falls back to this object when cardRoot is unset. A card that is not a NumberCard
            // skips SetValue_Instance.
            var card = CreateCard(kind, cardRoot ? cardRoot : transform);
            card.SetPosition(GetSlot(pos.x, pos.y));
            CardArray[pos.x][pos.y] = card;
            (card as NumberCard)?.SetValue_Instance(value);
            return card;
        }

        public MergableCard CreateCard(int index, Transform parent)
        {
            var card = Instantiate(card_pres[index], parent);
            // This entry is what convertedCardArray reads to encode the card's prefab; DeleteCard
            // removes it.
            cardKinds[card] = index;
            return card;
        }

        /// <summary>
        /// 立即删除一张牌，并释放它的格子
        /// </summary>
        public void DeleteCard(MergableCard card)
        {
            // A card already off CardArray, such as a merged-away card or one in RemoveCard, gives
            // (-1, -1), and only its kind entry and object are removed.
            var pos = GetCardPos(card);
            if (pos != -Vector2Int.one)
            {
                CardArray[pos.x][pos.y] = null;
            }
            cardKinds.Remove(card);
            Destroy(card.gameObject);
        }

        /// <summary>
        /// 立即释放格子，牌在duration内缩小消失
        /// </summary>
        public async void RemoveCard(MergableCard card, float duration)
        {
            var pos = GetCardPos(card);
            if (pos != -Vector2Int.one)
            {
                // The cell is free at once, so moves and GenerateCard can use it while the card
                // shrinks.
                CardArray[pos.x][pos.y] = null;
            }
            card.transform.DOScale(0, duration);
            await new WaitForSeconds(duration);
            // Skips the delete if the card was destroyed during the wait, for example by
            // ClearBoard.
            if (card)
            {
                DeleteCard(card);
            }
        }

        /// <summary>
        /// 清除数值不大于value的所有数字牌，duration后回调
        /// </summary>
        public async void ClearValueCard(int value, float duration, UnityAction callback)
        {
            // Each card shrinks on its own timer of the same duration, so the single wait below
            // ends about when they finish.
            foreach (var card in GetAllNumberCards())
            {
                if (card.mValue <= value)
                {
                    RemoveCard(card, duration);
                }
            }
            await new WaitForSeconds(duration);
            callback?.Invoke();
        }

        void ClearBoard()
        {
            foreach (var column in CardArray)
            {
                foreach (var card in column)
                {
                    if (card)
                    {
                        DeleteCard(card);
                    }
                }
            }
        }
        #endregion

        #region 存档
        /// <summary>
        /// 由存档编码重建棋盘
        /// </summary>
        public void RemapByConvertedCardArray(int[][] array)
        {
            // Clearing first means a null array leaves an empty board; otherwise array must be
            // width × height.
            ClearBoard();
            if (array == null)
            {
                return;
            }
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (array[x][y] != 0)
                    {
                        // Reverses the save code: 2005 gives kind 2005 / 1000 - 1 = 1 and value
                        // 2005 % 1000 = 5.
                        PlaceCard(array[x][y] / kindBase - 1, new Vector2Int(x, y), array[x][y] % kindBase);
                    }
                }
            }
        }
        #endregion

        #region 游戏流程
        public void Act_NewGame()
        {
            // Resets level before Act_Bankruptcy, so the two starting cards drop at level 1.
            level = 1;
            Act_Bankruptcy();
        }

        public void Act_ContinueGame()
        {
            // Only clears the move flag; the board is left as it is.
            isCardMoving = false;
        }

        /// <summary>
        /// 破产重建：以当前级别重新开局，棋盘上留下两张牌（落地即离开的牌不算）
        /// </summary>
        public void Act_Bankruptcy()
        {
            ClearBoard();
            undoDatas = new List<int[][]>();
            isCardMoving = false;
            // Counts the cards actually on the board after each drop. The board was just cleared,
            // so GenerateCard always finds space.
            while (GetCardCount() < 2)
            {
                GenerateCard();
            }
        }

        public void Act_Undo()
        {
            // undoDatas[0] is the snapshot MoveInput took. Clearing it afterwards allows only one
            // undo per move.
            RemapByConvertedCardArray(undoDatas[0]);
            undoDatas.Clear();
        }

        /// <summary>
        /// 升级：级别加一，低于新级别的数字牌被消耗（移动中则在本次移动的牌就位后），最后删除endDelete
        /// </summary>
        public void Act_LevelUp(MergableCard endDelete = null)
        {
            level++;
            // Outside a move, cards are consumed at once; inside one, MoveInput consumes them
            // after its loop.
            if (!isMerging)
            {
                ConsumeLowCards();
            }
            if (endDelete)
            {
                DeleteCard(endDelete);
            }
        }

        void ConsumeLowCards()
        {
            foreach (var card in GetAllNumberCards())
            {
                // Consumes only values strictly below level: after rising to 4, cards of 1 to 3
                // shrink over moveDuration and their cells are freed at once.
                if (card.mValue < level)
                {
                    RemoveCard(card, moveDuration);
                }
            }
        }
        #endregion
    }
}
