using System.Linq;
using EvlaLio.Games.YI2048;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
using Xunit;
using YI2048Example;
using static Play;

public class Jobs
{
    [Fact] // Launch: no save opens the setup panel with a drawn name and place; a save is continued as it was.
    public void Launch_opens_setup_or_continues_the_save()
    {
        var prefs = Prefs();
        var s = Company(prefs);
        var p = s.newGamePanel;
        Assert.True(p.gameObject.activeSelf);
        Assert.NotEmpty(p.text_companyName.text);
        Assert.Equal(p.companyName.mName, p.text_companyName.text);
        Assert.NotEmpty(p.companyName.string_pv);
        Assert.NotEmpty(p.text_location.text);
        Assert.Equal(p.companyName.string_ct, p.text_location.text);

        Do(s, "tap start");
        s.game.Act_LevelUp();
        Lay(s, (0, 0, 1002), (1, 0, 1002), (3, 3, 1003));
        Do(s, "left");
        var g = s.game;
        var shown = new[] { g.text_companyFullNames[0].text, g.text_trunName.text, g.text_satisfactionValue.text, g.text_calendarData.text };
        Assert.Equal(new[] { p.companyName.ToString(), "天使轮", "51%", "1年1月2天" }, shown);
        var board = s.board.convertedCardArray;

        var c = Company(prefs);
        g = c.game;
        Assert.False(c.newGamePanel.gameObject.activeSelf);
        Assert.Equal(board, c.board.convertedCardArray);
        Assert.Equal(2, g.level);
        Assert.Equal(1, g.levelUpSystem.sumExp);
        Assert.Equal(shown, new[] { g.text_companyFullNames[0].text, g.text_trunName.text, g.text_satisfactionValue.text, g.text_calendarData.text });
    }

    [Fact] // New-game setup: typed name, chosen place and mode, IP locating and a redrawn name reach the started, saved game.
    public void Setup_panel_starts_the_game_it_shows()
    {
        var s = Company(null, 8);
        var p = s.newGamePanel;
        Assert.Equal(new[] { p.companyName.string_pv, p.companyName.string_ct }, new[] { p.drop_province.captionText.text, p.drop_city.captionText.text });
        Do(s, "name 青山科技", "province 广东省", "city 深圳市");
        Assert.Equal("深圳市青山科技有限公司", p.text_fullName.text);
        Do(s, "tap classic");
        Assert.Equal(GameModel.ClassicMode, p.gameModel);
        Do(s, "tap locate");
        Assert.Equal("杭州市", p.text_location.text);
        Assert.Equal(new[] { "浙江省", "杭州市" }, new[] { p.drop_province.captionText.text, p.drop_city.captionText.text });
        Do(s, "city 宁波市");
        Assert.StartsWith("宁波市", p.text_fullName.text);
        Do(s, "tap random");
        var name = p.text_companyName.text;
        Assert.NotEqual("青山科技", name);
        Assert.Equal("宁波市" + name + "有限公司", p.text_fullName.text);

        Do(s, "tap start");
        Assert.False(p.gameObject.activeSelf);
        Assert.Equal(2, s.board.GetAllNumberCards().Count(c => c.GetType() == typeof(NumberCard)));
        Assert.Equal("经典模式", s.game.slt_gameModel.text_value.text);
        Assert.Equal("宁波市" + name + "有限公司", s.game.text_companyFullNames[0].text);
        Assert.Equal("种子轮", s.game.text_trunName.text);
        Assert.True(s.game.starGrid.stars.Single().high.activeSelf);
        Assert.Equal("小鸡", s.handBook.handBookCells[0].text_name.text);
        Assert.Equal(name, Saved().companyName.mName);
        Assert.Equal(s.board.convertedCardArray, Saved().convertedCardArray);
    }

    [Fact] // Swipes: slide, merge, drop, satisfaction, day, texts and save follow; blocked or hasty swipes do nothing.
    public void Swipe_moves_merges_drops_and_saves()
    {
        var s = Started();
        Lay(s, (0, 3, 1001), (2, 3, 1001), (3, 0, 1002));
        Do(s, "left");
        Assert.Equal("4小鸭", At(s, 0, 3));
        Assert.Equal("4小鸭", At(s, 0, 0));
        Assert.Equal(3, s.board.GetCardCount());
        Assert.Equal("51%", s.game.text_satisfactionValue.text);
        Assert.Equal("1年1月2天", s.game.text_calendarData.text);
        Assert.Equal("10", s.game.text_marketValue.text);
        Assert.Equal(1, Saved().operationCount);
        Assert.Equal(s.board.convertedCardArray, Saved().convertedCardArray);

        Lay(s, (0, 0, 1001), (1, 0, 1002));
        Do(s, "left", "down");
        Assert.Equal(2, s.board.GetCardCount());
        Assert.Equal(1, s.game.operationCount);

        Program.Command(s, "right");
        Program.Command(s, "up");
        Program.Settle(s);
        Assert.Equal("4小鸭", At(s, 3, 0));
        Assert.Equal(2, s.game.operationCount);
    }

