/*
 * The visitable part of a mine the runner can knock out to hit the boss.
 */
using SonicDash.Utils;

namespace SonicDash.Boss
{
    public class BossInteractableMineController : BossMineController, Visitable
    {
        public void Accept(Visitor vistior)
        {
            vistior.Visit(this);
        }
    }
}
