/*
 * Declares RankCompeitor, a class with no members.
 */
using DG.Tweening;
using EvlaLio.UIEngine;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace EvlaLio.Games.YI2048
{
    public class RankCompeitor
    {
    }
}
