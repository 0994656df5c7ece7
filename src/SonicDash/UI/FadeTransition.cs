/*
 * The shared fade used by menu, dialog and overlay pages: the page's alpha runs from 0 to 1 on the
 * way in and back to 0 on the way out, in real time so that it also runs while the game is paused.
 */
using System.Collections;
using UnityEngine;

namespace SonicDash.UI
{
    public class FadeTransition : GuiPageTransition
    {
        private const float k_fadeTime = 0.2f;

        public static readonly FadeTransition Instance = new FadeTransition();

        private FadeTransition() { }

        public override IEnumerator TransitionIn(GuiPage page)
        {
            return Fade(page, 0.0f, 1.0f);
        }

        public override IEnumerator TransitionOut(GuiPage page)
        {
            return Fade(page, 1.0f, 0.0f);
        }

        private IEnumerator Fade(GuiPage page, float from, float to)
        {
            float start = Time.realtimeSinceStartup;
            float t = 0.0f;
            while (t < 1.0f)
            {
                t = Mathf.Clamp01((Time.realtimeSinceStartup - start) / k_fadeTime);
                page.Alpha = Mathf.Lerp(from, to, t);
                yield return null;
            }
        }
    }
}
