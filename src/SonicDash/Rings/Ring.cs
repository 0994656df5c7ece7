/*
 * The kinds of ring a ring streak can hold.
 */
namespace SonicDash.Rings
{
    public static class Ring
    {
        public enum Type
        {
            Gold,
            Blue,
        }

        public const int TypeLength = 2;
    }
}
