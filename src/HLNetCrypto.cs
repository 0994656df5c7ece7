/*
 * Turns a game-server reply body into its JSON text. The server sends plain UTF-8 JSON, so
 * decoding is reading the body as text.
 */
public static class HLNetCrypto
{
    public static string Decode(HLNetHTTPResponse response)
    {
        return response.Text;
    }
}
