namespace UnityEngine
{
    public class RectOffset
    {
        public int top { get; set; }
    }
}
