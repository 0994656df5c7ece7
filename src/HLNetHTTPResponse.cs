/*
 * The reply to an HLNetHTTPRequest: the HTTP status and the body as bytes and as UTF-8 text.
 */
using System.Text;

public class HLNetHTTPResponse
{
    public HLNetHTTPResponse(int status, byte[] bytes)
    {
        this.status = status;
        Bytes = bytes;
    }

    public int status { get; private set; }
    public byte[] Bytes { get; private set; }
    public string Text { get { return Encoding.UTF8.GetString(Bytes); } }
}
