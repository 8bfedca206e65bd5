using System;
using System.Collections.Generic;
using System.Linq;
using EvlaLio;
using EvlaLio.ExpAPI;
using EvlaLio.FactorySystem;
using EvlaLio.Games.YI2048;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using YI2048Example;
using static Play;
using T = EvlaLio.QuickEventTrigger.TriggerType;

public class Parts
{
    [Fact] // QuickEventTrigger: every configured event fires on its lifecycle, physics or pointer callback.
    public void Quick_event_trigger_fires_each_event()
    {
        Engine.Reset();
        var fired = new List<T>();
        QuickEventTrigger q = null;
        Engine.LoadScene(() =>
        {
            var go = new GameObject("Quick");
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(100, 100);
            go.AddComponent<Image>();
            q = go.AddComponent<QuickEventTrigger>();
            q.events = Enum.GetValues<T>().Select(t =>
            {
                var e = new QuickEventTrigger.SimpleEvent { type = t, evt_onTriggered = new UnityEvent() };
                e.evt_onTriggered.AddListener(() => fired.Add(t));
                return e;
            }).ToList();
        });
        Engine.Step();
        q.gameObject.SetActive(false);
        q.gameObject.SetActive(true);
        foreach (var m in new[] { "OnTriggerEnter", "OnTriggerExit", "OnTriggerStay", "OnCollisionEnter", "OnCollisionExit", "OnCollisionStay" })
            typeof(QuickEventTrigger).GetMethod(m, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(q, new object[] { null });
        Engine.Tap(new Vector2(100, 100));
        UnityEngine.Object.Destroy(q.gameObject);
        Engine.Step();
        Assert.Equal(new[] { T.OnAwake, T.OnEnable, T.OnStart, T.OnDisable, T.OnEnable, T.OnTriggerEnter, T.OnTriggerExit, T.OnTriggerStay,
                T.OnCollisionEnter, T.OnCollisionExit, T.OnCollisionStay, T.OnPointerEnter, T.OnPointerDown, T.OnPointerUp, T.OnPointerClick,
                T.OnPointerExit, T.OnClickAnyWhere, T.OnDisable, T.OnDestroy },
            fired.Where(t => t != T.OnUpdata));
        Assert.Equal(4, fired.Count(t => t == T.OnUpdata));
    }

    [Fact] // EILevelHandler: level and experience within it from a total; the smoothed total reaches it after the tween.
    public void Level_handler_splits_total_experience()
    {
        Engine.Reset();
        var h = new EILevelHandler { basicExp = 800, addedExp = 1000 };
        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, new[] { 0, 799, 800, 2599, 2600 }.Select(h.GetLevelFromExp));
        h.SetExp(1000);
        Assert.Equal(2, h.currentLevel);
        Assert.Equal(200, h.currentExp);
        Assert.Equal(new Vector2Int(800, 2600), h.currentLevelRange);
        Assert.Equal(0, h.sumExp_Smooth);
        for (int i = 0; i < 20; i++) Engine.Step();
        Assert.Equal(1000, h.sumExp_Smooth);
        Assert.Equal(200f / 1800, h.currentExp_nomalized_smooth, 4);
    }

    class Source : IFactoryNode
    {
        public List<FactoryNodeInterface> inputs => null;
        public FactoryNodeInterface output { get; } = new FactoryNodeInterface();
        public FactoryNodeInterface store => null;
        public bool canWork => true;
    }

    static ItemDatas Items(string item) => new ItemDatas { items = { item } };

    [Fact] // Store: while its input node holds items it adds them to its slot, then again every 3 seconds; an empty store starts too.
    public void Store_takes_input_items_every_three_seconds()
    {
        Engine.Reset();
        var src = new Source();
        var feed = new Source();
        src.output.itemDatas = Items("a");
        feed.output.itemDatas = Items("x");
        Store store = null, empty = null;
        Engine.LoadScene(() =>
        {
            store = new GameObject("Store").AddComponent<Store>();
            store._store = new FactoryNodeInterface { itemDatas = Items("seed") };
            store.InputNode = src;
            empty = new GameObject("Empty").AddComponent<Store>();
            empty._store = new FactoryNodeInterface();
            empty.InputNode = feed;
        });
        Engine.Step();
        Assert.Equal(new[] { "seed", "a" }, store._store.itemDatas.items);
        Assert.False(src.output.itemDatas);
        Assert.Equal(new[] { "x" }, empty._store.itemDatas.items);
        Assert.False(feed.output.itemDatas);
        src.output.itemDatas = Items("b");
        while (Time.time < 2.9f) Engine.Step();
        Assert.Equal(new[] { "seed", "a" }, store._store.itemDatas.items);
        while (Time.time < 3.1f) Engine.Step();
        Assert.Equal(new[] { "seed", "a", "b" }, store._store.itemDatas.items);
    }

