/*
 * The game's side of the ads: MoPub rewarded videos on the ad units the server hands out (phone
 * or tablet by screen shape). Ads start after the age gate (Initialise) and Cache loads the next
 * one. The SDK's reports, and the native ad callbacks through AlleLorController, tell of an ad
 * on and off screen ("AdActive"/"AdInactive") and of a rewarded video watched to the end
 * ("AdIncentivisedVideoComplete").
 */
using UnityEngine;

namespace Lorsalio
{
    public static class Ads
    {
        private const float TabletMaxAspect = 1.5f;

        private static string s_phoneAdUnit;
        private static string s_tabletAdUnit;

        public static bool Initialised { get; private set; }

        private static string AdUnit
        {
            get
            {
                float aspect = (float)Mathf.Max(Screen.width, Screen.height) / Mathf.Max(1, Mathf.Min(Screen.width, Screen.height));
                bool tablet = aspect < TabletMaxAspect;
                return tablet ? s_tabletAdUnit : s_phoneAdUnit;
            }
        }

        public static void Initialise()
        {
            if (Initialised)
            {
                return;
            }
            Initialised = true;
            MoPub.InitializeSdk(AdUnit);
            MoPub.OnRewardedVideoClosedEvent += OnRewardedVideoClosed;
            Cache();
        }

        public static void ChangeAddUnits(string phoneAdUnit, string tabletAdUnit)
        {
            s_phoneAdUnit = phoneAdUnit;
            s_tabletAdUnit = tabletAdUnit;
            Cache();
        }

        public static void Cache()
        {
            if (Initialised && !MoPub.HasRewardedVideo(AdUnit))
            {
                MoPub.RequestRewardedVideo(AdUnit);
            }
        }

        public static bool IsRewardedReady()
        {
            return Initialised && MoPub.HasRewardedVideo(AdUnit);
        }

        public static bool ShowRewardedVideo()
        {
            if (!IsRewardedReady())
            {
                return false;
            }
            AdActive("MoPub");
            MoPub.ShowRewardedVideo(AdUnit);
            return true;
        }

        public static void AdActive(string adProvider)
        {
            HLEventDispatch.GenerateEvent("AdActive", adProvider);
        }

        public static void AdInactive(string adProvider)
        {
            HLEventDispatch.GenerateEvent("AdInactive", adProvider);
            Cache();
        }

        public static void AdIncentivisedVideoComplete(string adProvider)
        {
            HLEventDispatch.GenerateEvent("AdIncentivisedVideoComplete", adProvider);
        }

        public static void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                Cache();
            }
        }

        public static void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                Cache();
            }
        }

        public static void OnApplicationQuit()
        {
            if (Initialised)
            {
                MoPub.OnRewardedVideoClosedEvent -= OnRewardedVideoClosed;
                Initialised = false;
            }
        }

        private static void OnRewardedVideoClosed(string adUnitId, bool watchedToEnd)
        {
            if (watchedToEnd)
            {
                AdIncentivisedVideoComplete("MoPub");
            }
            AdInactive("MoPub");
        }
    }
}
