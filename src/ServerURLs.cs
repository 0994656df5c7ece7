/*
 * The content addresses the game server hands out at login: where the A/B test file and the
 * asset bundles are fetched from.
 */
public static class ServerURLs
{
    public static string ABTestServer { get; set; }
    public static string BundleAddress { get; set; }
}
