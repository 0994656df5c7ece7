using UnityEngine;

namespace AlleLor
{
	public class Utils
	{
		private const string c_utilsInterface = "com.dorbetor.sonicboomandroid.plugin.HLUtils";
		private const string c_gimsActivityInterface = "com.dorbetor.sonicboomandroid.plugin.ActivityGame";

		public static void Init()
		{	
			// Do nothing		
		}

        public static bool IsDeviceAdIdReady()
        {
            try
            {
		        AndroidJavaClass utilsClass = new AndroidJavaClass(c_utilsInterface);
		        return utilsClass.CallStatic<bool>("DeviceIdReady");
            }
            catch (AndroidJavaException)
            {
            }

            return false;
        }

		public static string GetDeviceAdId() 
		{
            try
            {
		        AndroidJavaClass utilsClass = new AndroidJavaClass(c_utilsInterface);
		        return utilsClass.CallStatic<string>("GetDeviceID");
            }
            catch (AndroidJavaException)
            {
            }

            return GetDeviceId();
		}

        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static string GetDeviceIdBackup()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
		
		//Please note that both of the following methods, GetDeviceLocale()
		//and GetDeviceLanguageCode, exist on both iOS and Android to allow
		//parity between the two.
		//
		//GetDeviceLanguageCode() returns an ISO 639-1 language code. This is
		//the root header of the current locale and should be used only to
		//poll for the device's current language code and NOT for poll for
		//the device's current locale. To poll for the device's current
		//locale, GetDeviceLocale() should be used instead.
		//
		//GetDeviceLocale() returns the full browser "locale" language code.
		//This is what most browsers' "accept-language" header will be
		//parameterised with. This is the string that should be used for
		//formatting dates, currency, etc. A typical locale string might
		//be en_AU.
		public static string GetDeviceLocale() 
		{
			try
			{
				AndroidJavaClass utilsClass = new AndroidJavaClass(c_utilsInterface);
				return utilsClass.CallStatic<string>("GetCurrentLocaleString");
			}
			catch (AndroidJavaException)
			{
			}
			return "en_US";
		}

		public static string GetDeviceLanguageCode() 
		{
			try
			{
				AndroidJavaClass utilsClass = new AndroidJavaClass(c_utilsInterface);
				return utilsClass.CallStatic<string>("GetCurrentLanguageCode");
			}
			catch (AndroidJavaException)
			{
			}
			return "en";
		}

		public static string GetDeviceOS()
		{
			return SystemInfo.operatingSystem;
		}

        public static string GetPushNotificationToken()
        {
            try
            {
		        AndroidJavaClass utilsClass = new AndroidJavaClass(c_gimsActivityInterface);
		        return utilsClass.CallStatic<string>("GetGCMToken");
            }
            catch (AndroidJavaException)
            {
            }
            return string.Empty;
        }
        public static bool IsPushNotificationTokenAvailable()
        {
            string token = GetPushNotificationToken();
            return (token.Length > 1);
        }

	    public static void OpenAppSettings()
	    {
	        // Not implemented. App info acces doesn't really give you much you can't access elsewhere on Android.
	    }

        public static bool AreNotificationsEnabled()
        {
            return true;
        }

        public static string GetClientCode()
        {
            return "0,0";
        }
    }
}