    [Fact] // Card data wraps round by value: staff cards and handbook cells past the staff list start it again.
    public void Card_data_wraps_round_the_staff_list()
    {
        var s = Started();
        Lay(s, (0, 0, 1012), (1, 0, 1013), (2, 0, 2014));
        Assert.Equal(new[] { "4096巨龙", "8192小鸡", "16k小鸭" }, new[] { At(s, 0, 0), At(s, 1, 0), At(s, 2, 0) });
        s.handBook.SetUnlockValueWithoutNotify(14);
        Program.Settle(s);
        var cells = s.handBook.handBookCells;
        Assert.Equal(15, cells.Count);
        Assert.Equal(new[] { "巨龙", "小鸡", "小鸭", "???" }, cells.Skip(11).Select(c => c.text_name.text));
        Assert.Equal(new[] { "p12", "p13", "p14" }, cells.Skip(11).Take(3).Select(c => c.text_level.text));
    }

    [Fact] // Turn names: the scene's named turns, then counted ones (A轮, B轮 ... AA轮); stars follow the growing turns.
    public void Turn_names_past_the_named_ones_are_counted()
    {
        var s = Started();
        var g = s.game;
        Assert.Equal(new[] { "种子轮", "Pre-A轮", "A轮", "B轮", "Z轮", "AA轮" }, new[] { 0, 2, 3, 4, 28, 29 }.Select(g.GetTurnNameByTurnIndex));
        g.level = 7;
        g.RefreshStar();
        Assert.Equal("A轮", g.text_trunName.text);
        Assert.Equal(new[] { true, false, false, false }, g.starGrid.stars.Select(x => x.high.activeSelf));
    }

    [Fact] // Number value strings: whole up to 8192, then k, m, b, t and letter suffixes past t.
    public void Value_strings_take_suffixes()
    {
        Assert.Equal(new[] { "2", "8192", "16k", "512k", "1m", "8m", "1b", "1t", "512t", "1aa", "2ab" },
            new[] { 1, 13, 14, 19, 20, 23, 30, 40, 49, 50, 61 }.Select(v => NumberCard.GetValueString(v)));
    }

    [Fact] // Market value text: value × 10^unit in four-digit Chinese units, four significant digits, truncated.
    public void Market_value_text_uses_chinese_units()
    {
        string Text(int value, int unit) => new SuperNumber { value = value, unit = unit }.ToString();
        Assert.Equal(new[] { "0", "9999", "1.638万", "5亿", "1.234亿", "1兆", "12.34兆" },
            new[] { Text(0, 0), Text(9999, 0), Text(16384, 0), Text(5, 8), Text(123456789, 0), Text(1, 12), Text(1234, 10) });
        var s = Started();
        Lay(s, (0, 0, 1014));
        Assert.Equal("1.638万", s.game.text_marketValue.text);
    }

    [Fact] // Market values behind the report ratios: equal magnitudes in other units compare equal; a sum takes the larger unit.
    public void Super_numbers_compare_and_add_across_units()
    {
        SuperNumber N(int value, int unit) => new SuperNumber { value = value, unit = unit };
        Assert.Equal(new[] { 0, 0, 1, -1 }, new[] { N(10, 0).CompareTo(N(1, 1)), N(1, 1).CompareTo(N(10, 0)), N(3, 2).CompareTo(N(25, 1)), N(25, 1).CompareTo(N(3, 2)) });
        var sum = N(5, 0) + N(3, 10);
        Assert.Equal((3, 10), (sum.value, sum.unit));
        sum = N(5, 2) + N(3, 1);
        Assert.Equal((5, 2), (sum.value, sum.unit));
    }

    [Fact] // A comment is shown with every [key] replaced and its picture; no comment leaves the last one.
    public void Comment_shows_with_keys_replaced()
    {
        var s = Company();
        var c = s.comments;
        var pic = new Sprite();
        c.ShowComment(new CommentDataReceive { text = "[a]和[a]在[b]" }, new Dictionary<string, string> { ["[a]"] = "小鸡", ["[b]"] = "杭州" }, pic);
        Assert.Equal("小鸡和小鸡在杭州", c.text_comment.text);
        Assert.Same(pic, c.img_comment.sprite);
        c.ShowComment(null, new Dictionary<string, string>(), null);
        Assert.Equal("小鸡和小鸡在杭州", c.text_comment.text);
        Assert.Equal(Enum.GetValues<CommentType>().Length, c.commentsDic.Count);
    }

    [Fact] // Company name and place come from their codes; unknown codes give empty place names.
    public void Company_name_reads_its_codes()
    {
        Company();
        var n = new CompanyName { mName = "青山科技", province = 33, city = 2 };
        Assert.Equal(new[] { "浙江省", "宁波市", "宁波市青山科技有限公司" }, new[] { n.string_pv, n.string_ct, n.ToString() });
        n.city = 99;
        Assert.Equal(new[] { "浙江省", "", "青山科技有限公司" }, new[] { n.string_pv, n.string_ct, n.ToString() });
        n.province = 99;
        Assert.Equal("", n.string_pv);
    }
}
