/*
 * A dialog page about one event (an event advert or teaser): it keeps the event it was shown with,
 * for the dialog's buttons to act on.
 */
namespace SonicDash.UI.Content
{
    public class DialogContentController : DialogPage
    {
        public SonicDash.Events.Event CurrentEvent { get; private set; }

        public override void Show(object parameters)
        {
            base.Show(parameters);
            CurrentEvent = parameters as SonicDash.Events.Event;
        }
    }
}
