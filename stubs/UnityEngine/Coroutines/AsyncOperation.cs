// Engine stand-in: AsyncOperation, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }
}
