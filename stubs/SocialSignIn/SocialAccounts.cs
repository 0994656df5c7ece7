/*
 * Stands in for the social sign-in services (Facebook, Game Center / Google Play Games), each
 * network named as the game names it. Every network is signed out until a test or the host
 * makes an account available and signs it in; the game's own sign-in request signs in the
 * account available, if any. Achievements reported are kept.
 */
using System;
using System.Collections.Generic;

namespace SocialSignIn
{
    public static class SocialAccounts
    {
        private static readonly Dictionary<string, SocialAccount> s_available = new Dictionary<string, SocialAccount>();
        private static readonly Dictionary<string, SocialAccount> s_signedIn = new Dictionary<string, SocialAccount>();

        public static readonly Dictionary<string, float> Achievements = new Dictionary<string, float>();

        public static event Action<string> SignedIn;
        public static event Action<string> SignedOut;

        public static void MakeAvailable(string network, SocialAccount account)
        {
            s_available[network] = account;
        }

        public static SocialAccount User(string network)
        {
            SocialAccount account;
            return s_signedIn.TryGetValue(network, out account) ? account : null;
        }

        public static bool SignIn(string network)
        {
            SocialAccount account;
            if (!s_available.TryGetValue(network, out account))
            {
                return false;
            }
            s_signedIn[network] = account;
            SignedIn?.Invoke(network);
            return true;
        }

        public static void SignOut(string network)
        {
            if (s_signedIn.Remove(network))
            {
                SignedOut?.Invoke(network);
            }
        }

        public static void ReportAchievement(string id, float progress)
        {
            Achievements[id] = progress;
        }
    }
}
