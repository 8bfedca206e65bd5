using System;
using System.Collections.Generic;
using System.Linq;
using EvlaLio.Games.YI2048;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
using Xunit;
using YI2048Example;
using static Play;

public class Board
{
    [Fact] // Bare board: opens with two cards, swipes merge, drops come from card_pres, money and investor cards leave, double and level-up cards act on merge.
    public void Bare_board_plays_its_own_cards()
    {
        var s = Bare();
        var b = s.board;
        for (int i = 0; i < 40; i++)
        {
            b.Act_NewGame();
            Assert.Equal(2, b.GetCardCount());
        }
        Lay(s, (0, 0, 1001), (1, 0, 1001));
        Do(s, "left");
        Assert.Equal("4", At(s, 0, 0));
        Assert.Equal(1, b.operationCount);

        var seen = new HashSet<Type>();
        for (int i = 0; i < 60 && seen.Count < 6; i++)
        {
            Lay(s, (0, 0, 1001));
            var old = Enumerable.Range(0, b.cardRoot.childCount).Select(c => b.cardRoot.GetChild(c)).ToList();
            Program.Command(s, "right");
            var card = Enumerable.Range(0, b.cardRoot.childCount).Select(c => b.cardRoot.GetChild(c)).Except(old).Single().GetComponent<MergableCard>();
            Program.Settle(s);
            seen.Add(card.GetType());
            Assert.Equal(card is MoneyCard || card is InvestorCard, !card);
            Assert.Equal(card ? 2 : 1, b.GetCardCount());
        }
        Assert.Equal(b.card_pres.Select(p => p.GetType()).Distinct().Count(), seen.Count);

        Lay(s, (0, 0, 3000), (1, 0, 1001));
        Do(s, "left");
        Assert.Equal("4", At(s, 0, 0));

        // The card merged into the level-up card is judged on its doubled value.
        b.level = 6;
        Lay(s, (0, 0, 1008), (0, 1, 1006), (0, 3, 4000), (3, 3, 1006));
        Do(s, "up");
        Assert.Equal(7, b.level);
        Assert.Equal(new[] { "256", "128" }, new[] { At(s, 0, 2), At(s, 0, 3) });
        Assert.DoesNotContain(b.GetAllNumberCards(), c => c.mValue < 7);
    }

    [Fact] // Slide and merge in each direction: across gaps to the edge, the merged card not merging again.
    public void Slides_and_merges_in_each_direction()
    {
        var s = Started();
        var lines = new Dictionary<string, (int x, int y)[]>
        {
            ["left"] = new[] { (0, 2), (1, 2), (2, 2), (3, 2) },
            ["right"] = new[] { (3, 2), (2, 2), (1, 2), (0, 2) },
            ["down"] = new[] { (1, 0), (1, 1), (1, 2), (1, 3) },
            ["up"] = new[] { (1, 3), (1, 2), (1, 1), (1, 0) },
        };
        foreach (var (dir, l) in lines)
        {
            Lay(s, (l[0].x, l[0].y, 1001), (l[2].x, l[2].y, 1001), (l[3].x, l[3].y, 1002));
            Do(s, dir);
            Assert.Equal("4小鸭", At(s, l[0].x, l[0].y));
            Assert.Equal("4小鸭", At(s, l[1].x, l[1].y));
            Assert.Equal(3, s.board.GetCardCount());
        }
    }

    [Fact] // A card merges once per move ([2,2,2,2] -> [4,4]); a move that nothing can make changes nothing.
    public void Merges_once_per_move_and_blocked_moves_do_nothing()
    {
        var s = Started();
        Lay(s, (0, 0, 1001), (1, 0, 1001), (2, 0, 1001), (3, 0, 1001));
        s.board.MoveInput(MoveDirection.Left, out var merges);
        Program.Settle(s);
        Assert.Equal(2, merges);
        Assert.Equal(new[] { "4小鸭", "4小鸭" }, new[] { At(s, 0, 0), At(s, 1, 0) });

        Lay(s, (0, 0, 1001), (1, 0, 1002), (0, 1, 1002));
        var before = s.board.convertedCardArray;
        Assert.False(s.board.GetCanMoveLeft() || s.board.GetCanMoveDown());
        Assert.True(s.board.GetCanMoveUp() && s.board.GetCanMoveRight());
        Do(s, "left", "down");
        Assert.Equal(before, s.board.convertedCardArray);
    }

