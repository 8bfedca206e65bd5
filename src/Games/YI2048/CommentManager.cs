using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// 评论类别
    /// </summary>
    public enum CommentType
    {
        SSR,
        SR,
        firstSeason,
        firstYear,
        season,
        year,
        unlock,
        cut,
        undo,
        lowout,
        rebuild,
        holiday,
        depart,
        cardup,
    }

    /// <summary>
    /// One comment line. type2, type3 and type4 narrow it within its type; each caller decides
    /// their meaning.
    /// </summary>
    [Serializable]
    public class CommentDataReceive
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public CommentType type;
        public int type2;
        public int type3;
        public int type4;
        /// <summary>
        /// 文本，[关键词] 在显示时替换
        /// </summary>
        public string text;
    }

    public static class CommentExtend
    {
        /// <summary>
        /// 按 type4 过滤
        /// </summary>
        public static List<CommentDataReceive> FilterBySign(this List<CommentDataReceive> list, int sign)
        {
            var right = new List<CommentDataReceive>();
            foreach (var item in list)
            {
                if (item.type4 == sign)
                {
                    right.Add(item);
                }
            }
            return right;
        }
    }

    /// <summary>
    /// Loads the staff comments from StreamingAssets/comments.json and shows one at a time with
    /// its keywords replaced.
    /// </summary>
    public class CommentManager : MonoBehaviour
    {
        public const string CommentFileName = "comments.json";

        /// <summary>
        /// 每个类别都有一个列表，可能为空
        /// </summary>
        public Dictionary<CommentType, List<CommentDataReceive>> commentsDic = new Dictionary<CommentType, List<CommentDataReceive>>();

        public Sprite sprite_pig, sprite_crow;
        public TMP_Text text_comment;
        public Image img_comment;

        private void Awake()
        {
            commentsDic = LoadComments(Path.Combine(Application.streamingAssetsPath, CommentFileName));
        }

        public static Dictionary<CommentType, List<CommentDataReceive>> LoadComments(string path)
        {
            var dic = new Dictionary<CommentType, List<CommentDataReceive>>();
            foreach (CommentType type in Enum.GetValues(typeof(CommentType)))
            {
                dic[type] = new List<CommentDataReceive>();
            }
            foreach (var item in JsonConvert.DeserializeObject<List<CommentDataReceive>>(File.ReadAllText(path)))
            {
                dic[item.type].Add(item);
            }
            return dic;
        }

        /// <summary>
        /// Shows the comment with every [key] of replacements replaced, and the sprite beside it.
        /// </summary>
        public void ShowComment(CommentDataReceive data, Dictionary<string, string> replacements, Sprite sprite)
        {
            if (data == null)
            {
                Debug.Log("没有符合条件的评论");
                return;
            }

            var text = data.text;
            foreach (var item in replacements)
            {
                text = text.Replace(item.Key, item.Value);
            }

            Debug.Log("评论: " + text);

            if (text_comment)
            {
                text_comment.text = text;
            }
            if (img_comment)
            {
                img_comment.sprite = sprite;
            }
        }
    }
}
