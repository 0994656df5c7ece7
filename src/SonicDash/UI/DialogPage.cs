/*
 * Dialog pages close through DialogSystem's current page, put their canvas on the camera tagged
 * "Dialog Camera" and transition with FadeTransition.
 */
using TinyHLFSM;

namespace SonicDash.UI
{
    public class DialogPage : GuiPage
    {
        public override void Close()
        {
            DialogSystem.Instance.CloseCurrentPage();
        }

        protected override string CameraTagForCanvas()
        {
            return "Dialog Camera";
        }

        protected override GuiPageTransition GetTransition()
        {
            return FadeTransition.Instance;
        }
    }
}
