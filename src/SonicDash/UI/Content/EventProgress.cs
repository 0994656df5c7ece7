/*
 * The progress bar of a progress, daily or global event: how far the progress (a global event's
 * is everyone's total) is towards the event's last progress reward. It shows the event of the events page when that page is there,
 * else the last event run or the active one. Refresh reads it again; the bar and label are bound
 * to ProgressValue and ProgressText.
 */
using SonicDash.Events;
using UnityEngine;

namespace SonicDash.UI.Content
{
    public class EventProgress : MonoBehaviour
    {
        [DefaultPropertyValue(0.5f)]
        public float ProgressValue { get; private set; }

        [DefaultPropertyValue("50/100")]
        public string ProgressText { get; private set; }

        private void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            SonicDash.Events.Event theEvent = EventInfo.Instance != null ? EventInfo.Event : null;
            if (theEvent == null)
            {
                theEvent = MonoSingleton<EventsController>.Instance.GetLastEventRun();
            }
            if (theEvent == null)
            {
                theEvent = MonoSingleton<EventsController>.Instance.LastActiveEvent;
            }
            if (theEvent == null || theEvent.GetNumProgressRewards() == 0)
            {
                ProgressValue = 0.0f;
                ProgressText = string.Empty;
                return;
            }

            int target = theEvent.GetProgressReward(theEvent.GetNumProgressRewards() - 1).Threshold;
            long progress = theEvent.EventClassification == EventDefinition.Classification.Global ? theEvent.GlobalProgress : theEvent.Progress;
            ProgressValue = target > 0 ? Mathf.Clamp01((float)progress / target) : 1.0f;
            ProgressText = string.Format("{0}/{1}", progress, target);
        }
    }
}
