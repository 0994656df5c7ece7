namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }
    }
}
