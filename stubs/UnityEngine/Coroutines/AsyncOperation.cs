namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress { get { return isDone ? 1.0f : 0.0f; } }
    }
}
