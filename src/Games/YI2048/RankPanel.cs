/*
 * Declares RankPanel, a MonoBehaviour with no members.
 */
using EvlaLio.UIEngine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace EvlaLio.Games.YI2048
{
    public class RankPanel : MonoBehaviour
    {

    }

}
