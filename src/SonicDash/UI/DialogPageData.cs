/*
 * The base of the data handed to a dialog page when it is shown (DialogSystem.ShowPage and friends
 * pass it on to the page's Show).
 */
namespace SonicDash.UI
{
    public class DialogPageData
    {
    }
}
