/*
 * Mutable pair; the empty constructor leaves both values at their type defaults.
 */
namespace SonicDash.Utils
{
    public class Pair<T, U>
    {
        public Pair()
        {
        }
 
        public Pair(T first, U second)
        {
            this.First = first;
            this.Second = second;
        }
 
        public T First { get; set; }
        public U Second { get; set; }
    };
}
