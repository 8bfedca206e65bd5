/*
 * Four swipe directions; the board turns each into one grid step.
 */
namespace EvlaLio.SubGames.Sub2048
{
    /// <summary>
    /// 滑动方向
    /// </summary>
    public enum MoveDirection
    {
        Up,
        Down,
        Left,
        Right,
    }
}
