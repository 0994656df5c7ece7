/*
 * The game's social layer over the platform sign-in services: Facebook, and Game Center (Google
 * Play Games on Android). It tells who is signed in, fetches their friends and reports
 * achievements. A sign-in raises "OnSocialLoginSuccess"(user) and "OnSocialLoginComplete", a
 * sign-out "OnSocialLogoutSuccess"(user), and friends fetched for every network signed in
 * "OnSocialGetFriends"(friends).
 */
using System.Collections.Generic;
using SocialSignIn;

/// <summary>
/// Keeps one cached user and one friends list per network in arrays indexed by the network's enum
/// value, filled from the SocialAccounts service and kept in step by the sign-in and sign-out
/// handlers subscribed in the static constructor. A network's friends list is null until
/// RequestFriendsList fills it, and signing in or out of that network sets it back to null, so it
/// must be requested again. The friends event waits until every signed-in network has a list, and
/// then carries all of them merged.
/// </summary>
public static class SLPluginSocial
{
    /// <summary>
    /// Sized by Max so that each real network has one slot; the slot for a network is found by
    /// casting it to int.
    /// </summary>
    private static readonly SLSocialUser[] s_users = new SLSocialUser[(int)SLSocialNetworkType.Max];
    private static readonly List<SLSocialUser>[] s_friends = new List<SLSocialUser>[(int)SLSocialNetworkType.Max];

    static SLPluginSocial()
    {
        // The service names networks by their enum member names, and Parse maps them back;
        // Enum.Parse throws ArgumentException for a name the enum lacks.
        SocialAccounts.SignedIn += network => OnSignedIn(Parse(network));
        SocialAccounts.SignedOut += network => OnSignedOut(Parse(network));
    }

    public static SLSocialUser Me
    {
        get
        {
            // Networks are checked in enum order, so when both are signed in the Facebook user is
            // returned.
            for (SLSocialNetworkType network = 0; network < SLSocialNetworkType.Max; network++)
            {
                if (LocalLoggedIn(network))
                {
                    return LocalUser(network);
                }
            }
            return null;
        }
    }

    public static bool LocalLoggedIn(SLSocialNetworkType network)
    {
        return SocialAccounts.User(network.ToString()) != null;
    }

    // The user signed in to the network; while signed out, a user without an id.
    public static SLSocialUser LocalUser(SLSocialNetworkType network)
    {
        SocialAccount account = SocialAccounts.User(network.ToString());
        string id = account != null ? account.Id : string.Empty;
        // The cached user is rebuilt only when the account id changes: a different account, or a
        // sign-out, where the id becomes empty and a user with id "" is built and then reused.
        if (s_users[(int)network] == null || s_users[(int)network].id != id)
        {
            s_users[(int)network] = ToUser(network, account);
        }
        return s_users[(int)network];
    }

    public static bool IsSocialLoggedIn()
    {
        return Me != null;
    }

    public static void InitialAutoLogin()
    {
        // Raises the sign-in events for each network that is already signed in when this is
        // called, just as a live sign-in would.
        for (SLSocialNetworkType network = 0; network < SLSocialNetworkType.Max; network++)
        {
            if (LocalLoggedIn(network))
            {
                OnSignedIn(network);
            }
        }
    }

    public static void RequestFriendsList(SLSocialNetworkType network)
    {
        SocialAccount account = SocialAccounts.User(network.ToString());
        if (account == null)
        {
            return;
        }
        // Replaces this network's list outright; the merged event waits until no signed-in network
        // still has a null list.
        s_friends[(int)network] = account.Friends.ConvertAll(friend => ToUser(network, friend));
        if (IsFriendsComplete())
        {
            HLEventDispatch.GenerateEvent("OnSocialGetFriends", Friends());
        }
    }

    public static bool IsFriendsComplete()
    {
        for (SLSocialNetworkType network = 0; network < SLSocialNetworkType.Max; network++)
        {
            // Signed-out networks do not hold completion back, so with no network signed in this
            // returns true.
            if (LocalLoggedIn(network) && s_friends[(int)network] == null)
            {
                return false;
            }
        }
        return true;
    }

    public static List<SLSocialUser> Friends()
    {
        var friends = new List<SLSocialUser>();
        for (SLSocialNetworkType network = 0; network < SLSocialNetworkType.Max; network++)
        {
            if (LocalLoggedIn(network) && s_friends[(int)network] != null)
            {
                friends.AddRange(s_friends[(int)network]);
            }
        }
        return friends;
    }

    public static void ReportAchievement(string achievementId, float progress)
    {
        if (LocalLoggedIn(SLSocialNetworkType.GameCenter))
        {
            SocialAccounts.ReportAchievement(achievementId, progress);
        }
    }

    /// <summary>
    /// The Google Play calls all act on the GameCenter slot.
    /// </summary>
    public static bool IsGooglePlayLoggedIn()
    {
        return LocalLoggedIn(SLSocialNetworkType.GameCenter);
    }

    public static void GooglePlayLogin()
    {
        SocialAccounts.SignIn(SLSocialNetworkType.GameCenter.ToString());
    }

    public static void GooglePlayLogout()
    {
        SocialAccounts.SignOut(SLSocialNetworkType.GameCenter.ToString());
    }

    private static SLSocialNetworkType Parse(string network)
    {
        return (SLSocialNetworkType)System.Enum.Parse(typeof(SLSocialNetworkType), network);
    }

    private static SLSocialUser ToUser(SLSocialNetworkType network, SocialAccount account)
    {
        var user = new SLSocialUser();
        user.network = network;
        user.id = account != null ? account.Id : string.Empty;
        user.name = account != null ? account.Name : string.Empty;
        return user;
    }

    private static void OnSignedIn(SLSocialNetworkType network)
    {
        // Dropping the old list makes IsFriendsComplete false until friends are requested for this
        // network again.
        s_friends[(int)network] = null;
        HLEventDispatch.GenerateEvent("OnSocialLoginSuccess", LocalUser(network));
        HLEventDispatch.GenerateEvent("OnSocialLoginComplete");
    }

    private static void OnSignedOut(SLSocialNetworkType network)
    {
        // Passes the cached user, the one LocalUser last built, instead of looking the account up
        // again.
        SLSocialUser user = s_users[(int)network];
        s_friends[(int)network] = null;
        HLEventDispatch.GenerateEvent("OnSocialLogoutSuccess", user);
    }
}
