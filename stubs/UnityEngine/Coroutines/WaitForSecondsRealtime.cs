// Engine stand-in: WaitForSecondsRealtime, a plain state holder or declaration the game's scripts use.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_until;

        public WaitForSecondsRealtime(float time)
        {
            m_until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting
        {
            get { return Time.realtimeSinceStartup < m_until; }
        }
    }
}
