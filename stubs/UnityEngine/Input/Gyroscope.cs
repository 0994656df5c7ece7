// Engine stand-in: Gyroscope, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }
    }
}
