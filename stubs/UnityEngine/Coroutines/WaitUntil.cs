// Engine stand-in: WaitUntil, a plain state holder or declaration the game's scripts use.
using System;

namespace UnityEngine
{
    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_predicate(); }
        }
    }
}
