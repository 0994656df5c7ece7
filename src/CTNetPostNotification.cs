/*
 * Posts a PostNotificationRequest as JSON to PostNotification.hl from a Unity coroutine and
 * reports the result through a callback. It requires the login token stored in CTNet. After the
 * POST it decrypts and parses the reply and reads its status. A parsed success replaces
 * CTNet.AuthenticationToken with the token in the reply. Failures before that point are reported
 * as CTNetSystem codes with a null value.
 */
using System.Collections.Generic;
using System.Text;

internal class CTNetPostNotification
{
    public delegate void PostNotificationCallback(int status, object value);

    public static System.Collections.IEnumerator send(CTNetTypes.PostNotificationRequest postRequest, PostNotificationCallback callback)
    {
        // Fails fast with FailNoLoginToken before any serialization or network work.
        if (CTNet.AuthenticationToken == null)
        {
            callback(CTNetSystem.FailNoLoginToken, null);
            yield break;
        }

        var sb = new System.Text.StringBuilder();
        sb.Append(CTNet.BaseURL);
        sb.Append("PostNotification.hl");

        HLNetObjectMap postRequestObject = postRequest.toObject();
        if (postRequestObject == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
            yield break;
        }
        string jsonString = HLNetJSONSerializer.Encode(postRequestObject);
        if (jsonString == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToSerializeRequest, null);
            yield break;
        }
        CTNet.LogJSON("CTNetPostNotificaiton : request", jsonString);
        var request = CTNet.CreatePostRequest(sb.ToString(), jsonString, true);
        // Suspends the coroutine until the POST completes or fails.
        yield return request.Wait();

        // Ensure response is what we expect
        if (request.exception != null)
        {
            CTNet.LogJSON("CTNetPostNotificaiton : Exception", request.exception.Message);
            callback(CTNetSystem.NetworkError | CTNetSystem.CommsError, null);
            yield break;
        }
        if (request.response == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.ServerNotResponding, null);
            yield break;
        }
        if (request.response.status != 200)
        {
            // The HTTP status is added to ServerResponseError, so a 401 reply reports
            // ServerResponseError + 401.
            callback(CTNetSystem.ServerResponseError + request.response.status, null);
            yield break;
        }

        string responseText = HLNetCrypto.Decode(request.response);
        CTNet.LogJSON("CTNetPostNotificaiton : response", responseText);
        HLNetObjectMap serializedObject = HLNetJSONSerializer.Decode<HLNetObjectMap>(responseText);

        if (serializedObject == null)
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToParseResponseJson, null);
            yield break;
        }

        int status;
        if(!serializedObject.deserialize("status", out status))
        {
            callback(CTNetSystem.NetworkError | CTNetSystem.FailedToDeserializeStatus, null);
            yield break;
        }

        if (status == (int)CTNetTypes.CTNetErrors.success)
        {
            CTNetTypes.PostNotificationResponse postResponse = CTNetTypes.PostNotificationResponse.fromObject(serializedObject);
            if (postResponse == null)
            {
                // A success status with an unreadable body becomes FailedResponseParsingResult,
                // and the stored token is left unchanged.
                status = CTNetSystem.FailedResponseParsingResult;
            }
            else
            {
                // Keeps CTNet on the newest token issued by the server.
                CTNet.AuthenticationToken = postResponse.AuthenticationToken;
            }
            callback(status, postResponse);
        }
        else
        {
            callback(status, null);
        }
    }
}