    [Fact] // Crow run: drawn by weight, three one at a time, each doubling the card it merges into, counting down to the finish comment.
    public void Crow_run_doubles_cards_and_counts_down()
    {
        var s = Started();
        var cm = s.game.cardManager;
        Lay(s, (3, 3, 1004));
        Do(s, "left");
        cm.cardWeights = new() { 0, 0, 1 };
        Do(s, "down");
        Assert.Equal(1, Count<CrowCard>(s));
        Assert.True(Shows(s, CommentType.SR, 0) && Comment(s).Contains('3'));

        Lay(s, (0, 0, 3000), (3, 3, 1004));
        Do(s, "up");
        Assert.Equal(1, Count<CrowCard>(s));
        for (int left = 2; left >= 0; left--)
        {
            if (left == 0) cm.cardWeights = new() { 1, 0, 0 };
            Lay(s, (0, 0, 3000), (1, 0, 1002), (3, 3, 1004));
            Do(s, "left");
            Assert.Equal("8小猫", At(s, 0, 0));
            Assert.Equal(left > 0 ? 1 : 0, Count<CrowCard>(s));
            Assert.True(left > 0 ? Shows(s, CommentType.SR, 0) && Comment(s).Contains(left.ToString()) : Shows(s, CommentType.SR, 1));
        }
    }

    [Fact] // Experience and pig run: drops add experience, a level starts the pig run, three values rank up, ten days remove the pigs.
    public void Pig_run_ranks_up_or_fails_after_ten_days()
    {
        var s = Started();
        var lv = s.game.levelUpSystem;
        lv.levelUpNeedExp = 2;
        Lay(s, (3, 3, 1004));
        Do(s, "left");
        Assert.Equal(1, lv.exp);
        Do(s, "down");
        Assert.Equal(1, Count<PigThreeCard>(s));
        Assert.True(Shows(s, CommentType.SSR, 0));

        for (int v = 1; v <= 3; v++)
        {
            Lay(s, (0, 0, 4000), (1, 0, 1000 + v), (3, 3, 1004));
            Do(s, "left");
            Assert.Equal(v < 3 ? 1 : 0, Count<PigThreeCard>(s));
            if (v > 1) continue;
            Assert.True(Shows(s, CommentType.SSR, 0) && Comment(s).Contains("P1"));
            Lay(s, (0, 0, 4000), (1, 0, 1001));
            Assert.False(s.board.GetCanMoveLeft());
        }
        Assert.Equal(2, s.game.level);
        Assert.True(Shows(s, CommentType.SSR, 1) && Comment(s).Contains("P1"), Comment(s));

        Lay(s, (0, 0, 1002), (3, 3, 1004));
        Do(s, "up");
        Assert.Equal(1, Count<PigThreeCard>(s));
        s.game.gameData.operationCount = s.game.cardManager.startPigDay + 10;
        Lay(s, (0, 0, 4000), (3, 3, 1004));
        Do(s, "up");
        Assert.Equal(0, Count<PigThreeCard>(s));
        Assert.True(Shows(s, CommentType.SSR, 2));
    }

    [Fact] // Rank-up: rank, stars, turn name, SSR comment and handbook follow; the rank panel previews both ranks' N and R cards.
    public void Rank_up_consumes_low_cards_and_shows_the_new_rank()
    {
        var s = Started();
        Lay(s, (0, 0, 1001), (1, 0, 1002), (2, 0, 1003));
        s.game.Act_LevelUp();
        Program.Settle(s);
        Assert.Equal(2, s.game.level);
        Assert.Equal(new[] { ".", "4小鸭", "8小猫" }, new[] { At(s, 0, 0), At(s, 1, 0), At(s, 2, 0) });
        Assert.Equal("天使轮", s.game.text_trunName.text);
        Assert.Equal(new[] { true, false }, s.game.starGrid.stars.Select(x => x.high.activeSelf));
        Assert.True(Shows(s, CommentType.SSR, 1) && Comment(s).Contains("P1"));
        Assert.Equal("小鸭", s.handBook.handBookCells[0].text_name.text);

        Do(s, "tap rank");
        var l = s.levelUpPanel;
        Assert.True(l.gameObject.activeSelf);
        Assert.Equal(new[] { "2小鸡", "4小鸭", "4小鸭", "8小猫" },
            new[] { l.n_Card_pre, l.r_Card_pre, l.n_Card_current, l.r_Card_current }.Select(Program.CardText));

        s = Do(Company(), "tap classic", "tap start", "tap rank");
        l = s.levelUpPanel;
        Assert.True(l.gameObject.activeSelf);
        Assert.Equal(new[] { "1", "2", "2", "4" },
            new[] { l.n_Card_pre, l.r_Card_pre, l.n_Card_current, l.r_Card_current }.Select(Program.CardText));
    }

