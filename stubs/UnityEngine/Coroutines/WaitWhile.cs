// Engine stand-in: WaitWhile, a plain state holder or declaration the game's scripts use.
using System;

namespace UnityEngine
{
    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return m_predicate(); }
        }
    }
}
