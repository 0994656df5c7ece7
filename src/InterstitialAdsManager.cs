/*
 * Full-screen adverts between menus. A page that may lead to an advert (the events page) asks for
 * one, and the advert is loaded; the landing page then tries to show it, when one is ready and no
 * dialog is up. Adverts run only where the age gate allows them (Lorsalio.Ads starts after it).
 * Without an advert, the landing page may bring the daily VIP offer.
 */
using SonicDash.UI;

public class InterstitialAdsManager : MonoSingleton<InterstitialAdsManager>
{
    private bool m_adRequested;

    public void RequestAdFromEventsPage()
    {
        m_adRequested = true;
        Lorsalio.Ads.Cache();
    }

    public void TryShowDialogs()
    {
        if (m_adRequested && DialogSystem.Instance.Empty && Lorsalio.Ads.ShowRewardedVideo())
        {
            m_adRequested = false;
        }
        else
        {
            MonoSingleton<SonicDash.Vip.DailyVipUpsellManager>.Instance.TryShowVipUpsell();
        }
    }
}