    [Fact] // Holiday: after the ad, satisfaction is 100, a holiday comment names the top card and the day advances.
    public void Holiday_fills_satisfaction()
    {
        var s = Started();
        Lay(s, (0, 0, 1001), (1, 0, 1003));
        Do(s, "up", "tap holiday");
        Assert.Equal("100%", s.game.text_satisfactionValue.text);
        Assert.True(Shows(s, CommentType.holiday) && (Comment(s).Contains("小猫") || Comment(s).Contains("喵")), Comment(s));
        Assert.Equal("1年1月3天", s.game.text_calendarData.text);
        Assert.Equal(2, Saved().operationCount);
    }

    [Fact] // Bankruptcy: a rebuild comment names the old top card, the board starts over with two cards and the day advances.
    public void Bankruptcy_restarts_the_board()
    {
        var s = Started();
        Lay(s, (0, 0, 1005), (1, 0, 1002), (2, 0, 1003));
        Do(s, "tap bankruptcy");
        Assert.Equal(new[] { "2小鸡", "2小鸡" }, s.board.GetAllNumberCards().Select(Program.CardText));
        Assert.True(Shows(s, CommentType.rebuild) && (Comment(s).Contains("小羊") || Comment(s).Contains("咩")));
        Assert.Equal("1年1月2天", s.game.text_calendarData.text);
    }

    [Fact] // Weed-out: costs 60 and clears cards up to rank + 1; off when unaffordable or nothing to clear.
    public void Weed_out_clears_low_cards()
    {
        var s = Started();
        var b = s.game.btn_weedout;
        Lay(s, (0, 0, 1001), (1, 0, 1002), (2, 0, 1003), (3, 0, 1005));
        Assert.False(b.interactable);
        Do(s, "tap holiday");
        Assert.True(b.interactable);
        Do(s, "tap weedout");
        Assert.Equal(new[] { ".", ".", "8小猫", "32小羊" }, Enumerable.Range(0, 4).Select(x => At(s, x, 0)));
        Assert.Equal("40%", s.game.text_satisfactionValue.text);
        Assert.True(Shows(s, CommentType.lowout));
        Do(s, "tap holiday");
        Assert.False(b.interactable);
    }

    [Fact] // Cut: costs 30; the tapped card leaves with a cut comment; off with fewer than two cards.
    public void Cut_removes_the_tapped_card()
    {
        var s = Started();
        Lay(s, (0, 0, 1001), (1, 0, 1003));
        Do(s, "tap holiday", "tap cut");
        Assert.True(s.cutButton.isCutting);
        Do(s, "tap 1 0");
        Assert.False(s.cutButton.isCutting);
        Assert.Equal(".", At(s, 1, 0));
        Assert.Equal("70%", s.game.text_satisfactionValue.text);
        Assert.True(Shows(s, CommentType.cut) && (Comment(s).Contains("小猫") || Comment(s).Contains("喵")));
        Assert.False(s.game.btn_cut.interactable);
    }

    [Fact] // Undo: costs 10 and restores the board from before the last swipe, with a comment; only once.
    public void Undo_restores_the_board_before_the_swipe()
    {
        var s = Started();
        var b = s.game.btn_undo;
        Lay(s, (0, 0, 1001), (0, 1, 1001), (3, 3, 1002));
        var before = s.board.convertedCardArray;
        Assert.False(b.interactable);
        Do(s, "down");
        Assert.True(b.interactable);
        Do(s, "tap undo");
        Assert.Equal(before, s.board.convertedCardArray);
        Assert.Equal("41%", s.game.text_satisfactionValue.text);
        Assert.True(Shows(s, CommentType.undo));
        Assert.False(b.interactable);
    }

    [Fact] // Card-up: costs 20, needs eight number cards, and doubles one random card with a comment.
    public void Card_up_doubles_one_card()
    {
        var s = Started();
        var b = s.game.btn_randomUp;
        var cells = Enumerable.Range(0, 8).Select(i => (i % 4, i / 4, 1001 + i)).ToArray();
        Lay(s, cells[..7]);
        Assert.False(b.interactable);
        Lay(s, cells);
        Assert.True(b.interactable);
        Do(s, "tap cardup");
        var cards = s.board.GetAllNumberCards();
        Assert.Equal(37, cards.Sum(c => c.mValue));
        Assert.All(cards, c => Assert.Equal(NumberCard.GetValueString(c.mValue), c.showBoard.valueString));
        Assert.Equal("30%", s.game.text_satisfactionValue.text);
        Assert.True(Shows(s, CommentType.cardup));
    }

