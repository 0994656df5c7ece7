/*
 * The social networks the game signs in to; Max is their count.
 */
public enum SLSocialNetworkType
{
    Facebook,
    GameCenter,
    Max,
}
