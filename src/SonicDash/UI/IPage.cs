/*
 * What every page of the page system offers, whichever system (menu, dialog or overlay) shows it.
 */
namespace SonicDash.UI
{
    public interface IPage
    {
        string Identifier { get; }

        void Show(object parameters);

        void Hide();

        void Close();
    }
}
