/*
 * Shared helpers for the tests: each scene is built on a reset engine with its own prefs file and
 * a seeded random state, then settled before use. Commands, board layouts and reads of cards,
 * comments and the saved game all go through the scene that the builders return. Every test shares
 * the static engine and prefs state, so parallel test runs are turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EvlaLio.Games.YI2048;
using EvlaLio.SubGames.Sub2048;
using IpLocationStandIn;
using UnityEngine;
using Xunit;
using YI2048Example;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    /// <summary>
    /// One local IP range maps to a single region code; the service is started once and its url is
    /// handed to every YI2048 scene.
    /// </summary>
    static readonly IpLocationService ip = new IpLocationService(new[] { ("127.0.0.0", "127.255.255.255", 330100) });
    static readonly string url = ip.Start();

    public static string Prefs() => Path.Combine(Path.GetTempPath(), "yi2048-" + Guid.NewGuid().ToString("N"), "prefs.json");

    public static Scene Company(string prefs = null, int seed = 7)
    {
        Fresh(prefs, seed);
        return Settled(Scene.BuildYI2048(url));
    }

    public static Scene Started(int seed = 7)
    {
        var s = Company(null, seed);
        // Only the first card kind keeps any weight, so drops are plain staff cards until a test
        // changes the weights.
        s.game.cardManager.cardWeights = new() { 1, 0, 0 };
        return Do(s, "tap start");
    }

    public static Scene Bare(int seed = 7)
    {
        Fresh(null, seed);
        return Settled(Scene.BuildSub2048());
    }

    static void Fresh(string prefs, int seed)
    {
        Engine.Reset();
        // A null path makes a fresh temp file, so the game starts with no save; passing one path
        // twice lets the second scene load the first's save.
        PlayerPrefs.filePath = prefs ?? Prefs();
        UnityEngine.Random.InitState(seed);
    }

    static Scene Settled(Scene s)
    {
        Program.Settle(s);
        return s;
    }

    /// <summary>
    /// Each command settles before the next runs; tests that want unsettled input call
    /// Program.Command directly.
    /// </summary>
    public static Scene Do(Scene s, params string[] commands)
    {
        foreach (var c in commands)
        {
            Program.Command(s, c);
            Program.Settle(s);
        }
        return s;
    }

    /// <summary>Lays the board from (x, y, code) cells, code = (card_pres index + 1) * 1000 + value.</summary>
    public static void Lay(Scene s, params (int x, int y, int code)[] cells)
    {
        var a = Enumerable.Range(0, 4).Select(_ => new int[4]).ToArray();
        // Cells not listed stay 0, meaning empty; for example (1, 0, 1002) is card_pres index 0
        // with value 2, shown as "4小鸭".
        foreach (var c in cells) a[c.x][c.y] = c.code;
        s.board.RemapByConvertedCardArray(a);
        Program.Settle(s);
    }

    public static string At(Scene s, int x, int y) => Program.CardText(s.board.CardArray[x][y]);

    /// <summary>
    /// The `c &amp;&amp;` check uses Unity's object truth test, so empty or destroyed cells are
    /// skipped.
    /// </summary>
    public static int Count<T>(Scene s) => s.board.CardArray.SelectMany(c => c).Count(c => c && c is T);

    public static string Comment(Scene s) => s.comments.text_comment.text;

    /// <summary>True when the shown comment is one of the type's lines with every [key] replaced.</summary>
    public static bool Shows(Scene s, CommentType type, int sign = -1) =>
        !Comment(s).Contains('[') && s.comments.commentsDic[type].Any(c => (sign < 0 || c.type4 == sign) &&
            Regex.IsMatch(Comment(s), "^" + Regex.Replace(Regex.Escape(c.text), @"\\\[[^\]]*]", ".*") + "$"));

    public static GameData Saved() =>
        EvlaLio.DB.ExtendFun.DeserializeObject<GameData>(PlayerPrefs.GetString(GameManager.LastGameDataKey));
}
