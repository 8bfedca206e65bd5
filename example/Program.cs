using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvlaLio.Games.YI2048;
using EvlaLio.SubGames.Sub2048;
using IpLocationStandIn;
using TMPro;
using UnityEngine;

namespace YI2048Example
{
    /// <summary>
    /// Does Unity's part: loads the scene, steps the frames, turns typed commands into the input
    /// Unity would deliver and prints what the screen shows.
    /// </summary>
    public static class Program
    {
        const string Help = "commands: up | down | left | right | tap <button> | tap <x> <y> | name <text> | province <name> | city <name> | mode <0|1> | show | help | quit";

        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Engine.Reset();
            // IP定位服务的替身：本机地址都在杭州
            using var ipService = new IpLocationService(new[] { ("127.0.0.0", "127.255.255.255", 330100) });
            var url = ipService.Start();
            var bare = args.Length > 0 && args[0] == "sub2048";
            var scene = bare ? Scene.BuildSub2048() : Scene.BuildYI2048(url);
            Console.WriteLine(Help);
            Settle(scene);
            Console.Write(Screen(scene));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "quit" || line == "exit")
                {
                    break;
                }
                if (line.Length == 0)
                {
                    continue;
                }
                try
                {
                    if (!Command(scene, line))
                    {
                        Console.WriteLine(Help);
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                Settle(scene);
                Console.Write(Screen(scene));
            }
            return 0;
        }

        /// <summary>
        /// 把一条命令变成Unity会送来的输入
        /// </summary>
        public static bool Command(Scene scene, string line)
        {
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "up":
                case "down":
                case "left":
                case "right":
                    Swipe(scene, parts[0]);
                    return true;
                case "tap":
                    var xy = arg.Split(' ');
                    if (xy.Length == 2 && int.TryParse(xy[0], out var x) && int.TryParse(xy[1], out var y))
                    {
                        Engine.Tap(scene.board.GetSlot(x, y).position);
                    }
                    else if (scene.buttons.TryGetValue(arg, out var button))
                    {
                        Engine.Tap(button.transform.position);
                    }
                    else
                    {
                        Console.WriteLine("no button " + arg + ": " + string.Join(" ", scene.buttons.Keys));
                    }
                    return true;
                case "name":
                    scene.newGamePanel.text_companyName.text = arg;
                    return true;
                case "province":
                    Choose(scene.newGamePanel.drop_province, arg);
                    return true;
                case "city":
                    Choose(scene.newGamePanel.drop_city, arg);
                    return true;
                case "mode":
                    scene.game.slt_gameModel.value = int.Parse(arg);
                    return true;
                case "show":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 滑动手势，YI2048中由GameManager接收；单独的棋盘直接移动
        /// </summary>
        static void Swipe(Scene scene, string dir)
        {
            if (scene.game)
            {
                switch (dir)
                {
                    case "up": scene.game.Input_Up(); break;
                    case "down": scene.game.Input_Down(); break;
                    case "left": scene.game.Input_Left(); break;
                    default: scene.game.Input_Right(); break;
                }
                return;
            }
            var direction = (MoveDirection)Enum.Parse(typeof(MoveDirection), dir, true);
            if (!scene.board.isCardMoving && scene.board.GetCanMove(direction))
            {
                scene.board.MoveInput(direction, out _);
            }
        }

        static void Choose(TMP_Dropdown dropdown, string text)
        {
            var index = dropdown.options.FindIndex(o => o.text == text);
            if (index < 0)
            {
                Console.WriteLine("options: " + string.Join(" ", dropdown.options.Select(o => o.text)));
                return;
            }
            dropdown.value = index;
        }

        /// <summary>
        /// 逐帧运行，直到动画、等待和网络请求都结束
        /// </summary>
        public static void Settle(Scene scene)
        {
            Engine.Step();
            Engine.Step();
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while ((Engine.Busy || (scene.board.isCardMoving && !(scene.cutButton && scene.cutButton.isCutting)))
                   && DateTime.UtcNow < deadline)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(1);
            }
            // 回调之后再走一帧，让每帧刷新的文本跟上
            Engine.Step();
        }

