/*
 * The side a runner moves to when it changes lanes.
 */
namespace SonicDash.Common
{
    public enum MoveDirection
    {
        Left,
        Right
    }
}
