/*
 * The development build's status bar link: the gameplay HUD registers itself here, as the HUD whose
 * debug strings (section, speed, running time, difficulty) the status bar shows.
 */
namespace SonicDash.UI.Content
{
    public static class DebugStatusBar
    {
        public static GameplayHud s_gameplayHUD;
    }
}
