/*
 * A transition that brings a page in or takes it out. The page runs it as a coroutine and
 * completes its show or hide when it ends.
 */
using System.Collections;

namespace SonicDash.UI
{
    public abstract class GuiPageTransition
    {
        public abstract IEnumerator TransitionIn(GuiPage page);

        public abstract IEnumerator TransitionOut(GuiPage page);
    }
}