    [Fact] // Handbook: a new best card unlocks its cell once the strip has scrolled to it; prev and next scroll.
    public void Handbook_unlocks_new_best_and_scrolls()
    {
        var s = Started();
        var h = s.handBook;
        Lay(s, (0, 0, 1002), (1, 0, 1002));
        Program.Command(s, "left");
        Engine.Step();
        Assert.False(h.handBookCells[2].isUnlocked);
        Program.Settle(s);
        Assert.True(h.handBookCells[2].isUnlocked);
        Assert.Equal("小猫", h.handBookCells[2].text_name.text);
        Assert.Equal(1, h.currentIndex);
        Do(s, "tap next");
        Assert.Equal(2, h.currentIndex);
        Do(s, "tap prev", "tap prev", "tap prev");
        Assert.Equal(0, h.currentIndex);
    }

    [Fact] // Mode change: the board turns to the mode's cards, classic mode drops plain number cards, company mode staff cards again; a cut after a switch goes through.
    public void Mode_change_switches_the_dropped_cards()
    {
        var s = Started();
        Do(s, "mode 1");
        Assert.Equal(2, s.board.GetAllNumberCards().Count(c => c.GetType() == typeof(NumberCard)));
        Lay(s, (0, 0, 1001));
        Do(s, "up");
        Assert.Equal(2, s.board.GetAllNumberCards().Count(c => c.GetType() == typeof(NumberCard)));
        Assert.Equal("2", At(s, 0, 3));
        Assert.Equal(GameModel.ClassicMode, Saved().gameModel);
        Do(s, "mode 0", "tap holiday");
        Assert.Equal(2, Count<BigBossNumberCard>(s));
        var day = s.game.gameData.operationCount;
        Do(s, "tap cut", "tap 0 3");
        Assert.Equal(".", At(s, 0, 3));
        Assert.Equal(day + 1, s.game.gameData.operationCount);
        Assert.True(Shows(s, CommentType.cut));
        Lay(s, (0, 0, 1001));
        Do(s, "up");
        Assert.Equal(2, Count<BigBossNumberCard>(s));
        Assert.Equal("公司模式", s.game.slt_gameModel.text_value.text);
    }

    [Fact] // Reports: unlock, first quarter, quarter, first year and year comments on their days; the bad-mood comment once.
    public void Reports_come_on_their_days()
    {
        var s = Started();
        Lay(s, (0, 0, 1001), (1, 0, 1001));
        Do(s, "left");
        Assert.True(Shows(s, CommentType.unlock) && (Comment(s).Contains("小鸭") || Comment(s).Contains("嘎嘎")));
        foreach (var (day, type) in new[] { (90, CommentType.firstSeason), (180, CommentType.season), (360, CommentType.firstYear), (720, CommentType.year) })
        {
            s.game.gameData.operationCount = day - 1;
            Lay(s, (0, 0, 1001));
            Do(s, "up");
            Assert.True(Shows(s, type), day + ": " + Comment(s));
            if (day % 180 == 0 && day != 360) Assert.Contains("%", Comment(s));
        }
        s.game.satisfaction = 30;
        Lay(s, (0, 0, 1001));
        Do(s, "up");
        Assert.True(Shows(s, CommentType.depart));
        s.comments.text_comment.text = "";
        Lay(s, (0, 0, 1001));
        Do(s, "up");
        Assert.Equal("", Comment(s));
    }

    [Fact] // Audio: music on start, a melody note per tap, the next melody after one ends, preview on and off, button effects.
    public void Audio_follows_taps()
    {
        var s = Company();
        var a = s.audio;
        Assert.Equal("bgm_office", a.audio_bgm.clip.name);
        Assert.True(a.audio_bgm.isPlaying);
        var piano = s.melodies[0].audioSource;
        Do(s, "tap start", "tap 0 0");
        Assert.Equal(1f, piano.pitch);
        Do(s, "tap 0 0");
        Assert.Equal(Mathf.Pow(2, 7 / 12f), piano.pitch, 4);
        for (int i = 3; i < 14; i++) Do(s, "tap 0 0");
        Assert.Equal(1, a.currentMidiMusicIndex);
        Do(s, "tap music");
        Assert.True(s.melodies[1].isTimePlaying);
        Do(s, "tap music");
        Assert.False(s.melodies[1].isTimePlaying);
        Do(s, "tap holiday");
        Assert.Equal("click", a.audio_effct.clip.name);
        Do(s, "tap cut");
        Assert.Equal("cut", a.audio_effct.clip.name);
        Assert.True(a.audio_effct.isPlaying);
    }
}