        #region 屏幕
        public static string CardText(MergableCard card)
        {
            if (!card)
            {
                return ".";
            }
            switch (card)
            {
                case BigBossNumberCard boss:
                    return boss.showBoard.valueString + boss.showBoard.cardName;
                case NumberCard number:
                    return number.showBoard.valueString;
                default:
                    return card.GetType().Name.Substring(0, 1);
            }
        }

        public static string Screen(Scene scene)
        {
            var sb = new StringBuilder();
            var board = scene.board;
            var game = scene.game;
            sb.AppendLine("----");
            if (game)
            {
                sb.AppendLine(game.text_companyFullNames[0].text + " | 市值 " + game.text_marketValue.text + " | " + game.text_calendarData.text);
                var stars = new string(game.starGrid.stars.Select(s => s && s.high.activeSelf ? '★' : '☆').ToArray());
                sb.AppendLine(game.text_trunName.text + " " + stars + " | 满意度 " + game.text_satisfactionValue.text
                              + " | 经验 " + game.levelUpSystem.exp + "/" + game.levelUpSystem.levelUpNeedExp
                              + " | 模式 " + game.slt_gameModel.text_value.text);
            }
            else
            {
                sb.AppendLine("Sub2048 级别 " + board.level + " | 操作 " + board.operationCount);
            }
            for (int y = board.height - 1; y >= 0; y--)
            {
                var row = new List<string>();
                for (int x = 0; x < board.width; x++)
                {
                    row.Add(CardText(board.CardArray[x][y]).PadRight(6));
                }
                sb.AppendLine(y + " | " + string.Join(" ", row));
            }
            sb.AppendLine("    " + string.Join(" ", Enumerable.Range(0, board.width).Select(i => i.ToString().PadRight(6))));
            if (!game)
            {
                return sb.ToString();
            }
            sb.AppendLine("评论: " + scene.comments.text_comment.text);
            var cells = scene.handBook.handBookCells.Skip(scene.handBook.currentIndex).Take(4)
                .Select(c => "[" + c.text_level.text + " " + c.text_value.text + " " + c.text_name.text + "]");
            sb.AppendLine("图鉴: " + string.Join(" ", cells));
            var on = scene.buttons.Where(b => b.Value.gameObject.activeInHierarchy && b.Value.interactable).Select(b => b.Key);
            sb.AppendLine("按钮: " + string.Join(" ", on));
            if (scene.cutButton.isCutting)
            {
                sb.AppendLine(scene.cutButton.cuttingPanel.GetComponent<TMP_Text>().text + " (tap <x> <y>)");
            }
            if (scene.levelUpPanel.gameObject.activeSelf)
            {
                var panel = scene.levelUpPanel;
                sb.AppendLine("升级预览: " + panel.text_turnName_pre.text + " " + CardText(panel.n_Card_pre) + " " + CardText(panel.r_Card_pre)
                              + " -> " + panel.text_turnName.text + " " + CardText(panel.n_Card_current) + " " + CardText(panel.r_Card_current));
            }
            var panelNew = scene.newGamePanel;
            if (panelNew.gameObject.activeSelf)
            {
                sb.AppendLine("== 新游戏 ==");
                sb.AppendLine("公司名: " + panelNew.text_companyName.text + " | 省: " + panelNew.drop_province.captionText.text
                              + " | 市: " + panelNew.drop_city.captionText.text + " | 定位: " + panelNew.text_location.text);
                sb.AppendLine("全称: " + panelNew.text_fullName.text + " | 模式: " + (panelNew.gameModel == GameModel.CompanyMode ? "公司模式" : "经典模式"));
            }
            return sb.ToString();
        }
        #endregion
    }
}
