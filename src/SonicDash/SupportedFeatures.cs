/*
 * Features that only some classes of device support: adverts, the detailed UI effects and the
 * skybox are left out on the weakest devices.
 */
namespace SonicDash
{
    public static class SupportedFeatures
    {
        public enum FeatureType
        {
            Ads,
            DetailedUI,
            SkyboxEnabled,
        }

        public static bool IsFeatureSupported(FeatureType feature)
        {
            SupportedDevices.Type device = SupportedDevices.getCurrentDeviceType();
            switch (feature)
            {
                case FeatureType.Ads:
                    return true;
                default:
                    return device != SupportedDevices.Type.AndroidUltraLo && device != SupportedDevices.Type.iPhone4;
            }
        }
    }
}
