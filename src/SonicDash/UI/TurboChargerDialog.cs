/*
 * Shows the turbo charger dialog, runs one of two UnityEvents depending on whether an additional
 * turbo multiplier is already active, and marks the turbo charger FTUE phase complete on each
 * show. Every advert request through TriggerTurboChargeAd increases a counter that Close reports
 * to Telemetry.
 */
using Common.Utils;
using Prime31;
using SonicDash.FTUE;
using UnityEngine;
using UnityEngine.Events;
using SonicDash.Analytics;

namespace SonicDash.UI
{
    public class TurboChargerDialog : DialogPage
    {
        //-------------------------------------------------------------------------
        // Serialised Data Members
        //-------------------------------------------------------------------------

        [SerializeField] private UnityEvent m_onNoBoosterActive = null;    /// <summary>
                                                                           /// Unity event that play when there is no booster is active.
                                                                           /// </summary>
        [SerializeField] private UnityEvent m_onBoosterActive = null;    /// <summary>
                                                                         /// Unity event that play when a booster is active.
                                                                         /// </summary>
        //-------------------------------------------------------------------------
        // Member Data
        //-------------------------------------------------------------------------

        private int m_videosWatched = 0;
        
        //-------------------------------------------------------------------------
        // External Interface
        //-------------------------------------------------------------------------
        
        public override void Show(object parameters)
        {
            base.Show(parameters);

            // No additional multiplier invokes the no-booster event; an active one invokes the
            // booster event, so the dialog layout can differ between the two.
            if(false == MonoSingleton<Gameplay.TurboCharger>.Instance.HasTurboChargeAdditionalMultiplier())
            {
	            m_onNoBoosterActive.Invoke();
            }
            else
            {
	            m_onBoosterActive.Invoke();
            }
        
            FTUEManager.Instance.CompletePhase(FTUEManager.Phase.FTUE_TurboCharger, true);
        }

        public override void Close()
        {
            base.Close();

            // base.Close runs first, then the running advert count is sent.
            Telemetry.TurboChargerClosed(m_videosWatched);
        }

        public void TriggerTurboChargeAd()
        {
            MonoSingleton<Gameplay.TurboCharger>.Instance.WatchAdForTurboCharge();
            // Counted when the advert is requested through TurboCharger, not on any completion;
            // the count only ever increases here, so Close reports the running total.
            m_videosWatched++;
        }
    }
}