    [Fact] // Effect cards merge only into number cards, from either side, once; two effect cards never merge.
    public void Effect_cards_merge_only_into_number_cards()
    {
        var s = Started();
        Lay(s, (0, 0, 1002), (1, 0, 3000), (2, 0, 3000), (3, 0, 4000));
        s.board.MoveInput(MoveDirection.Left, out var merges);
        Program.Settle(s);
        Assert.Equal(1, merges);
        Assert.Equal(new[] { "8小猫", "C", "P" }, new[] { At(s, 0, 0), At(s, 1, 0), At(s, 2, 0) });
        Lay(s, (0, 0, 3000), (1, 0, 4000), (0, 1, 3000));
        Assert.False(s.board.GetCanMoveLeft() || s.board.GetCanMoveDown());
    }

    [Fact] // Board codes round-trip through convertedCardArray, and undo restores the coded board before a move.
    public void Board_codes_round_trip_and_undo()
    {
        var s = Started();
        var codes = new[] { new[] { 1001, 0, 3000, 0 }, new[] { 0, 2003, 0, 0 }, new[] { 4000, 0, 0, 1012 }, new[] { 0, 0, 0, 0 } };
        s.board.RemapByConvertedCardArray(codes);
        Program.Settle(s);
        Assert.Equal(codes, s.board.convertedCardArray);
        Assert.Equal(new[] { "2小鸡", "C", "8小猫", "P", "4096巨龙" }, new[] { At(s, 0, 0), At(s, 0, 2), At(s, 1, 1), At(s, 2, 0), At(s, 2, 3) });
        Assert.IsType<BigBossNumberCard>(s.board.CardArray[1][1]);
        s.board.MoveInput(MoveDirection.Right, out _);
        Program.Settle(s);
        Assert.NotEqual(codes, s.board.convertedCardArray);
        s.board.Act_Undo();
        Program.Settle(s);
        Assert.Equal(codes, s.board.convertedCardArray);
        Assert.Empty(s.board.undoDatas);
    }

    [Fact] // Level-up consumes number cards below the new level, within a swipe once its cards stand; clearing takes number cards up to a value; effect cards stay.
    public void Level_up_and_clear_take_only_low_number_cards()
    {
        var s = Started();
        var b = s.board;
        Lay(s, (0, 0, 1001), (1, 0, 1002), (2, 0, 1003), (3, 0, 1004), (0, 1, 3000), (1, 1, 1001));
        b.Act_LevelUp(b.CardArray[1][1]);
        Program.Settle(s);
        Assert.Equal(2, b.level);
        Assert.Equal(new[] { ".", "4小鸭", "8小猫", "16小狗", "C", "." }, new[] { At(s, 0, 0), At(s, 1, 0), At(s, 2, 0), At(s, 3, 0), At(s, 0, 1), At(s, 1, 1) });
        var called = false;
        b.ClearValueCard(3, 0.2f, () => called = true);
        Assert.False(called);
        Program.Settle(s);
        Assert.True(called);
        Assert.Equal(new[] { ".", ".", "16小狗", "C" }, new[] { At(s, 1, 0), At(s, 2, 0), At(s, 3, 0), At(s, 0, 1) });
        Lay(s, (0, 0, 3000));
        Assert.Equal(int.MaxValue, b.GetMinCardValue());
        Assert.False(s.game.GetCanWeedOut());

        // A pig rank-up inside a swipe: the merged card below the new rank is gone from the save.
        s.game.cardManager.data.PigMergedValues = new() { 5, 6 };
        Lay(s, (0, 0, 4000), (1, 0, 1002), (3, 3, 1004));
        Do(s, "left");
        var board = b.convertedCardArray;
        var c = Company(PlayerPrefs.filePath);
        Assert.Equal(3, c.game.level);
        Assert.Equal(board, c.board.convertedCardArray);
        Assert.DoesNotContain(c.board.GetAllNumberCards(), n => n.mValue < 3);
    }
}
