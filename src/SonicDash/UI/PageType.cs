/*
 * Three page kinds; Menu comes first, so the default value 0 is Menu.
 */
namespace SonicDash.UI
{
    public enum PageType
    {
        Menu,
        Dialog,
        Overlay,
    }
}
