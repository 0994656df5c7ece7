/*
 * The game server's reply status codes.
 */
namespace CTNetTypes
{
    public enum CTNetErrors
    {
        success = 0,
    }
}
